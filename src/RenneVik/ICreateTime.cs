namespace RenneVik;





/// <summary>
/// 创建时间接口
/// </summary>
public interface ICreateTime : IEntity
{
    /// <summary>
    /// 创建时间
    /// </summary>
    [DisplayName("创建时间")]
    [Display(Name = "创建时间", Description = "实体创建的精确时间戳")]
    DateTime CreateTime { get; set; }
}
