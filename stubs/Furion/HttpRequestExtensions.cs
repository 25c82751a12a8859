// Stand-in for Furion's request helpers (Furion is not served here).
using Microsoft.AspNetCore.Http.Extensions;

namespace Microsoft.AspNetCore.Http;

/// <summary>
/// HttpRequest extensions.
/// </summary>
public static class HttpRequestExtensions
{
    /// <summary>
    /// The request's full URL: scheme, host, path base, path and query.
    /// </summary>
    public static string GetRequestUrlAddress(this HttpRequest request) => request.GetEncodedUrl();
}
