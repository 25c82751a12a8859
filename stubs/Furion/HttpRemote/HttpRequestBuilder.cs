// Stand-in for Furion's request builder (Furion is not served here): collects what BaseRemoteClient
// sets and builds the HttpRequestMessage.
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;

namespace Furion.HttpRemote;

/// <summary>
/// Describes one HTTP request.
/// </summary>
public sealed class HttpRequestBuilder
{
    private readonly Dictionary<string, string[]> _headers = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, object> _pathParameters = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<KeyValuePair<string, StringValues>> _queryParameters = [];
    private HttpMultipartFormDataBuilder _multipart;
    private object _content;
    private string _contentType;
    private Encoding _contentEncoding = Encoding.UTF8;
    private Uri _baseAddress;
    private bool _autoSetHostHeader;

    private HttpRequestBuilder(HttpMethod httpMethod, Uri requestUri)
    {
        HttpMethod = httpMethod;
        RequestUri = requestUri;
    }

    /// <summary>
    /// The request method.
    /// </summary>
    public HttpMethod HttpMethod { get; }

    /// <summary>
    /// The request address, absolute or relative to the base address.
    /// </summary>
    public Uri RequestUri { get; }

    /// <summary>
    /// Whether the exchange is logged.
    /// </summary>
    public bool ProfilerEnabled { get; private set; }

    /// <summary>
    /// Starts a request.
    /// </summary>
    public static HttpRequestBuilder Create(HttpMethod httpMethod, Uri requestUri) => new(httpMethod, requestUri);

    /// <summary>
    /// Sets the body's content type.
    /// </summary>
    public HttpRequestBuilder SetContentType(string contentType)
    {
        _contentType = contentType;
        return this;
    }

    /// <summary>
    /// Sets the body's encoding.
    /// </summary>
    public HttpRequestBuilder SetContentEncoding(Encoding encoding)
    {
        _contentEncoding = encoding ?? Encoding.UTF8;
        return this;
    }

    /// <summary>
    /// Sets the address a relative request address is resolved against.
    /// </summary>
    public HttpRequestBuilder SetBaseAddress(Uri baseAddress)
    {
        _baseAddress = baseAddress;
        return this;
    }

    /// <summary>
    /// Fills the {name} placeholders of the address from the object's properties or entries.
    /// </summary>
    public HttpRequestBuilder WithPathParameters(object parameters)
    {
        foreach (var item in new RouteValueDictionary(parameters)) _pathParameters[item.Key] = item.Value;
        return this;
    }

    /// <summary>
    /// Adds the object's properties or entries to the query string; null values are left out.
    /// </summary>
    public HttpRequestBuilder WithQueryParameters(object parameters)
    {
        foreach (var item in new RouteValueDictionary(parameters).Where(item => item.Value is not null))
        {
            _queryParameters.Add(new(item.Key, Convert.ToString(item.Value, System.Globalization.CultureInfo.InvariantCulture)));
        }
        return this;
    }

    /// <summary>
    /// Adds headers from header pairs, a dictionary or an object's properties. An existing header
    /// is kept unless <paramref name="cover"/> is set.
    /// </summary>
    public HttpRequestBuilder WithHeaders(object headers, bool cover = false)
    {
        var pairs = headers is IEnumerable<KeyValuePair<string, StringValues>> values
            ? values.Select(item => new KeyValuePair<string, string[]>(item.Key, item.Value.ToArray()))
            : new RouteValueDictionary(headers).Select(item => new KeyValuePair<string, string[]>(item.Key, [item.Value?.ToString()]));
        foreach (var pair in pairs)
        {
            if (cover || !_headers.ContainsKey(pair.Key)) _headers[pair.Key] = pair.Value;
        }
        return this;
    }

    /// <summary>
    /// Makes the body multipart/form-data.
    /// </summary>
    public HttpRequestBuilder SetMultipartContent(Action<HttpMultipartFormDataBuilder> configure)
    {
        _multipart = new HttpMultipartFormDataBuilder();
        configure(_multipart);
        return this;
    }

    /// <summary>
    /// Sets the body: a string as it is, any other value as JSON.
    /// </summary>
    public HttpRequestBuilder SetContent(object rawContent, string contentType = null, Encoding contentEncoding = null)
    {
        _content = rawContent;
        if (contentType is not null) _contentType = contentType;
        if (contentEncoding is not null) _contentEncoding = contentEncoding;
        return this;
    }

    /// <summary>
    /// Sets the Host header from the request address.
    /// </summary>
    public HttpRequestBuilder AutoSetHostHeader(bool enabled = true)
    {
        _autoSetHostHeader = enabled;
        return this;
    }

    /// <summary>
    /// Logs the exchange.
    /// </summary>
    public HttpRequestBuilder Profiler(bool enabled = true)
    {
        ProfilerEnabled = enabled;
        return this;
    }

    /// <summary>
    /// Builds the request message.
    /// </summary>
    internal HttpRequestMessage Build()
    {
        var uri = RequestUri.IsAbsoluteUri || _baseAddress is null ? RequestUri : new Uri(_baseAddress, RequestUri);
        var address = Regex.Replace(uri.ToString(), @"\{(\w+)\}", match => _pathParameters.TryGetValue(match.Groups[1].Value, out var value) && value is not null
            ? Uri.EscapeDataString(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture))
            : match.Value);
        var request = new HttpRequestMessage(HttpMethod, QueryHelpers.AddQueryString(address, _queryParameters));
        // Content headers of a forwarded request (Content-Type, Content-Length) do not fit the new
        // body, so only request headers are taken.
        foreach (var header in _headers) request.Headers.TryAddWithoutValidation(header.Key, header.Value);
        if (_autoSetHostHeader) request.Headers.Host = request.RequestUri.Authority;
        if (_multipart is not null)
        {
            request.Content = _multipart.Build();
        }
        else if (_content is not null)
        {
            var text = _content as string ?? JsonSerializer.Serialize(_content, _content.GetType(), JsonSerializerOptions.Web);
            request.Content = new StringContent(text, _contentEncoding, _contentType ?? "application/json");
        }
        return request;
    }
}
