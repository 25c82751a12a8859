// Stand-in for Furion's App (Furion is not served here): the app's services as handed over by
// UseInject(). Outside a started app every member gives null or default.
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Furion;

/// <summary>
/// Global access to the running app.
/// </summary>
public static class App
{
    /// <summary>
    /// The root services of the app that called UseInject(), or null.
    /// </summary>
    internal static IServiceProvider RootServices { get; set; }

    /// <summary>
    /// The current request, or null outside a request.
    /// </summary>
    public static HttpContext HttpContext => GetService<IHttpContextAccessor>()?.HttpContext;

    /// <summary>
    /// The web host environment, or null outside a web app.
    /// </summary>
    public static IWebHostEnvironment WebHostEnvironment => GetService<IWebHostEnvironment>();

    /// <summary>
    /// The host environment, or null outside an app.
    /// </summary>
    public static IHostEnvironment HostEnvironment => GetService<IHostEnvironment>();

    /// <summary>
    /// Binds the configuration section <paramref name="key"/> to <typeparamref name="T"/>; a missing
    /// key gives default. With <paramref name="throwException"/> a value that does not bind throws.
    /// </summary>
    public static T GetConfig<T>(string key, bool throwException = false)
    {
        var section = GetService<IConfiguration>()?.GetSection(key);
        return section is null ? default : section.Get<T>(options => options.ErrorOnUnknownConfiguration = throwException);
    }

    /// <summary>
    /// Resolves a service, or gives null.
    /// </summary>
    public static T GetService<T>() where T : class => RootServices?.GetService<T>();

    /// <summary>
    /// Resolves a service that must exist.
    /// </summary>
    public static T GetRequiredService<T>() where T : class
        => (RootServices ?? throw new InvalidOperationException("No app has been started with UseInject().")).GetRequiredService<T>();
}
