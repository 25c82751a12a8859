/*
 * Pins down the ObjectExtensions helpers: what HasVal and IsEmpty count as a value for strings,
 * Guids, dates, collections, dictionaries and arbitrary objects, plus Clone, ToQuarter, ToExample
 * and ToDictionary. Each test calls the extension methods directly on literals and shares no state
 * with the others. Several asserts fix edge rules that callers can trip on. Whitespace, the word
 * null and the string form of Guid.Empty count as empty, and dates in 1900 or earlier count as no
 * value.
 */
using Microsoft.AspNetCore.Routing;
using RenneVik;

namespace RenneVik.Tests;

public class ObjectExtensionsTests
{
    [Fact]
    public void HasValAndIsEmptyTellValuesFromBlanks()
    {
        Assert.True("abc".HasVal());
        Assert.False("  ".HasVal());
        Assert.False(((string)null).HasVal());
        // Padding is trimmed, and the word null is treated as blank.
        Assert.True(" null ".IsEmpty());
        Assert.True(Guid.Empty.ToString().IsEmpty());
        Assert.True("--/".HasVal());
        // With ignoreSymbols, text made only of punctuation counts as blank. One letter or digit
        // is enough to keep it as a value.
        Assert.False("--/".HasVal(ignoreSymbols: true));
        Assert.True("a-1".HasVal(ignoreSymbols: true));

        Assert.True(Guid.NewGuid().HasVal());
        Assert.True(Guid.Empty.IsEmpty());
        Assert.False(((Guid?)null).HasVal());
        Assert.True(((Guid?)Guid.Empty).IsEmpty());

        Assert.True(new DateTime(2024, 5, 1).HasVal());
        // The 1900 boundary counts as no value, and so does an earlier date, as the nullable 1899
        // case shows.
        Assert.False(new DateTime(1900, 1, 1).HasVal());
        Assert.True(DateTime.MinValue.IsEmpty());
        Assert.False(((DateTime?)null).HasVal());
        Assert.True(((DateTime?)new DateTime(1899, 12, 31)).IsEmpty());
    }

    [Fact]
    public void HasValOfCollectionsNeedsOneItemWithAValue()
    {
        // A collection has a value when at least one item has one. A list whose items are all 0
        // counts as empty.
        Assert.True(new List<int> { 0, 3 }.HasVal());
        Assert.True(new List<int> { 0, 0 }.IsEmpty());
        Assert.True(Array.Empty<string>().IsEmpty());
        Assert.False(((int[])null).HasVal());

        // Dictionaries are judged by their values, not their keys. A key whose value is whitespace
        // does not count.
        IDictionary<string, string> blank = new Dictionary<string, string> { ["a"] = " " };
        IDictionary<string, string> filled = new Dictionary<string, string> { ["a"] = " ", ["b"] = "x" };
        Assert.True(blank.IsEmpty());
        Assert.True(filled.HasVal());

        IDictionary<string, object> values = new Dictionary<string, object> { ["a"] = null };
        Assert.True(values.IsEmpty());
        values["b"] = 1;
        Assert.True(values.HasVal());

        // A RouteValueDictionary built from an anonymous object follows the same dictionary rule.
        Assert.True(new RouteValueDictionary(new { id = 5 }).HasVal());
        Assert.True(new RouteValueDictionary().IsEmpty());
    }

    [Fact]
    public void HasValOfAnObjectLooksAtWhatItSerializes()
    {
        // Objects are judged by what they serialize. An anonymous type with no members, an IdName
        // left at its defaults and DBNull have nothing to show.
        Assert.True(((object)new { Name = "x" }).HasVal());
        Assert.False(((object)new { }).HasVal());
        Assert.False(((object)new IdName()).HasVal());
        Assert.False(((object)DBNull.Value).HasVal());
        Assert.False(((object)null).HasVal());
    }

