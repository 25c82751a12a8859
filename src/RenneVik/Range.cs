using System.Text.Json.Serialization;

namespace RenneVik;

/// <inheritdoc />
[Serializable]
public partial class Range<T> : IEntity where T : IComparable<T>
{
    /// <summary>
    /// 最小值
    /// </summary>
    public T Min { get; }

    /// <summary>
    /// 最大值
    /// </summary>
    public T Max { get; }

    /// <summary>
    /// 是否包含最小值
    /// </summary>
    public bool IncludeLower { get; }

    /// <summary>
    /// 是否包含最大值
    /// </summary>
    public bool IncludeUpper { get; }

    /// <inheritdoc />
    [Newtonsoft.Json.JsonIgnore]
    [JsonIgnore]
    public bool IsEmpty
    {
        get
        {
            // The range is empty only when Min equals Max and an end is open, such as (5, 5] or
            // [5, 5). [5, 5] holds one value.
            return Comparer<T>.Default.Compare(Min, Max) == 0 && (!IncludeLower || !IncludeUpper);
        }
    }

    /// <inheritdoc />
    /// <param name="min">最小值</param>
    /// <param name="max">最大值</param>
    /// <param name="includeLower">是否包含最小值</param>
    /// <param name="includeUpper">是否包含最大值</param>
    public Range(T min, T max, bool includeLower = true, bool includeUpper = true)
    {
        // Bounds given in reverse are swapped so Min <= Max. The inclusion flags stay with their
        // position, so Range(10, 1, false, true) gives (1, 10]. Comparer<T> lets a null bound,
        // such as the default of a string, come first.
        Min = Comparer<T>.Default.Compare(min, max) <= 0 ? min : max;
        Max = Comparer<T>.Default.Compare(min, max) > 0 ? min : max;
        IncludeLower = includeLower;
        IncludeUpper = includeUpper;
    }

    /// <inheritdoc />
    public Range() : this(default, default)
    {
    }

    /// <summary>
    /// 判断值是否在区间内（考虑包含性）
    /// </summary>
    public bool Contains(T value)
    {
        // For example, [1, 5) contains 1 but not 5.
        bool lowerCheck = IncludeLower ? value.CompareTo(Min) >= 0 : value.CompareTo(Min) > 0;
        bool upperCheck = IncludeUpper ? value.CompareTo(Max) <= 0 : value.CompareTo(Max) < 0;
        return lowerCheck && upperCheck;
    }

    /// <summary>
    /// 判断区间是否完全包含另一个区间（考虑包含性）
    /// </summary>
    public bool Contains(Range<T> other)
    {
        // A null range is never contained.
        if (other == null)
        {
            return false;
        }

        // 检查下限包含性
        bool lowerContained = Contains(other.Min) || (!other.IncludeLower && other.Min.CompareTo(Min) == 0);

        // 检查上限包含性
        bool upperContained = Contains(other.Max) || (!other.IncludeUpper && other.Max.CompareTo(Max) == 0);

        return lowerContained && upperContained;
    }

    /// <summary>
    /// 分割区间
    /// </summary>
    public List<Range<T>> Split(T splitValue)
    {
        var result = new List<Range<T>>();
        // A split value outside the range gives an empty list. Splitting a closed range at Min
        // gives a first piece [Min, Min), which IsEmpty reports as empty.
        if (!Contains(splitValue))
        {
            return result;
        }

        // 左区间 [Min, splitValue)
        result.Add(new Range<T>(Min, splitValue, IncludeLower, false));

        // 右区间 [splitValue, Max]
        result.Add(new Range<T>(splitValue, Max, true, IncludeUpper));

        return result;
    }

    /// <summary>
    /// 合并重叠区间列表
    /// </summary>
    public static List<Range<T>> Merge(IEnumerable<Range<T>> ranges)
    {
        // Sorting by Min lets each range be checked only against the last merged one. OrderBy is
        // stable, so ranges with equal Min keep their input order. Null ranges throws.
        var sorted = ranges.OrderBy(r => r.Min).ToList();

        var result = new List<Range<T>>();
        foreach (var range in sorted)
        {
            if (result.Count == 0)
            {
                result.Add(range);
                continue;
            }

            var last = result.Last();
            if (last.CheckMergeCondition(range))
            {
                var merged = last.Union(range).First();
                result[^1] = merged;
            }
            else
            {
                result.Add(range);
            }
        }
        return result;
    }

    // 合并检查逻辑
    private bool CheckMergeCondition(Range<T> other)
    {
        // At a shared bound, [1, 3] and (3, 5] merge because 3 is covered. [1, 3) and (3, 5] stay
        // apart because neither holds 3.
        int maxCompare = Max.CompareTo(other.Min);

        if (maxCompare > 0)
        {
            return true; // 直接重叠
        }

        if (maxCompare < 0)
        {
            return false; // 有间隙
        }

        // 边界相等时：
        // 当前区间包含上限 或 另一个区间包含下限
        return IncludeUpper || other.IncludeLower;
    }

    #region 运算符重载

    // 相等性运算符
    public static bool operator ==(Range<T> a, Range<T> b)
    {
        if (ReferenceEquals(a, b))
        {
            return true; // 同一引用或均为null
        }

        if (a is null || b is null)
        {
            return false; // 一方为null
        }

        // Bounds are compared with Equals rather than CompareTo, so equality follows T.Equals.
        return Equals(a.Min, b.Min) &&
               Equals(a.Max, b.Max) &&
               a.IncludeLower == b.IncludeLower &&
               a.IncludeUpper == b.IncludeUpper;
    }

    public static bool operator !=(Range<T> a, Range<T> b) => !(a == b);

    /// <summary>
    /// 交集运算：a &amp; b
    /// </summary>
    public static Range<T> operator &(Range<T> a, Range<T> b) => a?.Intersect(b);

    /// <summary>
    /// 并集运算：a | b
    /// </summary>
    public static List<Range<T>> operator |(Range<T> a, Range<T> b) => a?.Union(b);

    #endregion

    public override string ToString()
    {
        string lower = IncludeLower ? "[" : "(";
        string upper = IncludeUpper ? "]" : ")";
        return $"{lower}{Min}, {Max}{upper}";
    }

    public override bool Equals(object obj)
    {
        // A non-Range obj becomes null here, which compares unequal to this instance.
        return this == obj as Range<T>;
    }

    public override int GetHashCode()
    {
        // The hash uses the same four fields as ==, so equal ranges hash alike.
        return HashCode.Combine(Min, Max, IncludeLower, IncludeUpper);
    }
}
