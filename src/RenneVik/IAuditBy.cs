/*
 * Declares two reviewer interfaces that differ only in how their four reviewer slots are named.
 * Each slot holds an id of the generic TUserId type. Both inherit the assigned and unassigned
 * reviewer lists, IsReviewer and NextSequence from IUnassignedReviewers<TUserId>.
 */
using System.Text.Json.Serialization;

namespace RenneVik;

/// <summary>
/// 审核人Id接口
/// </summary>
public interface IAuditBy<TUserId> : IUnassignedReviewers<TUserId>
{
    /// <summary>第一个审核人 ID</summary>
    [DisplayName("第一个审核人 ID")]
    [Display(Name = "第一个审核人 ID")]
    TUserId Audit1By { get; set; }

    /// <summary>第二个审核人 ID</summary>
    [DisplayName("第二个审核人 ID")]
    [Display(Name = "第二个审核人 ID")]
    TUserId Audit2By { get; set; }

    /// <summary>第三个审核人 ID</summary>
    [DisplayName("第三个审核人 ID")]
    [Display(Name = "第三个审核人 ID")]
    TUserId Audit3By { get; set; }

    /// <summary>第四个审核人 ID</summary>
    [DisplayName("第四个审核人 ID")]
    [Display(Name = "第四个审核人 ID")]
    TUserId Audit4By { get; set; }
    /// <summary>
    /// TUserId has no constraint, so the optional predicate lets callers decide which id counts as
    /// empty; it defaults to null.
    /// </summary>
    void SetAssignedReviewers(Func<TUserId, bool> isNullOrEmpty = null);
}

/// <summary>
/// 审核人Id接口
/// </summary>
public interface IAuditUserId<TUserId> : IUnassignedReviewers<TUserId>
{
    /// <summary>第一个审核人 ID</summary>
    [DisplayName("第一个审核人 ID")]
    [Display(Name = "第一个审核人 ID")]
    TUserId Audit1UserId { get; set; }

    /// <summary>第二个审核人 ID</summary>
    [DisplayName("第二个审核人 ID")]
    [Display(Name = "第二个审核人 ID")]
    TUserId Audit2UserId { get; set; }

    /// <summary>第三个审核人 ID</summary>
    [DisplayName("第三个审核人 ID")]
    [Display(Name = "第三个审核人 ID")]
    TUserId Audit3UserId { get; set; }

    /// <summary>第四个审核人 ID</summary>
    [DisplayName("第四个审核人 ID")]
    [Display(Name = "第四个审核人 ID")]
    TUserId Audit4UserId { get; set; }
    /// <summary>
    /// This takes the same optional emptiness predicate, applied to the UserId-named slots.
    /// </summary>
    void SetAssignedReviewers(Func<TUserId, bool> isNullOrEmpty = null);
}
