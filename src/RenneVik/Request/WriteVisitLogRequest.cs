namespace RenneVik.Request;

using Microsoft.Extensions.Logging;
using System;

/// <summary>
/// 访问日志请求参数
/// </summary>
[Serializable]
public class WriteVisitLogRequest : IRequest
{
    /// <summary>
    /// 模块名称
    /// </summary>
    [DisplayName("模块名称")]
    [Display(Name = "模块名称")]
    public virtual string ControllerName { get; set; }

    /// <summary>
    /// 方法名称
    /// </summary>
    [DisplayName("方法名称")]
    [Display(Name = "方法名称")]
    public virtual string ActionName { get; set; }

    /// <summary>
    /// 显示名称
    /// </summary>
    [DisplayName("显示名称")]
    [Display(Name = "显示名称")]
    public virtual string DisplayTitle { get; set; }

    /// <summary>
    /// 执行状态
    /// </summary>
    [DisplayName("执行状态")]
    [Display(Name = "执行状态")]
    public virtual string Status { get; set; }

    /// <summary>
    /// IP地址
    /// </summary>
    [DisplayName("IP地址")]
    [Display(Name = "IP地址")]
    public virtual string RemoteIp { get; set; }

    /// <summary>
    /// 登录地点
    /// </summary>
    [DisplayName("登录地点")]
    [Display(Name = "登录地点")]
    public virtual string Location { get; set; }

    /// <summary>
    /// 经度
    /// </summary>
    [DisplayName("经度")]
    [Display(Name = "经度")]
    public virtual decimal? Longitude { get; set; }

    /// <summary>
    /// 纬度
    /// </summary>
    [DisplayName("纬度")]
    [Display(Name = "纬度")]
    public virtual decimal? Latitude { get; set; }

    /// <summary>
    /// 浏览器
    /// </summary>
    [DisplayName("浏览器")]
    [Display(Name = "浏览器")]
    public virtual string Browser { get; set; }

    /// <summary>
    /// 操作系统
    /// </summary>
    [DisplayName("操作系统")]
    [Display(Name = "操作系统")]
    public virtual string Os { get; set; }

    /// <summary>
    /// 操作用时
    /// </summary>
    [DisplayName("操作用时")]
    [Display(Name = "操作用时")]
    public virtual long? Elapsed { get; set; }

    /// <summary>
    /// 日志时间
    /// </summary>
    [DisplayName("日志时间")]
    [Display(Name = "日志时间")]
    public virtual DateTime? LogDateTime { get; set; }

    /// <summary>
    /// 日志级别
    /// </summary>
    [DisplayName("日志级别")]
    [Display(Name = "日志级别")]
    public virtual LogLevel? LogLevel { get; set; }

    /// <summary>
    /// 账号
    /// </summary>
    [DisplayName("账号")]
    [Display(Name = "账号")]
    public virtual string Account { get; set; }

    /// <summary>
    /// 真实姓名
    /// </summary>
    [DisplayName("真实姓名")]
    [Display(Name = "真实姓名")]
    public virtual string RealName { get; set; }

    /// <summary>
    /// 租户Id
    /// </summary>
    [DisplayName("租户Id")]
    [Display(Name = "租户Id")]
    public virtual long TenantId { get; set; }

    /// <summary>
    /// 访问人员
    /// </summary>
    [DisplayName("创建者Id")]
    [Display(Name = "创建者Id")]
    public virtual long? CreateBy { get; set; }
}
