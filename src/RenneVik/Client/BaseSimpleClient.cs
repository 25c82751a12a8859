/*
 * Base for clients that keeps the service provider it was built with. Its logger is named after
 * the concrete subclass through GetType(), and it is null when no ILoggerFactory is registered.
 */
using Microsoft.Extensions.DependencyInjection;

namespace RenneVik.Client;

/// <summary>
/// 客户端基类
/// </summary>
public abstract class BaseSimpleClient : IClient
{
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="provider">服务提供者</param>
    protected BaseSimpleClient(IServiceProvider provider)
    {
        ServiceProvider = provider;
        Logger = provider.GetService<ILoggerFactory>()?.CreateLogger(GetType());
    }

    /// <inheritdoc />
    public IServiceProvider ServiceProvider { get; }

    /// <inheritdoc />
    public ILogger Logger { get; }
}
