namespace RenneVik;





/// <summary>
/// 禁用标记接口
/// </summary>
public interface IDisabled : IEntity
{
    /// <summary>
    /// 是否禁用
    /// </summary>
    [DisplayName("是否禁用")]
    [Display(Name = "是否禁用", Description = "标记实体是否已被禁用")]
    bool IsDisabled { get; set; }
}
