namespace RenneVik;

public partial class Range<T>
{
    /// <summary>
    /// 交集（无重叠时返回 null）
    /// </summary>
    public Range<T> Intersect(Range<T> other)
    {
        if (other is null)
        {
            return null;
        }

        // The higher lower bound and the lower upper bound are kept; at equal bounds a value is
        // included only when both ranges include it.
        int minCompare = Min.CompareTo(other.Min);
        int maxCompare = Max.CompareTo(other.Max);
        var min = minCompare >= 0 ? Min : other.Min;
        var max = maxCompare <= 0 ? Max : other.Max;
        bool includeLower = minCompare > 0 ? IncludeLower : minCompare < 0 ? other.IncludeLower : IncludeLower && other.IncludeLower;
        bool includeUpper = maxCompare < 0 ? IncludeUpper : maxCompare > 0 ? other.IncludeUpper : IncludeUpper && other.IncludeUpper;

        int compare = min.CompareTo(max);
        if (compare > 0 || (compare == 0 && !(includeLower && includeUpper)))
        {
            return null;
        }
        return new Range<T>(min, max, includeLower, includeUpper);
    }

    /// <summary>
    /// 并集（相交或相接时合并为一个区间，否则返回两个区间）
    /// </summary>
    public List<Range<T>> Union(Range<T> other)
    {
        if (other is null)
        {
            return [this];
        }

        var first = Min.CompareTo(other.Min) <= 0 ? this : other;
        var second = ReferenceEquals(first, this) ? other : this;
        if (!first.CheckMergeCondition(second))
        {
            return [first, second];
        }

        // At equal bounds a value is included when either range includes it.
        int minCompare = first.Min.CompareTo(second.Min);
        int maxCompare = first.Max.CompareTo(second.Max);
        bool includeLower = minCompare == 0 ? first.IncludeLower || second.IncludeLower : first.IncludeLower;
        var max = maxCompare >= 0 ? first.Max : second.Max;
        bool includeUpper = maxCompare > 0 ? first.IncludeUpper : maxCompare < 0 ? second.IncludeUpper : first.IncludeUpper || second.IncludeUpper;
        return [new Range<T>(first.Min, max, includeLower, includeUpper)];
    }
}
