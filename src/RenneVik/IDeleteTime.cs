namespace RenneVik;





/// <summary>
/// 删除时间接口
/// </summary>
public interface IDeleteTime : IEntity
{
    /// <summary>
    /// 删除时间
    /// </summary>
    [DisplayName("删除时间")]
    [Display(Name = "删除时间", Description = "实体被删除的精确时间戳")]
    DateTime DeleteTime { get; set; }
}
