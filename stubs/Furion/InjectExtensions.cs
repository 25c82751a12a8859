// Stand-in for Furion's start-up calls (Furion is not served here): Inject() registers the services
// that App and the remote service need and the app's ITransient / IScoped classes, UseInject() hands
// the built services to App.
using System.Reflection;
using Furion;
using Furion.DependencyInjection;
using Furion.HttpRemote;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Microsoft.AspNetCore.Builder;

/// <summary>
/// Start-up extensions.
/// </summary>
public static class InjectExtensions
{
    private static readonly Type[] Markers = [typeof(ITransient), typeof(IScoped), typeof(IPrivateDependency)];

    /// <summary>
    /// Registers IHttpContextAccessor, IHttpClientFactory and IHttpRemoteService, and every
    /// non-abstract class of the app that carries ITransient or IScoped, with that lifetime, as
    /// itself and as its interfaces other than the markers.
    /// </summary>
    public static WebApplicationBuilder Inject(this WebApplicationBuilder builder)
    {
        builder.Services.AddHttpContextAccessor();
        builder.Services.AddHttpClient();
        builder.Services.AddSingleton<IHttpRemoteService, HttpRemoteService>();
        foreach (var type in AppTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition))
        {
            ServiceLifetime? lifetime = typeof(ITransient).IsAssignableFrom(type) ? ServiceLifetime.Transient
                : typeof(IScoped).IsAssignableFrom(type) ? ServiceLifetime.Scoped : null;
            if (lifetime is null) continue;
            builder.Services.Add(new ServiceDescriptor(type, type, lifetime.Value));
            foreach (var service in type.GetInterfaces().Except(Markers))
            {
                builder.Services.Add(new ServiceDescriptor(service, type, lifetime.Value));
            }
        }
        return builder;
    }

    /// <summary>
    /// The types of the loaded assemblies that lie in the app's own folder (the framework's do not).
    /// </summary>
    private static IEnumerable<Type> AppTypes()
    {
        var folder = Path.GetFullPath(AppContext.BaseDirectory);
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            if (assembly.IsDynamic || string.IsNullOrEmpty(assembly.Location) || !assembly.Location.StartsWith(folder)) continue;
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t is not null).ToArray();
            }
            foreach (var type in types) yield return type;
        }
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
