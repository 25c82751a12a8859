/*
 * Declares a client that returns the token and refresh-token expiry values as integers.
 */
namespace RenneVik.Client
{
    /// <summary>
    /// 系统配置客户端
    /// </summary>
    public interface IConfigClient : IClient
    {
        Task<int> GetTokenExpireAsync(CancellationToken cancellationToken = default);
        Task<int> GetRefreshTokenExpireAsync(CancellationToken cancellationToken = default);
    }
}
