namespace RenneVik;





/// <summary>
/// 已删除标记接口
/// </summary>
public interface IDeleted : IEntity
{
    /// <summary>
    /// 是否已删除
    /// </summary>
    [DisplayName("是否删除")]
    [Display(Name = "是否删除", Description = "标记实体是否已被逻辑删除")]
    bool IsDeleted { get; set; }
}
