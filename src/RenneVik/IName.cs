namespace RenneVik;





/// <summary>
/// 名称类型接口
/// </summary>
public interface IName : IEntity
{

    /// <summary>
    /// 名称
    /// </summary>
    [DisplayName("名称")]
    [Display(Name = "名称", Description = "实体的主要显示标识")]
    string Name { get; set; }
}
