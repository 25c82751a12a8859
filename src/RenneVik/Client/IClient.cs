namespace RenneVik.Client;

/// <summary>
/// 客户端
/// 主要用来获取各种服务
/// </summary>
public interface IClient : ITransient
{
    /// <summary>
    /// 服务提供器
    /// </summary>
    IServiceProvider ServiceProvider { get; }

    /// <summary>
    /// 日志
    /// </summary>
    ILogger Logger { get; }
}
