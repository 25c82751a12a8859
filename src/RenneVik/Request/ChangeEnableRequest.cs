namespace RenneVik.Request;

/// <summary>
/// 启用操作请求参数
/// </summary>
public class ChangeEnableRequest : IRequest
{
    /// <summary>
    /// 对象Id主键
    /// </summary>
    [DisplayName("对象 ID")]
    [Display(Name = "对象 ID")]
    public virtual long Id { get; set; }

    /// <summary>
    /// 是否启用
    /// </summary>
    [DisplayName("是否启用")]
    [Display(Name = "是否启用")]
    public virtual bool IsEnable { get; set; }
}
