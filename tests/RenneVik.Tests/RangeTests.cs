/*
 * Checks Range<T> membership, containment, splitting, merging, intersection with the & operator,
 * union with the | operator, equality and its text form. The R helper builds int ranges that are
 * closed at both ends unless told otherwise. ToString uses interval notation, with a bracket for
 * an included bound and a parenthesis for an excluded one, so most asserts compare that text.
 */
namespace RenneVik.Tests;

public class RangeTests
{
    private static Range<int> R(int min, int max, bool lower = true, bool upper = true) => new(min, max, lower, upper);

    [Fact]
    public void ContainsFollowsTheBounds()
    {
        Assert.True(R(1, 5, upper: false).Contains(1));
        Assert.False(R(1, 5, upper: false).Contains(5));
        Assert.False(R(1, 5, lower: false).Contains(1));
        // Bounds given in reverse are swapped, so R(10, 1) covers 1 to 10. The same swap shows in
        // the equality and text asserts below.
        Assert.True(R(10, 1).Contains(1));

        Assert.True(R(1, 10).Contains(R(2, 3)));
        // Range containment also compares whether each bound is included. An open end contains an
        // equal open end, but an open start cannot contain a closed start at the same value.
        Assert.True(R(1, 5, upper: false).Contains(R(1, 5, upper: false)));
        Assert.True(R(1, 5, lower: false).Contains(R(1, 5, lower: false)));
        Assert.True(R(1, 5).Contains(R(1, 5, false, false)));
        Assert.False(R(1, 5, lower: false).Contains(R(1, 5)));
        Assert.False(R(1, 5).Contains(R(4, 6)));
        Assert.False(R(1, 5).Contains((Range<int>)null));
    }

    [Fact]
    public void SplitCutsAtAValueInside()
    {
        // The cut value goes to the upper part: the lower part excludes 4 and the upper part
        // includes it.
        var parts = R(1, 10).Split(4);

        Assert.Equal(["[1, 4)", "[4, 10]"], parts.Select(p => p.ToString()));
        // A value outside the range gives no parts. Cutting at the minimum leaves an empty first
        // part, [1, 1).
        Assert.Empty(R(1, 10).Split(11));
        Assert.True(R(1, 10).Split(1)[0].IsEmpty);
    }

    [Fact]
    public void MergeJoinsTouchingRanges()
    {
        // The input is unsorted. [1, 3] and (3, 4] touch at 3 with one side closed, so they join.
        // [10, 12) overlaps [11, 15), and [5, 8] stays apart.
        var merged = Range<int>.Merge([R(5, 8), R(1, 3), R(3, 4, lower: false), R(10, 12, upper: false), R(11, 15, upper: false)]);

        Assert.Equal(["[1, 4]", "[5, 8]", "[10, 15)"], merged.Select(r => r.ToString()));
        // Both ranges are open at 3, which leaves a gap at 3, so nothing merges.
        Assert.Equal(2, Range<int>.Merge([R(1, 3, upper: false), R(3, 5, lower: false)]).Count);
    }

    [Fact]
    public void IntersectionKeepsTheOverlap()
    {
        Assert.Equal("[3, 5]", (R(1, 5) & R(3, 8)).ToString());
        Assert.Equal("(3, 5)", (R(1, 5, upper: false) & R(3, 8, lower: false)).ToString());
        // Ranges that touch at one included point meet in a single-point range.
        Assert.Equal("[3, 3]", (R(1, 3) & R(3, 5)).ToString());
        Assert.Equal("[2, 3]", (R(1, 10) & R(2, 3)).ToString());
        // If either side excludes the shared point, the intersection is null. It is also null for
        // a disjoint pair or a null operand.
        Assert.Null(R(1, 3, upper: false) & R(3, 5));
        Assert.Null(R(1, 2) & R(4, 5));
        Assert.Null(R(1, 2) & null);
        Assert.Null((Range<int>)null & R(1, 2));
    }

    [Fact]
    public void UnionMergesOrKeepsBoth()
    {
        Assert.Equal(["[1, 5]"], (R(1, 3) | R(3, 5, lower: false)).Select(r => r.ToString()));
        Assert.Equal(["[1, 10]"], (R(2, 3) | R(1, 10)).Select(r => r.ToString()));
        Assert.Equal(["[1, 5]"], (R(1, 5, upper: false) | R(2, 5)).Select(r => r.ToString()));
        // Union returns the ranges sorted by start, whatever order the operands come in.
        Assert.Equal(["[1, 3)", "(3, 5]"], (R(3, 5, lower: false) | R(1, 3, upper: false)).Select(r => r.ToString()));
        Assert.Equal(["[1, 3]"], (R(1, 3) | null).Select(r => r.ToString()));
    }

    [Fact]
    public void EqualityAndText()
    {
        Assert.True(R(1, 5) == R(5, 1));
        Assert.True(R(1, 5) != R(1, 5, upper: false));
        Assert.True(R(1, 5).Equals(R(1, 5)));
        Assert.False(R(1, 5).Equals("[1, 5]"));
        Assert.Equal(R(1, 5).GetHashCode(), R(1, 5).GetHashCode());
        Assert.True((Range<int>)null == null);
        Assert.Equal("(1, 10]", new Range<int>(10, 1, false, true).ToString());
        // A single point with one open bound is empty. With both bounds closed it holds one value.
        Assert.True(R(5, 5, lower: false).IsEmpty);
        Assert.False(R(5, 5).IsEmpty);
        // A default Range<string> has null bounds, equals an explicit (null, null) range and is
        // not empty.
        Assert.True(new Range<string>() == new Range<string>(null, null));
        Assert.False(new Range<string>().IsEmpty);
    }
}
