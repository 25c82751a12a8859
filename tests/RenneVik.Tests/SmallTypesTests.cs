/*
 * Covers several small project types: PagedList paging arithmetic, TableForeignKey naming and
 * comparison, LazyConcurrentDictionary's run-once factory, DiskInfo's derived sizes and the
 * validation attributes on request classes. Each test builds its objects directly. The IsValid
 * helper runs only one property's ValidationAttributes against a candidate value, so a property
 * can be checked with values of other types.
 */
using System.ComponentModel.DataAnnotations;
using RenneVik.Enums;
using RenneVik.Request;

namespace RenneVik.Tests;

public class SmallTypesTests
{
    [Fact]
    public void PagedListClampsThePage()
    {
        // Page 9 with 45 items at 10 a page: 45/10 rounds up to 5 pages, so the page is clamped to
        // 5. Page 5 has a previous page and no next one.
        var list = new PagedList<int>(Enumerable.Range(1, 5), total: 45, page: 9, size: 10);
        Assert.Equal(5, list.Page);
        Assert.Equal(5, list.TotalPages);
        Assert.True(list.HasPrevPage);
        Assert.False(list.HasNextPage);

        // Page 0 is raised to 1.
        var first = new PagedList<int>([1], total: 45, page: 0, size: 10);
        Assert.Equal(1, first.Page);
        Assert.False(first.HasPrevPage);
        Assert.True(first.HasNextPage);

        // A negative size becomes 0. With no size there are 0 pages, and the page still defaults
        // to 1.
        var noSize = new PagedList<int>([], total: 3, page: 2, size: -1);
        Assert.Equal(0, noSize.PageSize);
        Assert.Equal(0, noSize.TotalPages);
        Assert.Equal(1, noSize.Page);
        Assert.False(noSize.HasNextPage);

        var empty = PagedList<string>.Empty(20);
        Assert.Empty(empty.Items);
        Assert.Equal(0, empty.Total);
        Assert.Equal(1, empty.Page);
        // A null item list is rejected up front.
        Assert.Throws<ArgumentNullException>(() => new PagedList<int>(null, 1, 1, 1));
    }

    [Fact]
    public void TableForeignKeyNamesAndComparesByItsColumns()
    {
        var key = new TableForeignKey { TableName = "TB_Orders", ColumnName = "CustomerId", ForeignTableName = "TB_Customers" };
        // The name is FK_ followed by the table, column and foreign table, upper-cased and joined
        // by underscores. The foreign column is appended only when it is set to something other
        // than the default Id, as byCode shows.
        Assert.Equal("FK_TB_ORDERS_CUSTOMERID_TB_CUSTOMERS", key.ConstraintName);
        key.TableName = "TB_Other";
        // The name keeps the value it first computed after TableName changes.
        Assert.Equal("FK_TB_ORDERS_CUSTOMERID_TB_CUSTOMERS", key.ConstraintName);
        Assert.Equal(ForeignKeyRule.NoAction, key.DeleteRule);
        Assert.True(key.IsCheck);

        var byCode = new TableForeignKey { TableName = "A", ColumnName = "B", ForeignTableName = "C", ForeignColumnName = "Code" };
        Assert.Equal("FK_A_B_C_CODE", byCode.ConstraintName);

        // Equality ignores letter case and UpdateRule, so keys match on table, column and foreign
        // table alone.
        var same = new TableForeignKey { TableName = "tb_other", ColumnName = "customerid", ForeignTableName = "tb_customers", UpdateRule = ForeignKeyRule.Cascade };
        Assert.True(key.Equals(same));
        Assert.True(key.Equals((object)same));
        Assert.Equal(key.GetHashCode(), same.GetHashCode());
        Assert.Equal(key.GetHashCode(), key.GetHashCode(same));
        // The IEqualityComparer form treats two nulls as equal.
        Assert.True(key.Equals(null, null));
        Assert.False(key.Equals((TableForeignKey)null));

        // byCode sorts before key, and a null compares less than any key.
        Assert.True(byCode.CompareTo(key) < 0);
        Assert.True(key.Compare(null, key) < 0);
        Assert.Equal([byCode, key], new[] { key, byCode }.Order().ToArray());
        Assert.Throws<NullReferenceException>(() => key.GetHashCode(null));
    }

