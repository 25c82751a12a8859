/*
 * Runs the URL and file helpers against a real test host, because they read host settings, the web
 * root and the current request. TestHost.StartAsync starts an app with optional settings and
 * endpoints. MapRemote adds endpoints that serve bytes or call a helper inside a request, and
 * AddFile writes under the web root. The collection attribute stops these tests from running in
 * parallel with others in HostCollection, since the helpers take no host argument and follow
 * whichever host was started.
 */
using System.Security;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MiniExcelLibs;

namespace RenneVik.Tests;

[Collection(HostCollection.Name)]
public class WebHostTests
{
    /// <summary>
    /// Served at /remote.bin and compared against what the remote reads return.
    /// </summary>
    private static readonly byte[] Remote = [1, 2, 3];

    private static void MapRemote(WebApplication app)
    {
        app.MapGet("/remote.bin", () => Results.Bytes(Remote, "application/octet-stream"));
        // Calls the helper inside a request, where the request's own address is available as a
        // base.
        app.MapGet("/image", (string path) => path.ToImageAbsoluteUrl());
        app.MapGet("/relative", (string url) => url.ToImageRelativeUrl());
        // Reads a file through the helper while a request is running.
        app.MapGet("/read", async (string path) => Encoding.UTF8.GetString(await path.ReadAllBytesAsync()));
    }

    [Fact]
    public async Task ImageUrlsUseTheImgHostSetting()
    {
        // ImgHost has a path part, /files, to show how it is joined.
        await using var host = await TestHost.StartAsync(settings: new() { ["ImgHost"] = "https://img.example.com/files" });

        // A relative path is joined under ImgHost, including /files.
        Assert.Equal("https://img.example.com/files/a/b.png", "a/b.png".ToImageAbsoluteUrl());
        // A rooted path replaces the ImgHost path and keeps only its scheme and host.
        Assert.Equal("https://img.example.com/a/b.png", "/a/b.png".ToImageAbsoluteUrl());
        Assert.Equal("https://other.example.com/x.png", "https://other.example.com/x.png".ToImageAbsoluteUrl());
        // The host argument overrides the setting.
        Assert.Equal("https://cdn.example.com/p/x.png", "x.png".ToImageAbsoluteUrl("https://cdn.example.com/p"));
        // Going back strips the ImgHost prefix and the slash. A URL on another host is kept as it
        // is.
        Assert.Equal("a/b.png", "https://img.example.com/files/a/b.png".ToImageRelativeUrl());
        Assert.Equal("https://other.example.com/x.png", "https://other.example.com/x.png".ToImageRelativeUrl());
        // Under the Newtonsoft web API settings, the array text in Sign becomes an array of
        // absolute URLs.
        Assert.Equal("{\"sequence\":0,\"sign\":[\"https://img.example.com/files/s.png\"]}",
            Newtonsoft.Json.JsonConvert.SerializeObject(new AuditSign { Sign = "[\"s.png\"]" }, JsonConstant.WebApiSerializerSettings));

        // With false, Photos stays one comma-joined string, and each item in it is made absolute.
        var album = new Album { Photos = "t/1.png,t/2.png" };
        var newtonsoft = Newtonsoft.Json.JsonConvert.SerializeObject(album, JsonConstant.WebApiSerializerSettings);
        Assert.Equal("{\"photos\":\"https://img.example.com/files/t/1.png,https://img.example.com/files/t/2.png\"}", newtonsoft);
        // Reading back strips the prefix again, so the round trip returns the stored relative
        // text. Both serializers must produce the same JSON.
        Assert.Equal(album.Photos, Newtonsoft.Json.JsonConvert.DeserializeObject<Album>(newtonsoft, JsonConstant.WebApiSerializerSettings).Photos);
        var systemText = System.Text.Json.JsonSerializer.Serialize(album, JsonConstant.WebApiSerializerOptions);
        Assert.Equal(newtonsoft, systemText);
        Assert.Equal(album.Photos, System.Text.Json.JsonSerializer.Deserialize<Album>(systemText, JsonConstant.WebApiSerializerOptions).Photos);
    }

    private class Album
    {
        [RenneVik.Attributes.ImageAbsoluteUrl(false)]
        public string Photos { get; set; }
    }

    [Fact]
    public async Task ImageUrlsUseTheRequestsHostWithoutImgHost()
    {
        await using var host = await TestHost.StartAsync(MapRemote);

        // Without ImgHost, the request's own address is the base.
        Assert.Equal($"{host.Address}a/b.png", await host.Client.GetStringAsync(new Uri(host.Address, "image?path=/a/b.png")));
        Assert.Equal("/a/b.png", await host.Client.GetStringAsync(new Uri(host.Address, $"relative?url={host.Address}a/b.png")));
        // Outside a request and with no ImgHost, the path comes back unchanged.
        Assert.Equal("/a/b.png", "/a/b.png".ToImageAbsoluteUrl());
    }

