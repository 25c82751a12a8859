namespace RenneVik;





/// <summary>
/// 最后修改时间接口
/// </summary>
public interface ILatestTime : IEntity
{
    /// <summary>
    /// 最后修改时间
    /// </summary>
    [DisplayName("最后更新时间")]
    [Display(Name = "最后更新时间", Description = "实体最近更新的精确时间戳")]
    DateTime LatestTime { get; set; }
}
