/*
 * Checks that ClientInfo takes client type, app type and version from the ClientType, AppType and
 * Version headers. A Type/RenneVik.App/Version marker in User-Agent overrides those headers and is
 * cut out of BrowserInfo.
 */
using Microsoft.AspNetCore.Http;

namespace RenneVik.Tests;

public class ClientInfoTests
{
    private static HttpRequest Request(params (string Name, string Value)[] headers)
    {
        var context = new DefaultHttpContext();
        foreach (var (name, value) in headers)
        {
            context.Request.Headers[name] = value;
        }
        return context.Request;
    }

    [Fact]
    public void ClientInfoReadsTheHeaders()
    {
        // " Web " is trimmed and the leading v of "v2.1" is dropped before parsing. Without a
        // User-Agent, BrowserInfo is null.
        var client = new ClientInfo(Request(("ClientType", " Web "), ("AppType", "Admin"), ("Version", "v2.1")));

        Assert.Equal("Web", client.ClientType.Value);
        Assert.Equal("Admin", client.AppType.ToString());
        Assert.Equal(new Version(2, 1), client.Version);
        Assert.Null(client.BrowserInfo);
    }

    [Fact]
    public void AUserAgentMarkerOverridesTheHeaders()
    {
        // The marker beats the ClientType header of App. Removing it leaves the two spaces that
        // surrounded it in BrowserInfo.
        var client = new ClientInfo(Request(("ClientType", "App"), ("User-Agent", "Mozilla/5.0 Web/RenneVik.Admin/V1.2.3 Chrome/120")));

        Assert.Equal("Web", client.ClientType.Value);
        Assert.Equal("Admin", client.AppType.Value);
        Assert.Equal(new Version(1, 2, 3), client.Version);
        Assert.Equal("Mozilla/5.0  Chrome/120", client.BrowserInfo);
    }

    [Fact]
    public void ClientInfoWithoutMarkersLeavesTheValuesUnsetAndReadsAnyVersionTheMarkerAllows()
    {
        var client = new ClientInfo(Request(("User-Agent", "curl/8.0")));

        Assert.Null(client.ClientType);
        Assert.Null(client.AppType);
        Assert.Null(client.Version);
        Assert.Equal("curl/8.0", client.BrowserInfo);
        // A header version that does not parse gives null. The marker's single-part "v7" still
        // yields 7.0.
        Assert.Null(new ClientInfo(Request(("Version", "abc"))).Version);
        Assert.Equal(new Version(7, 0), new ClientInfo(Request(("User-Agent", "Web/RenneVik.Admin/v7"))).Version);
    }
}
