// Stand-in for Furion's start-up calls (Furion is not served here): Inject() registers the services
// that App and the remote service need, UseInject() hands the built services to App.
using Furion;
using Furion.HttpRemote;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Microsoft.AspNetCore.Builder;

/// <summary>
/// Start-up extensions.
/// </summary>
public static class InjectExtensions
{
    /// <summary>
    /// Registers IHttpContextAccessor, IHttpClientFactory and IHttpRemoteService.
    /// </summary>
    public static WebApplicationBuilder Inject(this WebApplicationBuilder builder)
    {
        builder.Services.AddHttpContextAccessor();
        builder.Services.AddHttpClient();
        builder.Services.AddSingleton<IHttpRemoteService, HttpRemoteService>();
        return builder;
    }

    /// <summary>
    /// Hands the app's services to <see cref="App"/> until the app stops.
    /// </summary>
    public static IApplicationBuilder UseInject(this IApplicationBuilder app)
    {
        var services = app.ApplicationServices;
        App.RootServices = services;
        services.GetRequiredService<IHostApplicationLifetime>().ApplicationStopped.Register(() =>
        {
            if (App.RootServices == services) App.RootServices = null;
        });
        return app;
    }
}
