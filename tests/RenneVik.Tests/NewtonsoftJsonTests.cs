/*
 * Exercises the project's Json.NET converters, its contract resolver and the two shared serializer
 * settings by round-tripping small private model classes through JsonConvert. The first tests pass
 * the Settings converter list to every call, so each Values property is written and read by the
 * converter that handles its type. Later tests use JsonConstant's cache and Web API settings
 * directly. The assertions fix the loose-input rules: unparseable numbers fall back to 0 or null,
 * blank or unreadable dates fall back to SqlDateTime.MinValue, and epoch numbers come back as
 * local time. One test swaps the thread's current culture and has to restore it in finally.
 */
using System.Data.SqlTypes;
using System.Globalization;
using System.Net;
using NetTopologySuite.Geometries;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace RenneVik.Tests;

public class NewtonsoftJsonTests
{
    /// <summary>
    /// Nullable and non-nullable members are mixed so the converters meet both a default value and
    /// null on read.
    /// </summary>
    private class Values
    {
        public long Id { get; set; }
        public long? Parent { get; set; }
        public bool Enabled { get; set; }
        public decimal Price { get; set; }
        public decimal? Discount { get; set; }
        public DateTime When { get; set; }
        public IPAddress Address { get; set; }
    }

    /// <summary>
    /// One settings instance is shared by the tests that use it. The converters are matched to
    /// properties by type, so the long, bool, decimal, IPAddress and DateTime members of Values
    /// each pass through one of them.
    /// </summary>
    private static readonly JsonSerializerSettings Settings = new()
    {
        Converters = [new LongConverter(), new BooleanConverter(), new DecimalConverter(), new IPAddressConverter(), new JsonDateTimeConverter()],
    };

