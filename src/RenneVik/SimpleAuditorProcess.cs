using System.ComponentModel;
using System.Text.Json.Serialization;
using DisplayAttribute = System.ComponentModel.DataAnnotations.DisplayAttribute;

namespace RenneVik;

/// <inheritdoc />
public class SimpleAuditorProcess : SimpleAuditorProcess<long>;

/// <inheritdoc />
public class SimpleAuditorProcess<TUserId> : SimpleAuditor<TUserId>
{
    /// <inheritdoc />
    [Display(Name = "是否拒绝")]
    [DisplayName("是否拒绝")]
    [Newtonsoft.Json.JsonIgnore]
    [JsonIgnore]
    public virtual bool IsRejected { get; set; }

    /// <inheritdoc />
    [Display(Name = "审核时间")]
    [DisplayName("审核时间")]
    [Newtonsoft.Json.JsonIgnore]
    [JsonIgnore]
    public virtual DateTime AuditTime { get; set; }
}
