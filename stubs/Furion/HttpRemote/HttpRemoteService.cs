// Stand-in for Furion's remote request service (Furion is not served here), over IHttpClientFactory.
using System.Diagnostics;
using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace Furion.HttpRemote;

/// <inheritdoc />
internal sealed class HttpRemoteService(IHttpClientFactory httpClientFactory, ILogger<HttpRemoteService> logger) : IHttpRemoteService
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    /// <inheritdoc />
    public async Task<object> SendAsAsync(Type resultType, HttpRequestBuilder httpRequestBuilder, CancellationToken cancellationToken = default)
    {
        using var response = await SendAsync(httpRequestBuilder, cancellationToken).ConfigureAwait(false);
        var text = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
        if (resultType == typeof(string))
        {
            return text;
        }
        return string.IsNullOrWhiteSpace(text) ? null : JsonSerializer.Deserialize(text, resultType, JsonOptions);
    }

    /// <inheritdoc />
    public async Task<byte[]> GetAsByteArrayAsync(string requestUri, CancellationToken cancellationToken = default)
    {
        using var response = await SendAsync(HttpRequestBuilder.Create(HttpMethod.Get, new Uri(requestUri, UriKind.RelativeOrAbsolute)), cancellationToken).ConfigureAwait(false);
        return await response.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false);
    }

    private async Task<HttpResponseMessage> SendAsync(HttpRequestBuilder httpRequestBuilder, CancellationToken cancellationToken)
    {
        using var request = httpRequestBuilder.Build();
        var client = httpClientFactory.CreateClient();
        var watch = Stopwatch.StartNew();
        var response = await client.SendAsync(request, cancellationToken).ConfigureAwait(false);
        if (httpRequestBuilder.ProfilerEnabled)
        {
            logger.LogInformation("{Method} {Uri} answered {StatusCode} in {Elapsed} ms", request.Method, request.RequestUri, (int)response.StatusCode, watch.ElapsedMilliseconds);
        }
        if (!response.IsSuccessStatusCode)
        {
            response.Dispose();
            throw new HttpRequestException($"{request.Method} {request.RequestUri} answered {(int)response.StatusCode} {response.ReasonPhrase}.", null, response.StatusCode);
        }
        return response;
    }
}