    [Fact]
    public void ConvertersReadLooseInputAndWriteStrings()
    {
        var when = new DateTime(2024, 3, 4, 5, 6, 7, DateTimeKind.Local);
        // Parent and Discount are left null to check that null is written as JSON null and not as
        // a quoted string.
        var json = JsonConvert.SerializeObject(new Values { Id = 123, Enabled = true, Price = 1.5m, When = when, Address = IPAddress.Parse("10.0.0.1") }, Settings);
        Assert.Contains("\"Id\":\"123\"", json);
        Assert.Contains("\"Parent\":null", json);
        // DateTime is written as a quoted count of Unix milliseconds. when has Kind Local, so
        // DateTimeOffset takes the machine's offset and the count is the UTC instant. The
        // read-back on the next line shows the round trip returns the same local value.
        Assert.Contains($"\"When\":\"{new DateTimeOffset(when).ToUnixTimeMilliseconds()}\"", json);
        Assert.Contains("\"Address\":\"10.0.0.1\"", json);
        Assert.Equal(when, JsonConvert.DeserializeObject<Values>(json, Settings).When);

        // Every field here is malformed or blank on purpose: a hex id, an empty nullable, an
        // upper-case word for bool, non-numeric decimals, an empty date and a null address.
        var read = JsonConvert.DeserializeObject<Values>(
            "{\"Id\":\"0xff\",\"Parent\":\"\",\"Enabled\":\"YES\",\"Price\":\"abc\",\"Discount\":\"x\",\"When\":\"\",\"Address\":null}", Settings);
        // "0xff" is read as hexadecimal, giving 255.
        Assert.Equal(255, read.Id);
        Assert.Null(read.Parent);
        Assert.True(read.Enabled);
        // An unparseable non-nullable decimal becomes 0, while the nullable Discount becomes null.
        Assert.Equal(0m, read.Price);
        Assert.Null(read.Discount);
        // An empty date string becomes SqlDateTime.MinValue, not DateTime.MinValue.
        Assert.Equal(SqlDateTime.MinValue.Value, read.When);
        Assert.Null(read.Address);

        // "2" is not read as true, and "zz" for Id must not throw even though it is not a number.
        // The call completing is part of the check.
        Assert.False(JsonConvert.DeserializeObject<Values>("{\"Enabled\":\"2\",\"Id\":\"zz\"}", Settings).Enabled);
        // A bare JSON number is taken as Unix milliseconds. 1700000000000 ms is the UTC instant
        // shown, which is converted to local time because When is read back as local.
        Assert.Equal(new DateTimeOffset(2023, 11, 14, 22, 13, 20, TimeSpan.Zero).LocalDateTime,
            JsonConvert.DeserializeObject<Values>("{\"When\":1700000000000}", Settings).When);
        // Unlike the other fields, an unparseable IP address is not swallowed. Json.NET reports
        // the converter's failure as JsonSerializationException.
        Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<Values>("{\"Address\":\"999.1\"}", Settings));
    }

    [Fact]
    public void DecimalConverterReadsSignedValuesBackInAnyCulture()
    {
        // The culture is saved so the finally block can restore it for other tests on the same
        // thread.
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma as the decimal separator, so reading "-12.75" with the current
        // culture would give the wrong number.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // The values round-trip through the converter's own output. They are negative to check
            // that the sign survives.
            var back = JsonConvert.DeserializeObject<Values>(JsonConvert.SerializeObject(new Values { Price = -12.75m, Discount = -1.5m }, Settings), Settings);

            Assert.Equal(-12.75m, back.Price);
            Assert.Equal(-1.5m, back.Discount);
            // Input written with a dot must still parse while the comma culture is active.
            Assert.Equal(2.5m, JsonConvert.DeserializeObject<Values>("{\"Discount\":\"2.5\"}", Settings).Discount);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    private class Stamped
    {
        public DateTimeOffset At { get; set; }
        public DateTimeOffset? Seen { get; set; }
    }

    [Fact]
    public void JsonDateTimeConverterReadsADateTimeOffsetBackWithBothSettings()
    {
        var at = new DateTimeOffset(2024, 3, 4, 5, 6, 7, 890, TimeSpan.FromHours(8));
        // Both shared settings must read back a DateTimeOffset with its +8 offset and its
        // milliseconds, for both the plain and the nullable property.
        foreach (var settings in new[] { JsonConstant.CacheSerializerSettings, JsonConstant.WebApiSerializerSettings })
        {
            var back = JsonConvert.DeserializeObject<Stamped>(JsonConvert.SerializeObject(new Stamped { At = at, Seen = at }, settings), settings);

            Assert.Equal(at, back.At);
            Assert.Equal(at, back.Seen);
        }
    }

    [Fact]
    public void DateTimeConverterTakesSecondsOrMillisecondsAndWritesNoInvalidDate()
    {
        // The converter is used on its own, without the other converters. Passing it to
        // JsonConvert applies it to the top-level DateTime.
        var converter = new Newtonsoft.Json.Converters.DateTimeConverter();
        var utc = new DateTimeOffset(2023, 11, 14, 22, 13, 20, TimeSpan.Zero).LocalDateTime;

        // 1700000000 is read as seconds, and the same value with three more zeros is read as
        // milliseconds; both give the same instant. The quoted form is accepted as well.
        Assert.Equal(utc, JsonConvert.DeserializeObject<DateTime>("1700000000", converter));
        Assert.Equal(utc, JsonConvert.DeserializeObject<DateTime>("\"1700000000000\"", converter));
        Assert.Equal(new DateTime(2024, 1, 2), JsonConvert.DeserializeObject<DateTime>("\"2024-01-02\"", converter));
        // Text that is neither a number nor a date falls back to SqlDateTime.MinValue.
        Assert.Equal(SqlDateTime.MinValue.Value, JsonConvert.DeserializeObject<DateTime>("\"soon\"", converter));
        // default(DateTime) is written as JSON null and not as a year-one timestamp.
        Assert.Equal("null", JsonConvert.SerializeObject(default(DateTime), converter));
        var exact = new DateTime(2025, 2, 3, 4, 5, 6, 789);
        // Milliseconds must survive being written and read back.
        Assert.Equal(exact, JsonConvert.DeserializeObject<DateTime>(JsonConvert.SerializeObject(exact, converter), converter));
    }

    /// <summary>
    /// B and A are declared before Z, and Z carries Order = 1. Hidden and Pin carry OrderIgnore,
    /// and the explicit JsonProperty name on Pin checks that a name alone does not bring the
    /// property back.
    /// </summary>
    private class Ordered
    {
        public string B { get; set; } = "b";
        public string A { get; set; } = "a";
        [JsonProperty(Order = 1)]
        public string Z { get; set; } = "z";
        [OrderIgnore]
        public string Hidden { get; set; } = "h";
        [OrderIgnore, JsonProperty("Pin")]
        public string Pin { get; set; } = "1234";
    }

    /// <summary>
    /// This is the DataContract path: a DataMember name must not override OrderIgnore either.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    private class Contract
    {
        [System.Runtime.Serialization.DataMember(Name = "Code")]
        public string Code { get; set; } = "c";
        [OrderIgnore, System.Runtime.Serialization.DataMember(Name = "Secret")]
        public string Secret { get; set; } = "s";
    }

    [Fact]
    public void OrderContractResolverSortsAndDropsOrderIgnoredProperties()
    {
        var json = JsonConvert.SerializeObject(new Ordered(), new JsonSerializerSettings { ContractResolver = OrderContractResolver.Instance });

        // Names come out lower-cased, with z ahead of a and b in alphabetical order. Both
        // OrderIgnore properties are absent.
        Assert.Equal("{\"z\":\"z\",\"a\":\"a\",\"b\":\"b\"}", json);
        // Code keeps its DataMember casing here, unlike the lower-cased names above.
        Assert.Equal("{\"Code\":\"c\"}", JsonConvert.SerializeObject(new Contract(), new JsonSerializerSettings { ContractResolver = OrderContractResolver.Instance }));
    }

    /// <summary>
    /// Both properties carry ImageAbsoluteUrl(false), one a list and one a string, to see how each
    /// is shaped on the wire.
    /// </summary>
    private class Gallery
    {
        [RenneVik.Attributes.ImageAbsoluteUrl(false)]
        public IList<string> Photos { get; set; }

        [RenneVik.Attributes.ImageAbsoluteUrl(false)]
        public string Cover { get; set; }
    }

    [Fact]
    public void ImageUrlPropertiesKeepTheirJsonArrayOrCommaShape()
    {
        // Sign holds a JSON array as text. The Web API settings write it as a real array, not an
        // escaped string, and read it back to identical text.
        var sign = new AuditSign { Sequence = 1, Sign = "[\"/sign/1.png\",\"/sign/2.png\"]" };
        var json = JsonConvert.SerializeObject(sign, JsonConstant.WebApiSerializerSettings);
        Assert.Equal("{\"sequence\":1,\"sign\":[\"/sign/1.png\",\"/sign/2.png\"]}", json);
        Assert.Equal(sign.Sign, JsonConvert.DeserializeObject<AuditSign>(json, JsonConstant.WebApiSerializerSettings).Sign);

        // The blank entry in Photos is dropped when the list is joined with commas.
        var gallery = new Gallery { Photos = ["a.png", " ", "b.png"], Cover = "c.png,d.png" };
        var commaJson = JsonConvert.SerializeObject(gallery, JsonConstant.WebApiSerializerSettings);
        Assert.Equal("{\"photos\":\"a.png,b.png\",\"cover\":\"c.png,d.png\"}", commaJson);
        // Reading accepts either shape for either property: a comma string is split into the list,
        // and an array is joined into the string.
        var back = JsonConvert.DeserializeObject<Gallery>("{\"photos\":\"a.png,b.png\",\"cover\":[\"c.png\",\"d.png\"]}", JsonConstant.WebApiSerializerSettings);
        Assert.Equal(["a.png", "b.png"], back.Photos);
        Assert.Equal("c.png,d.png", back.Cover);
        Assert.Equal(["e.png"], JsonConvert.DeserializeObject<Gallery>("{\"photos\":[\"e.png\"]}", JsonConstant.WebApiSerializerSettings).Photos);
    }

    [Fact]
    public void CacheSettingsLeaveOutDefaultsAndWebApiSettingsWriteThem()
    {
        // Id 0 and a null Name are both default values.
        var item = new IdName { Id = 0, Name = null };

        // Cache settings omit default values entirely and give an empty object. Web API settings
        // write them, with the long id as a string.
        Assert.Equal("{}", JsonConvert.SerializeObject(item, JsonConstant.CacheSerializerSettings));
        Assert.Equal("{\"id\":\"0\",\"name\":null}", JsonConvert.SerializeObject(item, JsonConstant.WebApiSerializerSettings));
        // Under the cache settings a NetTopologySuite Point serializes as GeoJSON.
        Assert.Equal("{\"type\":\"Point\",\"coordinates\":[1.0,2.0]}",
            JsonConvert.SerializeObject(new Point(1, 2), JsonConstant.CacheSerializerSettings));
        // IsCheck defaults to true in the class, so false has to survive the cache round trip.
        // ForeignColumnName is never set and comes back as Id.
        var key = JsonConvert.DeserializeObject<TableForeignKey>(
            JsonConvert.SerializeObject(new TableForeignKey { TableName = "T", IsCheck = false }, JsonConstant.CacheSerializerSettings), JsonConstant.CacheSerializerSettings);
        Assert.False(key.IsCheck);
        Assert.Equal("Id", key.ForeignColumnName);
    }
}
