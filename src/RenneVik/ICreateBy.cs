namespace RenneVik;






/// <summary>
/// 创建人ID接口
/// </summary>
public interface ICreateBy : IEntity
{
    /// <summary>
    /// 创建人ID
    /// </summary>
    [DisplayName("创建人ID")]
    [Display(Name = "创建人ID", Description = "创建此实体的用户标识")]
    long CreateBy { get; set; }
}
