namespace RenneVik;




/// <summary>
/// 审核人Id接口
/// </summary>
public interface IUnassignedReviewers<TUserId, TAuditor, TIdName> : IEntity
    where TAuditor : SimpleAuditorProcess<TUserId>
    where TIdName : IdName<TUserId>
{
    /// <summary>
    /// 已审核的人员集合
    /// </summary>

    [Display(Name = "已审核人员")]
    [DisplayName("已审核人员集合")]
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    List<TAuditor> AssignedReviewers { get; set; }

    /// <summary>
    /// 未审核的人员集合
    /// </summary>
    [DisplayName("未审核人员集合")]
    [Display(Name = "未审核人员集合")]
    List<TIdName> UnassignedReviewers { get; set; }

    /// <summary>
    /// 是否为审核人（是：true,否：false）
    /// </summary>
    [DisplayName("是否为审核人")]
    [Display(Name = "是否为审核人")]
    bool IsReviewer { get; set; }

    /// <summary>
    /// 下一个审核人的序列号 (例如： 1,2,3) , 设置为0时表示单据已经审核完成, 这个序号默认从1开始。
    /// </summary>
    [DisplayName("下一个审核序列号")]
    [Display(Name = "下一个审核序列号")]
    int NextSequence { get; set; }
}

/// <summary>
/// 审核人Id接口
/// </summary>
public interface IUnassignedReviewers<TUserId> : IUnassignedReviewers<TUserId, SimpleAuditorProcess<TUserId>, IdName<TUserId>>
{
}

/// <summary>
/// 审核人Id接口（long 类型的用户Id）
/// </summary>
public interface IUnassignedReviewers : IUnassignedReviewers<long>
{
}
