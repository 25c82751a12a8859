namespace RenneVik;

/// <summary>
/// 审核人
/// </summary>
[Serializable]
public class Auditor<TUserId> : SimpleAuditor<TUserId>
{
    /// <summary>
    /// 审核角色ID
    /// </summary>
    [Display(Name = "审核角色 ID"), DisplayName("审核角色 ID")]
    public virtual long RoleId { get; set; }

    /// <summary>
    /// 是否关键审核人（是否最后一个人审核）
    /// </summary>
    [Display(Name = "是否关键审核人"), DisplayName("是否关键审核人")]
    public virtual bool IsApprover { get; set; }
}


/// <summary>
/// 审核人
/// </summary>
[Serializable]
public class Auditor : Auditor<long> { }
