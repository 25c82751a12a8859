using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RenneVik.Tests;

/// <summary>
/// Tests that start a host share Furion's static App, so they run one at a time, after the others.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class HostCollection
{
    public const string Name = "Host";
}

/// <summary>
/// A real web app on 127.0.0.1 with a free port and its own web root, started the way an app using
/// the library starts: Inject(), then UseInject().
/// </summary>
internal sealed class TestHost : IAsyncDisposable
{
    private readonly string _root;

    private TestHost(WebApplication app, string root)
    {
        App = app;
        _root = root;
        Address = new Uri(app.Urls.Single() + "/");
        // The remote client reads its base address from the "Host" setting.
        app.Configuration["Host"] = Address.ToString();
    }

    public WebApplication App { get; }

    public Uri Address { get; }

    public string WebRoot => App.Environment.WebRootPath;

    public HttpClient Client { get; } = new();

    public static async Task<TestHost> StartAsync(Action<WebApplication> map = null, Dictionary<string, string> settings = null, Action<IServiceCollection> services = null)
    {
        var root = Directory.CreateTempSubdirectory("rennevik-host").FullName;
        Directory.CreateDirectory(Path.Combine(root, "wwwroot"));
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = root, WebRootPath = Path.Combine(root, "wwwroot") });
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.ClearProviders();
        foreach (var setting in settings ?? [])
        {
            builder.Configuration[setting.Key] = setting.Value;
        }
        builder.Inject();
        services?.Invoke(builder.Services);
        var app = builder.Build();
        app.UseInject();
        map?.Invoke(app);
        await app.StartAsync();
        return new TestHost(app, root);
    }

    /// <summary>
    /// Writes a file under the web root and gives its path relative to it.
    /// </summary>
    public string AddFile(string relativePath, byte[] content)
    {
        var path = Path.Combine(WebRoot, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, content);
        return relativePath;
    }

    public async ValueTask DisposeAsync()
    {
        Client.Dispose();
        await App.StopAsync();
        await App.DisposeAsync();
        Directory.Delete(_root, recursive: true);
    }
}