    [Fact]
    public void CloneMakesADeepCopy()
    {
        var source = new Hierarchy { Id = 1, Name = "root", Children = [new Hierarchy { Id = 2, Name = "leaf", ParentId = 1 }] };

        var copy = source.Clone();
        // Changing the source after cloning proves the child list was copied and not shared.
        source.Children[0].Name = "changed";

        Assert.NotSame(source, copy);
        Assert.Equal("root", copy.Name);
        Assert.Equal(2, copy.Children[0].Id);
        Assert.Equal("leaf", copy.Children[0].Name);
        // A null reference clones to null, and a value type gives back an equal value.
        Assert.Null(((Hierarchy)null).Clone());
        Assert.Equal(7, 7.Clone());
    }

    /// <summary>
    /// The initializers give non-default values. A clone that skipped members holding default
    /// values would show these initializers instead of the source's values.
    /// </summary>
    private class Setting
    {
        public bool Enabled { get; set; } = true;
        public int Priority { get; set; } = 5;
        public string Name { get; set; } = "default";
        public List<string> Tags { get; set; } = ["new"];
    }

    [Fact]
    public void CloneKeepsFalseZeroNullAndListsThatTheClassInitializes()
    {
        // false, 0 and null are exactly the values the initializers would replace if they were not
        // carried over.
        var copy = new Setting { Enabled = false, Priority = 0, Name = null }.Clone();

        Assert.False(copy.Enabled);
        Assert.Equal(0, copy.Priority);
        Assert.Null(copy.Name);
        Assert.Equal(["new"], copy.Tags);
    }

    /// <summary>
    /// The cases cover a mid-quarter date, a leap day and the last day of a year. The end of the
    /// range is the quarter's last day, included.
    /// </summary>
    [Theory]
    [InlineData("2024-08-15", "2024-07-01", "2024-09-30")]
    [InlineData("2024-02-29", "2024-01-01", "2024-03-31")]
    [InlineData("2023-12-31", "2023-10-01", "2023-12-31")]
    public void ToQuarterGivesTheWholeQuarter(string date, string first, string last)
    {
        var quarter = DateTime.Parse(date).ToQuarter();

        Assert.Equal(DateTime.Parse(first), quarter.Min);
        Assert.Equal(DateTime.Parse(last), quarter.Max);
        Assert.True(quarter.IncludeLower && quarter.IncludeUpper);
    }

    [Fact]
    public void ToQuarterOfAnInvalidDateIsTodaysQuarter()
    {
        // DateTime.MinValue is treated as an invalid date, so the result falls back to the quarter
        // that contains today.
        Assert.True(DateTime.MinValue.ToQuarter().Contains(DateTime.Today));
    }

    [Fact]
    public void ToExampleFillsASample()
    {
        // ToExample fills members with non-default sample data: a non-zero Id, and a Name that is
        // String followed by digits.
        var sample = Assert.IsType<IdName>(typeof(IdName).ToExample());
        Assert.NotEqual(0, sample.Id);
        Assert.Matches("String[0-9]+$", sample.Name);
        Assert.IsType<int>(typeof(int).ToExample());

        // A self-referencing type leaves the recursive member out instead of throwing.
        Assert.IsType<Hierarchy>(typeof(Hierarchy).ToExample());
    }

    [Fact]
    public void ToDictionaryReadsPropertiesOrKeepsADictionary()
    {
        // A null source gives an empty dictionary whose keys are compared without regard to case,
        // as the KEY lookup shows.
        var empty = ((object)null).ToDictionary();
        Assert.Empty(empty);
        empty["Key"] = 1;
        Assert.True(empty.ContainsKey("KEY"));

        var fromObject = new { Id = 3, Name = "n" }.ToDictionary();
        Assert.Equal(3, fromObject["Id"]);
        Assert.Equal("n", fromObject["Name"]);

        IDictionary<string, object> existing = new Dictionary<string, object> { ["a"] = 1 };
        // A source that already is an IDictionary<string, object> is returned as the same
        // instance, not copied.
        Assert.Same(existing, ((object)existing).ToDictionary());
    }
}