    [Fact]
    public async Task ReadAllBytesReadsTheWebRootOrTheRemoteAddress()
    {
        await using var host = await TestHost.StartAsync(MapRemote);
        var file = host.AddFile("files/a.txt", "hello"u8.ToArray());

        Assert.Equal("hello"u8.ToArray(), file.ReadAllBytes());
        Assert.Equal("hello"u8.ToArray(), await "/files/a.txt".ReadAllBytesAsync());
        Assert.Equal("hello"u8.ToArray(), new Uri(file, UriKind.Relative).ReadAllBytes());
        Assert.Equal("hello", await host.Client.GetStringAsync(new Uri(host.Address, "read?path=/files/a.txt")));

        // An absolute http address is fetched over HTTP from the host.
        Assert.Equal(Remote, $"{host.Address}remote.bin".ReadAllBytes());
        Assert.Equal(Remote, await new Uri(host.Address, "remote.bin").ReadAllBytesAsync());

        // Blank text and a null Uri give empty arrays rather than throwing.
        Assert.Empty(" ".ReadAllBytes());
        Assert.Empty(await ((Uri)null).ReadAllBytesAsync());
        // Assert.Throws needs the exact type, so a missing local or remote file must throw
        // IOException itself, not a subclass such as FileNotFoundException.
        Assert.Throws<IOException>(() => "/files/none.txt".ReadAllBytes());
        await Assert.ThrowsAsync<IOException>(() => $"{host.Address}none.bin".ReadAllBytesAsync());
    }

    [Fact]
    public async Task GetFileInfoAsyncOpensLocalFilesUnderTheWebRoot()
    {
        await using var host = await TestHost.StartAsync(MapRemote);
        var file = host.AddFile("files/a.txt", "hello"u8.ToArray());
        // Written one level above the web root, so the traversal check below has a real file to
        // refuse.
        File.WriteAllText(Path.Combine(host.WebRoot, "..", "secret.txt"), "secret");

        using (var info = await file.GetFileInfoAsync())
        {
            // A local file reports its name and length and has no temp file.
            Assert.Equal(("a.txt", 5L), (info.FileName, info.Size));
            Assert.Equal("hello", await new StreamReader(info.Stream).ReadToEndAsync());
            Assert.Null(info.TempFilePath);
        }

        // Paths that leave the web root, absolute system paths and non-HTTP schemes are all
        // refused with SecurityException.
        await Assert.ThrowsAsync<SecurityException>(() => "../secret.txt".GetFileInfoAsync());
        await Assert.ThrowsAsync<SecurityException>(() => "/etc/hostname".GetFileInfoAsync());
        await Assert.ThrowsAsync<SecurityException>(() => "ftp://example.com/a.txt".GetFileInfoAsync());
        // A missing file inside the root throws FileNotFoundException. Blank input throws
        // ArgumentException, exactly that type.
        await Assert.ThrowsAsync<FileNotFoundException>(() => "files/none.txt".GetFileInfoAsync());
        await Assert.ThrowsAsync<ArgumentException>(() => " ".GetFileInfoAsync());
    }

    [Fact]
    public async Task GetFileInfoAsyncDownloadsARemoteFileToATempFile()
    {
        await using var host = await TestHost.StartAsync(MapRemote);

        // A remote file is downloaded to a temp file and named after the last URL segment.
        var info = await $"{host.Address}remote.bin".GetFileInfoAsync();
        Assert.Equal(("remote.bin", 3L), (info.FileName, info.Size));
        Assert.True(File.Exists(info.TempFilePath));
        var content = new MemoryStream();
        await info.Stream.CopyToAsync(content);
        Assert.Equal(Remote, content.ToArray());

        // Dispose deletes the temp file, and the second Dispose must not throw.
        info.Dispose();
        Assert.False(File.Exists(info.TempFilePath));
        info.Dispose();

        // A missing remote file throws InvalidOperationException here, not the IOException that
        // ReadAllBytes gives.
        await Assert.ThrowsAsync<InvalidOperationException>(() => $"{host.Address}none.bin".GetFileInfoAsync());
    }

    [Fact]
    public async Task TemplatesAreFoundUnderTheWebRoot()
    {
        await using var host = await TestHost.StartAsync();
        Directory.CreateDirectory(Path.Combine(host.WebRoot, "templates"));
        Report.CreateTemplate(Path.Combine(host.WebRoot, "templates", "report.docx"));
        // One cell holding a tag, with no header row.
        MiniExcel.SaveAs(Path.Combine(host.WebRoot, "templates", "stock.xlsx"), new[] { new { A = "{{Count}} rows" } }, printHeader: false);

        // A rooted template path resolves under the web root.
        using var word = await Report.Sample().ToWordAsync("/templates/report.docx");
        Assert.Contains("Title: Q3 report", Report.PdfLines(word.ToPdf()));
        using var excel = await new List<StockRow> { new(), new(), new() }.ToExcelAsync(templatePath: "/templates/stock.xlsx");
        // Count is the number of items, 3 here, so the cell reads "3 rows".
        Assert.Equal("3 rows", MiniExcel.Query(excel, useHeaderRow: false).Cast<IDictionary<string, object>>().Single()["A"]);

        await Assert.ThrowsAsync<FileNotFoundException>(() => Report.Sample().ToWordAsync("/templates/none.docx"));
        // A missing template throws FileNotFoundException with or without the leading slash.
        await Assert.ThrowsAsync<FileNotFoundException>(() => new List<StockRow>().ToExcelAsync(templatePath: "templates/none.xlsx"));
    }
}
