namespace RenneVik;

/// <summary>
/// 服务基类
/// </summary>
public abstract class BaseService : IService
{
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="provider">服务提供者</param>
    protected BaseService(IServiceProvider provider)
    {
        ServiceProvider = provider;
    }

    /// <summary>
    /// 服务提供者
    /// </summary>
    protected IServiceProvider ServiceProvider { get; }
}
