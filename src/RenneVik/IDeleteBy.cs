namespace RenneVik;






/// <summary>
/// 删除人ID接口
/// </summary>
public interface IDeleteBy : IEntity
{
    /// <summary>
    /// 删除人ID
    /// </summary>
    [DisplayName("删除人ID")]
    [Display(Name = "删除人ID", Description = "删除此实体的用户标识")]
    long DeleteBy { get; set; }
}
