// Stand-in for Furion's multipart content builder (Furion is not served here).
using System.Globalization;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace Furion.HttpRemote;

/// <summary>
/// Collects the parts of a multipart/form-data body.
/// </summary>
public sealed class HttpMultipartFormDataBuilder
{
    private readonly MultipartFormDataContent _content = new();

    /// <summary>
    /// Adds a file part.
    /// </summary>
    public HttpMultipartFormDataBuilder AddFileAsByteArray(byte[] byteArray, string name, string fileName = null, string contentType = null, Encoding contentEncoding = null)
    {
        var part = new ByteArrayContent(byteArray);
        if (!string.IsNullOrWhiteSpace(contentType))
        {
            part.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
            if (contentEncoding is not null) part.Headers.ContentType.CharSet = contentEncoding.WebName;
        }
        _content.Add(part, name, string.IsNullOrWhiteSpace(fileName) ? name : fileName);
        return this;
    }

    /// <summary>
    /// Adds a form field: a convertible value as its text, any other value as JSON.
    /// </summary>
    public HttpMultipartFormDataBuilder AddFormItem(object value, string name, Encoding contentEncoding = null)
    {
        var text = value is IConvertible ? Convert.ToString(value, CultureInfo.InvariantCulture) : JsonSerializer.Serialize(value);
        _content.Add(new StringContent(text ?? string.Empty, contentEncoding ?? Encoding.UTF8), name);
        return this;
    }

    internal MultipartFormDataContent Build() => _content;
}
