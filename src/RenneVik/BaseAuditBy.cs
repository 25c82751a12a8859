/*
 * Gives an entity four fixed audit slots and turns the filled ones into its AssignedReviewers
 * list, using the slot number as Sequence. The slot fields are hidden from both System.Text.Json
 * and Newtonsoft.Json serialization.
 */
using System.Text.Json.Serialization;

namespace RenneVik;

public abstract class BaseAuditBy<TUserId> : BaseUnassignedReviewers<TUserId>, IAuditBy<TUserId>
{
    [JsonIgnore, Newtonsoft.Json.JsonIgnore]
    public virtual TUserId Audit1By { get; set; }
    [JsonIgnore, Newtonsoft.Json.JsonIgnore]
    public virtual TUserId Audit2By { get; set; }
    [JsonIgnore, Newtonsoft.Json.JsonIgnore]
    public virtual TUserId Audit3By { get; set; }
    [JsonIgnore, Newtonsoft.Json.JsonIgnore]
    public virtual TUserId Audit4By { get; set; }

    public virtual void SetAssignedReviewers(Func<TUserId, bool>? isNullOrEmpty = null)
    {
        // When no checker is supplied, a string id counts as empty if it is null or whitespace,
        // and other types use IsEmpty().
        isNullOrEmpty ??= typeof(TUserId) == typeof(string) ? v => string.IsNullOrWhiteSpace(v as string) : v => v.IsEmpty();
        // The list is created only once a slot is filled, so if every slot is empty,
        // AssignedReviewers becomes null. For example, slots "a", "", "c", null give entries with
        // Sequence 1 and 3.
        List<SimpleAuditorProcess<TUserId>>? list = null;

        if (!isNullOrEmpty(Audit1By))
        {
            list = list ?? new List<SimpleAuditorProcess<TUserId>>();
            list.Add(new SimpleAuditorProcess<TUserId> { Id = Audit1By, Sequence = 1, IsRejected = false });
        }
        if (!isNullOrEmpty(Audit2By))
        {
            list = list ?? new List<SimpleAuditorProcess<TUserId>>();
            list.Add(new SimpleAuditorProcess<TUserId> { Id = Audit2By, Sequence = 2, IsRejected = false });
        }
        if (!isNullOrEmpty(Audit3By))
        {
            list = list ?? new List<SimpleAuditorProcess<TUserId>>();
            list.Add(new SimpleAuditorProcess<TUserId> { Id = Audit3By, Sequence = 3, IsRejected = false });
        }
        if (!isNullOrEmpty(Audit4By))
        {
            list = list ?? new List<SimpleAuditorProcess<TUserId>>();
            list.Add(new SimpleAuditorProcess<TUserId> { Id = Audit4By, Sequence = 4, IsRejected = false });
        }

        AssignedReviewers = list;
    }
}


public abstract class BaseAuditBy : BaseAuditBy<long> { }
