using System.ComponentModel;
using System.Text.Json.Serialization;
using DisplayAttribute = System.ComponentModel.DataAnnotations.DisplayAttribute;

namespace RenneVik;

/// <inheritdoc cref="BaseUnassignedReviewers{TUserId}"/>
public abstract class BaseUnassignedReviewers : BaseUnassignedReviewers<long>, IUnassignedReviewers;

/// <inheritdoc />
public abstract class BaseUnassignedReviewers<TUserId> : IUnassignedReviewers<TUserId>
{
    /// <inheritdoc />
    [Display(Name = "已审核人员")]
    [DisplayName("已审核人员")]
    [Newtonsoft.Json.JsonIgnore]
    [JsonIgnore]
    public virtual List<SimpleAuditorProcess<TUserId>> AssignedReviewers { get; set; }

    /// <inheritdoc />
    [Display(Name = "未审核人员")]
    [DisplayName("未审核人员")]
    public virtual List<IdName<TUserId>> UnassignedReviewers { get; set; }

    /// <inheritdoc /> 
    [Display(Name = "是否为审核人")]
    [DisplayName("是否为审核人")]
    public virtual bool IsReviewer { get; set; }

    /// <inheritdoc /> 
    [Display(Name = "下一个审核序列号")]
    [DisplayName("下一个审核序列号")]
    public virtual int NextSequence { get; set; }
}
