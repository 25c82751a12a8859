/*
 * Starts an in-process ASP.NET Core host through TestHost and calls its endpoints with DemoClient,
 * a BaseRemoteClient under the api prefix. The tests check how SendAsAsync builds requests and
 * turns each reply into a Response. The endpoints return several envelope shapes: a plain
 * Response, Response<T>, a ValueResult wrapper and an IEnumerableResult list wrapper, which the
 * client reads as Response<int> or Response<List<IdName>>. ExecuteAsync sits on top and returns
 * only the data, or default or false on failure. Each test starts and disposes its own host, and
 * the last two clear the Host setting first.
 */
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using RenneVik.Client;
using RenneVik.Enums;
using RenneVik.Response;

namespace RenneVik.Tests;

[Collection(HostCollection.Name)]
public class RemoteClientTests
{
    /// <summary>
    /// "api" is the base path, and every relative route below is resolved under it, which is why
    /// the server maps /api/....
    /// </summary>
    private class DemoClient(IServiceProvider provider) : BaseRemoteClient(provider, "api")
    {
        public Task<RenneVik.Response.Response> PingAsync() => SendAsAsync(HttpMethod.Get, "ping");

        /// <summary>
        /// path fills {id} in the route, query adds name=ann and headers adds X-Trace. The server
        /// echoes the name and the header joined by a bar, so one assert checks all three.
        /// </summary>
        public Task<Response<IdName>> UserAsync(long id) => SendAsAsync<Response<IdName>>(HttpMethod.Get, "users/{id}",
            path: new { id }, query: new { name = "ann" }, headers: new Dictionary<string, string> { ["X-Trace"] = "t1" });

        public Task<Response<int>> CountAsync() => SendAsAsync<Response<int>>(HttpMethod.Get, "count");

        public Task<Response<List<IdName>>> ListAsync() => SendAsAsync<Response<List<IdName>>>(HttpMethod.Get, "list");

        public Task<Response<int>> MissingCountAsync() => SendAsAsync<Response<int>>(HttpMethod.Get, "missing");

        public Task<Response<List<IdName>>> MissingListAsync() => SendAsAsync<Response<List<IdName>>>(HttpMethod.Get, "missing");

        public Task<Response<IdName>> EchoAsync(IdName body) => SendAsAsync<Response<IdName>>(HttpMethod.Post, "echo", body: body);

        /// <summary>
        /// The file is sent as multipart form data alongside the body's fields. Only note is read
        /// back on the server.
        /// </summary>
        public Task<Response<string>> UploadAsync(IFormFile file) => SendAsAsync<Response<string>>(HttpMethod.Post, "upload", body: new { note = "n1", memo = (string)null }, files: [file]);

        public Task<Response<IdName>> FailAsync() => SendAsAsync<Response<IdName>>(HttpMethod.Get, "fail");

        public Task<RenneVik.Response.Response> FailPlainAsync() => SendAsAsync(HttpMethod.Get, "fail");

        /// <summary>
        /// ExecuteAsync passes its factory one argument, which these wrappers ignore.
        /// </summary>
        public Task<IdName> ExecuteUserAsync(long id) => ExecuteAsync(_ => UserAsync(id));

        public Task<IdName> ExecuteFailAsync() => ExecuteAsync(_ => FailAsync());

        public Task<bool> ExecutePingAsync() => ExecuteAsync(_ => PingAsync());

        public Task<bool> ExecuteFailPlainAsync() => ExecuteAsync(_ => FailPlainAsync());
    }

