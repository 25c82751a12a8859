/*
 * Checks AddQueryString on strings and Uris: how objects and dictionaries become encoded pairs,
 * how an existing query and empty input are handled, and which addresses are refused. The expected
 * strings are exact, so pair order and percent-encoding are part of the contract.
 */
using System.Text.Json.Serialization;

namespace RenneVik.Tests;

public class UriExtensionsTests
{
    private class Query
    {
        [Newtonsoft.Json.JsonProperty("page_no")]
        public int Page { get; set; }

        [JsonPropertyName("kw")]
        public string Keyword { get; set; }

        [JsonIgnore]
        public string Secret { get; set; }

        public string Missing { get; set; }
    }

    [Fact]
    public void AddQueryStringAppendsSortedEncodedPairs()
    {
        // Pairs are sorted by key, so limit comes before q, and # is encoded as %23.
        Assert.Equal("https://api.example.com/search?limit=20&q=c%23",
            "https://api.example.com/search".AddQueryString(new { q = "c#", limit = 20 }));

        var typed = "https://api.example.com/search".AddQueryString(new Query { Page = 2, Keyword = "a b", Secret = "s" });
        // Names come from the Newtonsoft or System.Text.Json attribute. The JsonIgnore property is
        // skipped, a null property is left out, and the space is encoded as %20, not +.
        Assert.Equal("https://api.example.com/search?kw=a%20b&page_no=2", typed);

        IDictionary<string, object> values = new Dictionary<string, object> { ["b"] = 2, ["a"] = new[] { 1, 2 }, ["c"] = null };
        // An array is written as JSON text, with the brackets encoded and the comma kept. The null
        // entry is dropped.
        Assert.Equal("http://x/?a=%5B1,2%5D&b=2", "http://x/".AddQueryString(values));

        // The existing query stays first, and the new pairs follow it.
        Assert.Equal("http://x/?z=1&id=5", "http://x/?z=1".AddQueryString((object)new { id = 5 }));
    }

    [Fact]
    public void AddQueryStringTakesADictionaryOfItsOwnType()
    {
        // The dictionary's entries, not its own properties such as Count, become the pairs.
        var route = new Microsoft.AspNetCore.Routing.RouteValueDictionary { ["id"] = 5 };
        var values = new Dictionary<string, object> { ["k"] = "v" };

        Assert.Equal("http://x/?id=5", "http://x/".AddQueryString(route));
        Assert.Equal("http://x/?k=v", "http://x/".AddQueryString(values));
        Assert.Equal("http://x/?id=5", new Uri("http://x/").AddQueryString(route).AbsoluteUri);
        Assert.Equal("http://x/?k=v", new Uri("http://x/").AddQueryString(values).AbsoluteUri);
    }

    [Fact]
    public void AddQueryStringOnAUri()
    {
        Assert.Equal("https://x.com/a?z=1&b=2", new Uri("https://x.com/a?z=1").AddQueryString(new { b = 2 }).AbsoluteUri);

        IDictionary<string, object> values = new Dictionary<string, object> { ["k"] = "v" };
        Assert.Equal("https://x.com/?k=v", new Uri("https://x.com/").AddQueryString(values).AbsoluteUri);

        var uri = new Uri("https://x.com/");
        // With nothing to add, the same Uri instance is returned.
        Assert.Same(uri, uri.AddQueryString((IDictionary<string, object>)new Dictionary<string, object>()));
        Assert.Same(uri, uri.AddQueryString((object)null));
    }

    [Fact]
    public void AddQueryStringRefusesAMissingOrRelativeAddress()
    {
        // A blank string with object values throws ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => "".AddQueryString(new { a = 1 }));
        Assert.Throws<ArgumentNullException>(() => ((Uri)null).AddQueryString(new { a = 1 }));
        // A relative Uri cannot take a query and throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => new Uri("a/b", UriKind.Relative).AddQueryString(new { a = 1 }));
        // The dictionary overload returns a blank string as it is.
        Assert.Equal("", "".AddQueryString((IDictionary<string, object>)new Dictionary<string, object> { ["a"] = 1 }));
    }
}
