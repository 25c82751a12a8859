/*
 * Holds up to four reviewer user ids and turns them into the AssignedReviewers list inherited from
 * BaseUnassignedReviewers<TUserId>. Both JSON serializers skip the four ids. SetAssignedReviewers
 * must be called after the ids are set. Each non-empty id becomes one entry whose Sequence is its
 * slot number, so the list follows slots 1 to 4.
 */
using System.Text.Json.Serialization;
using DisplayAttribute = System.ComponentModel.DataAnnotations.DisplayAttribute;

namespace RenneVik;

/// <inheritdoc cref="BaseAuditUserId{TUserId}"/>
public abstract class BaseAuditUserId : BaseAuditUserId<string>;

/// <inheritdoc cref="IAuditUserId{TUserId}" />
public abstract class BaseAuditUserId<TUserId> : BaseUnassignedReviewers<TUserId>, IAuditUserId<TUserId>
{
    /// <inheritdoc /> 
    [Newtonsoft.Json.JsonIgnore]
    [JsonIgnore]
    public virtual TUserId Audit1UserId { get; set; }

    /// <inheritdoc /> 
    [Newtonsoft.Json.JsonIgnore]
    [JsonIgnore]
    public virtual TUserId Audit2UserId { get; set; }

    /// <inheritdoc /> 
    [Newtonsoft.Json.JsonIgnore]
    [JsonIgnore]
    public virtual TUserId Audit3UserId { get; set; }


    /// <inheritdoc /> 
    [Newtonsoft.Json.JsonIgnore]
    [JsonIgnore]
    public virtual TUserId Audit4UserId { get; set; }

    /// <inheritdoc /> 
    public virtual void SetAssignedReviewers(Func<TUserId, bool> isNullOrEmpty = null)
    {
        if (isNullOrEmpty is null)
        {
            // For string ids the default check treats null, empty or whitespace as missing. Other
            // id types use the IsEmpty extension instead.
            if (typeof(TUserId) == typeof(string))
            {
                isNullOrEmpty = v => string.IsNullOrWhiteSpace(v as string);
            }
            else
            {
                isNullOrEmpty = v => v.IsEmpty();
            }
        }

        // This stays null unless some id is present, so with all four slots empty
        // AssignedReviewers is set to null rather than to an empty list. For example, ids only in
        // slots 2 and 4 give two entries with Sequence 2 and 4, because gaps are not renumbered.
        List<SimpleAuditorProcess<TUserId>> list = null;

        if (!isNullOrEmpty(Audit1UserId))
        {
            list ??= [];
            list.Add(new SimpleAuditorProcess<TUserId>
            {
                Id = Audit1UserId,
                Sequence = 1,
                IsRejected = false
            });
        }


        if (!isNullOrEmpty(Audit2UserId))
        {
            list ??= [];
            list.Add(new SimpleAuditorProcess<TUserId>
            {
                Id = Audit2UserId,
                Sequence = 2,
                IsRejected = false
            });
        }


        if (!isNullOrEmpty(Audit3UserId))
        {
            list ??= [];
            list.Add(new SimpleAuditorProcess<TUserId>
            {
                Id = Audit3UserId,
                Sequence = 3,
            });
        }


        if (!isNullOrEmpty(Audit4UserId))
        {
            list ??= [];
            list.Add(new SimpleAuditorProcess<TUserId>
            {
                Id = Audit4UserId,
                Sequence = 4,
                IsRejected = false
            });
        }

        AssignedReviewers = list;
    }
}
