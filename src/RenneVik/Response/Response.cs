using RenneVik.Enums;

namespace RenneVik.Response;

/// <summary>
/// 基础响应体
/// </summary>
[Serializable]
public class Response : IResponse
{
    /// <summary>
    /// 响应码
    /// </summary>
    [DisplayName("状态码")]
    [Display(Name = "状态码")]
    public virtual int ErrorCode { get; set; }

    /// <summary>
    /// 响应消息
    /// </summary>
    [DisplayName("错误信息")]
    [Display(Name = "错误信息")]
    public virtual string Message { get; set; }

    /// <summary>
    /// 响应附加数据
    /// </summary>
    [DisplayName("附加数据")]
    [Display(Name = "附加数据")]
    public virtual object Extras { get; set; }

    /// <summary>
    /// 是否成功响应
    /// </summary>
    /// <returns></returns>
    [DisplayName("是否成功")]
    [Display(Name = "是否成功")]
    public virtual bool IsSuccessful
    {
        // Both conditions must hold: code 200 or 0, and Type SuccessResult. Type defaults to
        // SuccessResult, so a fresh Response with ErrorCode 0 already counts as successful.
        get { return (ErrorCode.Equals(200) || ErrorCode.Equals(0)) && Type.Equals(ResponseType.SuccessResult); }
    }

    /// <summary>
    /// 响应类型
    /// </summary>
    /// <returns></returns>
    [DisplayName("响应类型")]
    [Display(Name = "响应类型")]
    public virtual ResponseType Type { get; set; } = ResponseType.SuccessResult;

    /// <summary>
    /// 响应时间
    /// </summary>
    /// <returns></returns>
    [DisplayName("响应时间")]
    [Display(Name = "响应时间")]
    public virtual DateTime Time { get; set; } = DateTime.Now;
}

/// <summary>
/// 泛型响应体
/// </summary>
/// <typeparam name="T"></typeparam>
public class Response<T> : Response
{
    /// <summary>
    /// 响应附加数据
    /// </summary>
    [DisplayName("结果数据")]
    [Display(Name = "结果数据")]
    public virtual T Data { get; set; }

    /// <summary>
    /// 是否成功响应
    /// </summary>
    /// <returns></returns>
    [DisplayName("是否成功")]
    [Display(Name = "是否成功")]
    public override bool IsSuccessful
    {
        // Data must also be non-null, so an otherwise successful response with null or
        // default-less Data reports failure.
        get { return base.IsSuccessful && Data != null; }
    }
}