    [Fact]
    public void LazyConcurrentDictionaryRunsTheFactoryOncePerKey()
    {
        var calls = 0;
        var dictionary = new LazyConcurrentDictionary<string, int>();

        // Twenty parallel callers ask for one key. The counter proves that only one factory call
        // ran.
        Parallel.For(0, 20, _ => dictionary.GetOrAdd("a", key => { Interlocked.Increment(ref calls); return key.Length; }));

        Assert.Equal(1, calls);
        Assert.True(dictionary.TryGetValue("a", out var value));
        Assert.Equal(1, value);
        Assert.False(dictionary.TryGetValue("b", out _));

    }

    [Fact]
    public void LazyConcurrentDictionaryClearDropsCachedFailures()
    {
        var dictionary = new LazyConcurrentDictionary<string, int>();
        // A throwing factory's failure is cached, so a later call with a working factory rethrows
        // instead of running it.
        Assert.Throws<InvalidOperationException>(() => dictionary.GetOrAdd("bad", _ => throw new InvalidOperationException()));
        Assert.Throws<InvalidOperationException>(() => dictionary.GetOrAdd("bad", _ => 1));

        // Clear drops the cached failure, so the next GetOrAdd runs its factory.
        dictionary.Clear();

        Assert.Equal(2, dictionary.GetOrAdd("bad", _ => 2));
    }

    [Fact]
    public void DiskInfoWorksOutUseAndPercent()
    {
        // With 200 GB total, 60 GB free and 50 GB available, Used is 200 - 60 = 140 GB and
        // AvailablePercent is 50/200 = 25.
        const long gb = 1024L * 1024 * 1024;
        var disk = new DiskInfo { DiskName = "/", TypeName = "ext4", TotalSize = 200 * gb, TotalFree = 60 * gb, AvailableFreeSpace = 50 * gb };

        // The derived values are filled only by this call.
        disk.UpdateCalculatedProperties();

        Assert.Equal(140 * gb, disk.Used);
        Assert.Equal(25m, disk.AvailablePercent);
        // The expected text uses the same format specifiers through interpolation, so the numbers
        // follow the current culture just as the method's output does.
        Assert.Equal($"/ (ext4) | 总大小: {200d:F2} GB | 已用: {140d:F2} GB | 可用: {50d:F2} GB ({25m:F2}%)", disk.ToFormattedString());

        var unknown = new DiskInfo { TotalFree = 5 };
        unknown.UpdateCalculatedProperties();
        // With TotalSize left at 0, the percent is 0 instead of a division by zero.
        Assert.Equal(0m, unknown.AvailablePercent);
        Assert.Equal(-5, unknown.Used);
    }

    /// <summary>
    /// An empty subclass lets BaseIdRequest be instantiated in the tests.
    /// </summary>
    private class IdRequest : BaseIdRequest;

    /// <summary>
    /// The property's ValidationAttributes are checked against value, not against the property's
    /// current value, so strings and nulls can be tried on numeric properties.
    /// </summary>
    private static bool IsValid(object instance, string property, object value) =>
        Validator.TryValidateValue(value, new ValidationContext(instance) { MemberName = property }, null,
            instance.GetType().GetProperty(property).GetCustomAttributes(true).OfType<ValidationAttribute>());

    [Fact]
    public void RequestsAreValidatedByTheirAttributes()
    {
        var page = new PageRequest { PageNo = 3, PageSize = 50 };
        Assert.True(Validator.TryValidateObject(page, new ValidationContext(page), null, validateAllProperties: true));
        // Page and Size read back the PageNo and PageSize values.
        Assert.Equal(3, page.Page);
        Assert.Equal(50, page.Size);
        var id = new IdRequest { Id = 12 };
        Assert.True(Validator.TryValidateObject(id, new ValidationContext(id), null, true));

        // The string "-20" passes for Size, while non-numeric text and null fail. Id accepts a
        // long but rejects "1e5" and null.
        Assert.True(IsValid(page, nameof(PageRequest.Size), "-20"));
        Assert.False(IsValid(page, nameof(PageRequest.Page), "two"));
        Assert.False(IsValid(page, nameof(PageRequest.Size), null));
        Assert.True(IsValid(new IdRequest(), nameof(BaseIdRequest.Id), 7L));
        Assert.False(IsValid(new IdRequest(), nameof(BaseIdRequest.Id), "1e5"));
        Assert.False(IsValid(new IdRequest(), nameof(BaseIdRequest.Id), null));
    }
}
