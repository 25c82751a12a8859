/*
 * Identifies a reviewer by id, name and review sequence, with value equality over Id and Sequence
 * only, so Name takes no part. The instance Equals, the IEqualityComparer members, GetHashCode and
 * the == operator all lead to Equals(SimpleAuditor<TUserId>), so they agree. Two auditors that
 * differ only in name count as equal and hash alike.
 */
using System.ComponentModel;
using System.Numerics;
using System.Text.Json.Serialization;
using DisplayAttribute = System.ComponentModel.DataAnnotations.DisplayAttribute;

namespace RenneVik;

/// <inheritdoc />
[Serializable]
public class SimpleAuditor : SimpleAuditor<long>;

/// <inheritdoc cref="System.IEquatable{T}" />
/// <inheritdoc cref="IEqualityComparer{T}" />
[Serializable]
public class SimpleAuditor<TUserId> : IdName<TUserId>, IEquatable<SimpleAuditor<TUserId>>, IEqualityComparer<SimpleAuditor<TUserId>>
{
    /// <inheritdoc />
    [Display(Name = "审核人ID")]
    [DisplayName("审核人ID")]
    public override TUserId Id { get; set; }

    /// <inheritdoc />
    [Display(Name = "审核人姓名")]
    [DisplayName("审核人姓名")]
    public override string Name { get; set; }

    /// <inheritdoc />
    [Display(Name = "审核顺序")]
    [DisplayName("审核顺序")]
    public virtual int Sequence { get; set; }

    /// <inheritdoc />
    public bool Equals(SimpleAuditor<TUserId> other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Two null ids are equal and a single null id is unequal; otherwise the id's own Equals
        // decides.
        bool idEquals = Id is null && other.Id is null ? true : Id is null || other.Id is null ? false : Id.Equals(other.Id);
        bool sequenceEquals = Sequence.Equals(other.Sequence);
        return idEquals && sequenceEquals;
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
        return obj is SimpleAuditor<TUserId> other && Equals(other);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Overflow wraps instead of throwing. The result is (17 * 23 + id hash) * 23 + Sequence
        // hash, with a null id counting as 0.
        unchecked
        {
            int hash = 17;
            hash = hash * 23 + (Id != null ? Id.GetHashCode() : 0);
            hash = hash * 23 + Sequence.GetHashCode();
            return hash;
        }
    }

    /// <inheritdoc />
    public bool Equals(SimpleAuditor<TUserId> x, SimpleAuditor<TUserId> y)
    {
        // Lets the instance act as a comparer for sets or dictionaries. Null pairs are settled
        // here before the call is passed on to x.Equals.
        if (x is null && y is null)
        {
            return true;
        }

        if (x is null || y is null)
        {
            return false;
        }

        return x.Equals(y);
    }

    /// <inheritdoc />
    public int GetHashCode(SimpleAuditor<TUserId> obj)
    {
        if (obj is null)
        {
            return 0;
        }

        return obj.GetHashCode();
    }

    /// <inheritdoc cref="SimpleAuditor{TUserId}.Equals(SimpleAuditor{TUserId})"/>
    public static bool operator ==(SimpleAuditor<TUserId> left, SimpleAuditor<TUserId> right)
    {
        // A null left side is handled here because calling Equals on it would throw; null == null
        // is true.
        if (left is null)
        {
            return right is null;
        }
        return left.Equals(right);
    }

    /// <inheritdoc cref="SimpleAuditor{TUserId}.Equals(SimpleAuditor{TUserId})"/>
    public static bool operator !=(SimpleAuditor<TUserId> left, SimpleAuditor<TUserId> right)
    {
        return !(left == right);
    }
}
