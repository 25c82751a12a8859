namespace RenneVik;





/// <summary>
/// 修改时间接口
/// </summary>
public interface IModifyTime : IEntity
{
    /// <summary>
    /// 修改时间
    /// </summary>
    [DisplayName("修改时间")]
    [Display(Name = "修改时间", Description = "实体最近修改的精确时间戳")]
    DateTime ModifyTime { get; set; }
}
