using RenneVik.Request;

namespace RenneVik.Client;

/// <summary>
/// 设置服务客户端
/// 各个客户端可以添加独立的设置方法
/// </summary>
public interface ISetClient<TSetRequest> : IClient
    where TSetRequest : IRequest
{
    /// <summary>
    /// 写入设置
    /// </summary>
    /// <param name="request"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [DisplayName("设置对象实例")]
    Task<bool> SetAsync(TSetRequest request, CancellationToken cancellationToken = default);
}
