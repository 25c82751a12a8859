using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Microsoft.Net.Http.Headers;
using System.Text.RegularExpressions;
using RenneVik.Enums;

namespace RenneVik;

/// <inheritdoc />
[Serializable]
public class ClientInfo : IEntity
{
    /// <summary>
    /// 客户端信息构造函数
    /// </summary>
    /// <param name="request"></param>
    public ClientInfo(HttpRequest request)
    {
        // These header names are the property names AppType, ClientType and Version. A User-Agent
        // match below overrides all three.
        var appType = GetHeader(request, nameof(AppType))?.Trim();
        var clientType = GetHeader(request, nameof(ClientType))?.Trim();
        var version = GetHeader(request, nameof(Version))?.Trim();

        if (request.Headers.ContainsKey(HeaderNames.UserAgent))
        {
            request.Headers.TryGetValue(HeaderNames.UserAgent, out var userAgentValue);
            BrowserInfo = StringValues.IsNullOrEmpty(userAgentValue) ? string.Empty : userAgentValue.ToString();

            // Only the first match is used. For example, "Web/RenneVik.Admin/v1.2.3" gives
            // clientType "Web", appType "Admin" and version "1.2.3", and the matched text is then
            // cut from BrowserInfo.
            var match = regex.Match(BrowserInfo);
            if (match.Success)
            {
                appType = match.Groups["appType"].Value?.Trim();
                clientType = match.Groups["clientType"].Value?.Trim();
                version = match.Groups["version"].Value?.Trim();

                //替换 UserAgent 标记字符串
                BrowserInfo = BrowserInfo.Replace(match.Value, string.Empty);
            }
        }

        if (clientType.HasVal())
        {
            ClientType = new(clientType);
        }

        if (appType.HasVal())
        {
            AppType = new(appType);
        }

        if (version.HasVal())
        {
            // A leading v or V is dropped, so "v2.1" becomes 2.1 and "v2" becomes 2.0. A value
            // that is not a version, such as "abc", leaves Version unset.
            version = version.TrimStart('v', 'V').Trim();
            Version = Version.TryParse(version.Contains('.') ? version : version + ".0", out var parsed) ? parsed : null;
        }
    }

    private string GetHeader(HttpRequest request, string key)
    {
        if (request.Headers.ContainsKey(key) && request.Headers.TryGetValue(key, out var headerValue))
        {
            return headerValue.ToString();
        }

        return null;
    }

    /// <summary>
    /// 客户端类型
    /// </summary>
    public ClientType ClientType { get; private set; }

    /// <summary>
    /// 应用类型
    /// </summary>
    public AppType AppType { get; private set; }

    /// <summary>
    /// 访问 Api 接口的版本
    /// </summary>
    public Version Version { get; private set; }

    /// <summary>
    /// 浏览器信息
    /// </summary>
    public string BrowserInfo { get; private set; }

    /// <summary>
    /// With IgnoreCase, the marker and the optional v before the version match in any letter case.
    /// </summary>
    private static readonly Regex regex = new(@"(?<clientType>[\w\.]+)/RenneVik\.(?<appType>[\w\.]+)/[v]?(?<version>(\d+(\.\d+)*))", RegexOptions.IgnoreCase);
}