    private static Task<TestHost> StartAsync() => TestHost.StartAsync(app =>
    {
        app.MapGet("/api/ping", () => new RenneVik.Response.Response { Message = "pong" });
        app.MapGet("/api/users/{id}", (long id, string name, HttpRequest request) =>
            new Response<IdName> { Data = new IdName { Id = id, Name = $"{name}|{request.Headers["X-Trace"]}" } });
        // The server wraps the count in ValueResult while the client asks for Response<int>, so
        // SendAsAsync has to unwrap Value.
        app.MapGet("/api/count", () => new Response<ValueResult<int>> { Data = new() { Value = 42 } });
        // In the same way, the list sits under Items of an IEnumerableResult.
        app.MapGet("/api/list", () => new Response<IEnumerableResult<List<IdName>>> { Data = new() { Items = [new() { Id = 1 }, new() { Id = 2 }] } });
        app.MapPost("/api/echo", (IdName body) => new Response<IdName> { Data = body, Message = "echo" });
        app.MapPost("/api/upload", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var file = form.Files.Single();
            using var reader = new StreamReader(file.OpenReadStream());
            return new Response<ValueResult<string>> { Data = new() { Value = $"{file.Name}|{file.FileName}|{file.ContentType}|{await reader.ReadToEndAsync()}|{form["note"]}" } };
        });
        // The endpoint throws, so the host answers with status 500.
        app.MapGet("/api/fail", IResult () => throw new InvalidOperationException("boom"));
        // This endpoint resolves DemoClient from DI inside a live request. The last test uses it
        // to reach the server without a Host setting.
        app.MapGet("/api/relay", async (DemoClient client) => (await client.PingAsync()).Message);
        // This is a business error body with no data field, sent with a JSON content type.
        app.MapGet("/api/missing", () => Results.Text("{\"errorCode\":404,\"message\":\"no count\"}", "application/json"));
    });

    [Fact]
    public async Task SendAsAsyncReadsEveryResponseShape()
    {
        await using var host = await StartAsync();
        // Inject() registered the client: it carries ITransient through BaseRemoteClient.
        var client = host.App.Services.GetRequiredService<DemoClient>();

        var ping = await client.PingAsync();
        Assert.True(ping.IsSuccessful);
        Assert.Equal("pong", ping.Message);

        var user = await client.UserAsync(5);
        // The echoed name joins the query value and the header value.
        Assert.Equal((5L, "ann|t1"), (user.Data.Id, user.Data.Name));

        var count = await client.CountAsync();
        Assert.True(count.IsSuccessful);
        // 42 comes out of the ValueResult wrapper directly as Data.
        Assert.Equal(42, count.Data);

        var list = await client.ListAsync();
        Assert.Equal([1L, 2L], list.Data.Select(i => i.Id));

        var echo = await client.EchoAsync(new IdName { Id = 9, Name = "nine" });
        Assert.Equal(("echo", 9L, "nine"), (echo.Message, echo.Data.Id, echo.Data.Name));
    }

    [Fact]
    public async Task SendAsAsyncUploadsTheFilesBytes()
    {
        await using var host = await StartAsync();
        // The client is constructed directly instead of being resolved; its constructor needs only
        // the service provider.
        var client = new DemoClient(host.App.Services);
        var bytes = Encoding.UTF8.GetBytes("file body");
        // Headers must be assigned before ContentType, because FormFile keeps ContentType in that
        // header dictionary.
        var file = new FormFile(new MemoryStream(bytes), 0, bytes.Length, "attachment", "notes.txt") { Headers = new HeaderDictionary(), ContentType = "text/plain" };

        var response = await client.UploadAsync(file);

        // The reply shows that the form field name, file name, content type, file content and the
        // note field all arrived intact.
        Assert.Equal("attachment|notes.txt|text/plain|file body|n1", response.Data);
    }

    [Fact]
    public async Task AFailingEndpointGivesAnExceptionResponse()
    {
        await using var host = await StartAsync();
        var client = new DemoClient(host.App.Services);

        var failed = await client.FailAsync();
        // An HTTP 500 becomes ErrorCode -1024 with type Exception, with the status code in the
        // message. The same holds for the typed and the untyped call.
        Assert.Equal((-1024, ResponseType.Exception), (failed.ErrorCode, failed.Type));
        Assert.False(failed.IsSuccessful);
        Assert.Contains("500", failed.Message);
        var plain = await client.FailPlainAsync();
        Assert.Equal((-1024, ResponseType.Exception), (plain.ErrorCode, plain.Type));
    }

    [Fact]
    public async Task ABusinessErrorWithoutDataKeepsItsCodeAndMessage()
    {
        await using var host = await StartAsync();
        var client = new DemoClient(host.App.Services);

        var count = await client.MissingCountAsync();
        // A body with errorCode and message but no data keeps both. Data falls back to default, 0
        // for int and null for the list, and Type stays SuccessResult.
        Assert.Equal((404, "no count", ResponseType.SuccessResult, 0), (count.ErrorCode, count.Message, count.Type, count.Data));
        var list = await client.MissingListAsync();
        Assert.Equal((404, "no count", null), (list.ErrorCode, list.Message, list.Data));
    }

    [Fact]
    public async Task ExecuteAsyncGivesTheDataOrDefault()
    {
        await using var host = await StartAsync();
        var client = new DemoClient(host.App.Services);

        Assert.Equal(5, (await client.ExecuteUserAsync(5)).Id);
        // On failure ExecuteAsync gives default: null for a reference type, and false for the
        // untyped ping.
        Assert.Null(await client.ExecuteFailAsync());
        Assert.True(await client.ExecutePingAsync());
        Assert.False(await client.ExecuteFailPlainAsync());
    }

    [Fact]
    public async Task AClientNeedsAHostSettingOrARequest()
    {
        await using var host = await StartAsync();
        // The Host setting is cleared after startup. With no current request either, the
        // constructor has no address to use and throws.
        host.App.Configuration["Host"] = null;

        Assert.Throws<InvalidOperationException>(() => new DemoClient(host.App.Services));
    }

    [Fact]
    public async Task WithoutAHostSettingAClientInARequestCallsThisServerWhateverTheHostHeader()
    {
        await using var host = await StartAsync();
        host.App.Configuration["Host"] = null;
        var request = new HttpRequestMessage(HttpMethod.Get, new Uri(host.Address, "api/relay"));
        // The Host header is set to a value the relay does not use: the call still reaches this
        // server, so the client's address does not come from the incoming Host header.
        request.Headers.Host = "localhost:1";

        var response = await host.Client.SendAsync(request);

        Assert.Equal("pong", await response.Content.ReadAsStringAsync());
    }
}
