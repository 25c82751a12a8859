namespace RenneVik;





/// <summary>
/// 删除
/// </summary>
public interface IDelete : IEntity
{
    /// <summary>
    /// 删除
    /// </summary>
    [DisplayName("是否删除")]
    [Display(Name = "是否删除")]
    int IsDelete { get; set; }
}
