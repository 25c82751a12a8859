namespace RenneVik;






/// <summary>
/// 创建人员Id接口
/// </summary>
public interface ICreateUserId : IEntity
{
    /// <summary>
    /// 创建人员
    /// </summary>
    [DisplayName("创建人员标识")]
    [Display(Name = "创建人员标识")]
    [MaxLength(60)]
    string CreateUserId { get; set; }

}
