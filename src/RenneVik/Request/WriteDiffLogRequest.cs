namespace RenneVik.Request;

/// <summary>
/// 差异日志消息请求参数
/// </summary>
[Serializable]
public class WriteDiffLogRequest : IRequest
{
    /// <summary>
    /// 操作前记录
    /// </summary>
    [DisplayName("操作前记录")]
    [Display(Name = "操作前记录")]
    public virtual string BeforeData { get; set; }

    /// <summary>
    /// 操作后记录
    /// </summary>
    [DisplayName("操作后记录")]
    [Display(Name = "操作后记录")]
    public virtual string AfterData { get; set; }

    /// <summary>
    /// 执行SQL
    /// </summary>
    [DisplayName("执行 SQL")]
    [Display(Name = "执行 SQL")]
    public virtual string Sql { get; set; }

    /// <summary>
    /// 参数
    /// </summary>
    [DisplayName("参数")]
    [Display(Name = "参数")]
    public virtual string Parameters { get; set; }

    /// <summary>
    /// 业务对象
    /// </summary>
    [DisplayName("业务对象")]
    [Display(Name = "业务对象")]
    public virtual string BusinessData { get; set; }

    /// <summary>
    /// 差异操作
    /// </summary>
    [DisplayName("差异操作")]
    [Display(Name = "差异操作")]
    public virtual string DiffType { get; set; }

    /// <summary>
    /// 耗时
    /// </summary>
    [DisplayName("耗时")]
    [Display(Name = "耗时")]
    public virtual long? Elapsed { get; set; }
}
