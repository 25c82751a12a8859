namespace RenneVik.Request;

/// <summary>
/// 状态变更请求参数
/// </summary>
/// <typeparam name="TStatus">枚举类型</typeparam>
public class ChangeStatusRequest<TStatus> : IRequest where TStatus : struct, Enum
{
    /// <summary>
    /// 对象Id主键
    /// </summary>
    [DisplayName("对象 ID")]
    [Display(Name = "对象 ID")]
    public virtual long Id { get; set; }

    /// <summary>
    /// 更改后的状态
    /// </summary>
    [DisplayName("状态")]
    [Display(Name = "状态", Description = "变更后的状态")]
    public virtual TStatus Status { get; set; }
}

/// <summary>
/// 状态变更请求参数
/// </summary>
public class ChangeStatusRequest : IRequest
{
    /// <summary>
    /// 对象Id主键
    /// </summary>
    [DisplayName("对象 ID")]
    [Display(Name = "对象 ID")]
    public virtual long Id { get; set; }

    /// <summary>
    /// 更改后的状态
    /// </summary>
    [DisplayName("状态")]
    [Display(Name = "状态", Description = "变更后的状态")]
    public virtual int Status { get; set; }
}
