// Stand-in for Furion's remote request service (Furion is not served here).
namespace Furion.HttpRemote;

/// <summary>
/// Sends HTTP requests built with <see cref="HttpRequestBuilder"/>.
/// </summary>
public interface IHttpRemoteService
{
    /// <summary>
    /// Sends the request and gives the response body deserialized to <paramref name="resultType"/>;
    /// a status that is not a success throws HttpRequestException.
    /// </summary>
    Task<object> SendAsAsync(Type resultType, HttpRequestBuilder httpRequestBuilder, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets <paramref name="requestUri"/> and gives the body's bytes.
    /// </summary>
    Task<byte[]> GetAsByteArrayAsync(string requestUri, CancellationToken cancellationToken = default);
}
