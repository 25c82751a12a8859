using RenneVik.Request;

namespace RenneVik.Client;

/// <summary>
/// 日志客户端
/// </summary>
public interface ILogClient : IClient
{
    #region 日志

    /// <summary>
    /// 写入日志
    /// </summary>
    /// <param name="request"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<bool> WriteAsync(WriteDiffLogRequest request,
        CancellationToken cancellationToken = default);


    /// <summary>
    /// 写入日志
    /// </summary>
    /// <param name="request"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<bool> WriteAsync(WriteExceptionLogRequest request,
        CancellationToken cancellationToken = default);


    /// <summary>
    /// 写入日志
    /// </summary>
    /// <param name="request"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<bool> WriteAsync(WriteOperationLogRequest request,
        CancellationToken cancellationToken = default);


    /// <summary>
    /// 写入日志
    /// </summary>
    /// <param name="request"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<bool> WriteAsync(WriteVisitLogRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// 清理数据
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<bool> CleanupAsync(CancellationToken cancellationToken = default);

    #endregion
}
