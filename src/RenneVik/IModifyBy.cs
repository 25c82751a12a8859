namespace RenneVik;






/// <summary>
/// 修改人ID接口
/// </summary>
public interface IModifyBy : IEntity
{
    /// <summary>
    /// 修改人ID
    /// </summary>
    [DisplayName("修改人ID")]
    [Display(Name = "修改人ID", Description = "最后修改此实体的用户标识")]
    long ModifyBy { get; set; }
}
