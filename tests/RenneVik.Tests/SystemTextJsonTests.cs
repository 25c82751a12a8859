/*
 * Exercises the JSON layer: the lenient System.Text.Json converters, the option presets that
 * JsonConstant exposes for web API and cache use, and the attribute that turns stored image paths
 * into JSON arrays. The shared Options registers a converter for each property type of Values, so
 * one round trip runs every converter. System.Text.Json uses the first registered converter that
 * handles a type. The culture test restores CurrentCulture in finally, because the setting stays
 * on the thread a later test may run on.
 */
using System.Data.SqlTypes;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RenneVik.Tests;

public class SystemTextJsonTests
{
    /// <summary>
    /// Holds one property for each converter under test.
    /// </summary>
    private class Values
    {
        public long Id { get; set; }
        public long? Parent { get; set; }
        public bool Enabled { get; set; }
        public decimal Price { get; set; }
        public decimal? Discount { get; set; }
        public DateTime When { get; set; }
        public string Code { get; set; }
    }

    /// <summary>
    /// System.Text.Json options can no longer be changed after their first use, so every converter
    /// must be added here in the initializer.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        Converters =
        {
            new LongConverter(), new LongCanNullConverter(), new BooleanConverter(), new DecimalConverter(),
            new DecimalCanNullConverter(), new System.Text.Json.Serialization.DateTimeConverter(), new NumberToStringConverter(),
        },
    };

    [Fact]
    public void ConvertersReadLooseInputAndWriteSafeText()
    {
        var json = JsonSerializer.Serialize(new Values { Id = 123, Enabled = true, Price = 1.5m, When = new DateTime(2024, 3, 4, 5, 6, 7), Code = " 12.50 " }, Options);
        // Writing: the long goes out as a string, nullable nulls stay null, and the date has no
        // fraction or offset. Code is trimmed and written as a bare number that keeps its trailing
        // zero.
        Assert.Equal("{\"Id\":\"123\",\"Parent\":null,\"Enabled\":true,\"Price\":1.5,\"Discount\":null,\"When\":\"2024-03-04T05:06:07\",\"Code\":12.50}", json);

        // Reading accepts loose text: "ff" reads as 255 and a blank long? becomes null. "yes" is
        // true, an unparseable decimal becomes 0, a quoted decimal is parsed, a date with a space
        // separator is accepted, and a number becomes its text.
        var read = JsonSerializer.Deserialize<Values>(
            "{\"Id\":\"ff\",\"Parent\":\" \",\"Enabled\":\"yes\",\"Price\":\"abc\",\"Discount\":\"2.5\",\"When\":\"2024-01-02 03:04:05\",\"Code\":7}", Options);
        Assert.Equal(255, read.Id);
        Assert.Null(read.Parent);
        Assert.True(read.Enabled);
        Assert.Equal(0m, read.Price);
        Assert.Equal(2.5m, read.Discount);
        Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), read.When);
        Assert.Equal("7", read.Code);

        // Numbers where other types are expected: 0.5 reads as false, a number for DateTime is
        // taken as Unix seconds in local time, and a quoted "12" fills a long?.
        var numbers = JsonSerializer.Deserialize<Values>("{\"Enabled\":0.5,\"When\":1700000000,\"Parent\":\"12\",\"Price\":null}", Options);
        Assert.False(numbers.Enabled);
        Assert.Equal(new DateTimeOffset(2023, 11, 14, 22, 13, 20, TimeSpan.Zero).LocalDateTime, numbers.When);
        Assert.Equal(12L, numbers.Parent);
        // Date text that cannot be parsed falls back to SqlDateTime.MinValue instead of throwing.
        Assert.Equal(SqlDateTime.MinValue.Value, JsonSerializer.Deserialize<Values>("{\"When\":\"later\"}", Options).When);
        // DateTime.MinValue is written as null.
        Assert.Equal("{\"When\":null}", JsonSerializer.Serialize(new { When = DateTime.MinValue }, Options));
        // The long converter takes whole numbers only. "1.5" throws FormatException, unlike the
        // decimal converter, which gives 0 for bad text.
        Assert.Throws<FormatException>(() => JsonSerializer.Deserialize<Values>("{\"Id\":\"1.5\"}", Options));
    }

    [Fact]
    public void DecimalConvertersReadSignedTextWithADotInAnyCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma as its decimal separator, so a culture-dependent parse would misread
        // "-3.5". The assertions require the dot form in any culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var read = JsonSerializer.Deserialize<Values>("{\"Price\":\"-3.5\",\"Discount\":\"-0.25\"}", Options);

            Assert.Equal(-3.5m, read.Price);
            Assert.Equal(-0.25m, read.Discount);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void NumberToStringConverterKeepsTheNumbersOwnTextAndReadsNullAsEmpty()
    {
        // The 18 digits must come back exactly as written. A double parse could not promise that
        // beyond 2^53.
        Assert.Equal("110101199003071234", JsonSerializer.Deserialize<Values>("{\"Code\":110101199003071234}", Options).Code);
        // JSON null reads as an empty string, not null.
        Assert.Equal(string.Empty, JsonSerializer.Deserialize<Values>("{\"Code\":null}", Options).Code);
    }

    [Fact]
    public void JsonDateTimeConverterRoundTripsTheDate()
    {
        // Only JsonDateTimeConverter is registered, so the round trip tests it alone.
        var options = new JsonSerializerOptions { Converters = { new JsonDateTimeConverter() } };
        var when = new DateTime(2024, 3, 4, 5, 6, 7);

        Assert.Equal(when, JsonSerializer.Deserialize<DateTime>(JsonSerializer.Serialize(when, options), options));
    }

    private class Page
    {
        /// <summary>
        /// Declared as the interface, so reading back needs a converter that chooses PagedList.
        /// </summary>
        public IPagedList<IdName> Result { get; set; }
        public IEnumerable<long> Ids { get; set; }
    }

    [Fact]
    public void WebApiOptionsReadPagedListsAndSequencesBack()
    {
        // A total of 11 with page size 10 gives totalPages 2, that is 11/10 rounded up.
        var page = new Page { Result = new PagedList<IdName>([new IdName { Id = 5, Name = "five" }], total: 11, page: 2, size: 10), Ids = [1, 2] };

        var json = JsonSerializer.Serialize(page, JsonConstant.WebApiSerializerOptions);
        // Web API names are camelCase, and long items inside a sequence are also written as
        // strings.
        Assert.Contains("\"ids\":[\"1\",\"2\"]", json);
        Assert.Contains("\"totalPages\":2", json);
        var back = JsonSerializer.Deserialize<Page>(json, JsonConstant.WebApiSerializerOptions);

        // The interface-typed property comes back as PagedList<IdName>, and IEnumerable<long>
        // comes back as List<long>.
        var list = Assert.IsType<PagedList<IdName>>(back.Result);
        Assert.Equal(2, list.Page);
        Assert.Equal(11, list.Total);
        Assert.Equal("five", Assert.Single(list.Items).Name);
        Assert.Equal([1L, 2L], Assert.IsType<List<long>>(back.Ids));
    }

    [Fact]
    public void ImageUrlPropertiesKeepTheirJsonArrayShape()
    {
        // Sign holds a JSON array as text, with a blank entry in the middle.
        var sign = new AuditSign { Sequence = 1, Sign = "[\"/sign/1.png\",\" \",\"/sign/2.png\"]" };

        var json = JsonSerializer.Serialize(sign, JsonConstant.WebApiSerializerOptions);
        // Written as a real array with the blank entry dropped and the paths kept as given.
        Assert.Equal("{\"sequence\":1,\"sign\":[\"/sign/1.png\",\"/sign/2.png\"]}", json);
        Assert.Equal("[\"/sign/1.png\",\"/sign/2.png\"]", JsonSerializer.Deserialize<AuditSign>(json, JsonConstant.WebApiSerializerOptions).Sign);
        // An empty array reads back as null, not as "[]".
        Assert.Null(JsonSerializer.Deserialize<AuditSign>("{\"sign\":[]}", JsonConstant.WebApiSerializerOptions).Sign);
        // With true on a list property, null reads as an empty list.
        Assert.Empty(JsonSerializer.Deserialize<Gallery>("{\"photos\":null}", JsonConstant.WebApiSerializerOptions).Photos);
        Assert.Equal(["/a.png"], JsonSerializer.Deserialize<Gallery>("{\"photos\":[\"/a.png\"]}", JsonConstant.WebApiSerializerOptions).Photos);
    }

    private class Gallery
    {
        [RenneVik.Attributes.ImageAbsoluteUrl(true)]
        public IList<string> Photos { get; set; }
    }

    [Fact]
    public void CacheOptionsLeaveOutNullsAndReadOnlyProperties()
    {
        // ConstraintName is left unset, so it is null when written.
        var key = new TableForeignKey { TableName = "T", ColumnName = "C", ForeignTableName = "F" };

        var json = JsonSerializer.Serialize(key, JsonConstant.CacheSerializerOptions);
        Assert.DoesNotContain("constraintName", json);
        Assert.Contains("\"isCheck\":true", json);
        // Reading back without a constraint name derives it as FK_ joined by underscores to the
        // table, column and foreign table: FK_T_C_F.
        Assert.Equal("FK_T_C_F", JsonSerializer.Deserialize<TableForeignKey>(json, JsonConstant.CacheSerializerOptions).ConstraintName);
        // Only Id remains: the null Name is dropped and the long 0 is written as a string.
        Assert.Equal("{\"id\":\"0\"}", JsonSerializer.Serialize(new IdName(), JsonConstant.CacheSerializerOptions));
    }
}
