namespace RenneVik.Request;

using System;

/// <summary>
/// 操作异常日志请求参数
/// </summary>
[Serializable]
public class WriteExceptionLogRequest : WriteVisitLogRequest
{
    /// <summary>
    /// 请求方式
    /// </summary>
    [DisplayName("请求方式")]
    [Display(Name = "请求方式")]
    public virtual string HttpMethod { get; set; }

    /// <summary>
    /// 请求地址
    /// </summary>
    [DisplayName("请求地址")]
    [Display(Name = "请求地址")]
    public virtual string RequestUrl { get; set; }

    /// <summary>
    /// 请求参数
    /// </summary>
    [DisplayName("请求参数")]
    [Display(Name = "请求参数")]
    public virtual string RequestParam { get; set; }

    /// <summary>
    /// 返回结果
    /// </summary>
    [DisplayName("返回结果")]
    [Display(Name = "返回结果")]
    public virtual string ReturnResult { get; set; }

    /// <summary>
    /// 事件Id
    /// </summary>
    [DisplayName("事件Id")]
    [Display(Name = "事件Id")]
    public virtual int? EventId { get; set; }

    /// <summary>
    /// 线程Id
    /// </summary>
    [DisplayName("线程Id")]
    [Display(Name = "线程Id")]
    public virtual int? ThreadId { get; set; }

    /// <summary>
    /// 请求跟踪Id
    /// </summary>
    [DisplayName("请求跟踪Id")]
    [Display(Name = "请求跟踪Id")]
    public virtual string TraceId { get; set; }

    /// <summary>
    /// 异常信息
    /// </summary>
    [DisplayName("异常信息")]
    [Display(Name = "异常信息")]
    public virtual string Exception { get; set; }

    /// <summary>
    /// 日志消息
    /// </summary>
    [DisplayName("日志消息")]
    [Display(Name = "日志消息")]
    public virtual string Message { get; set; }
}
