/*
 * Extension methods on string and Uri that test strings against regular expressions, cut text to a
 * display width, strip HTML, parse query strings, advance serial numbers, and move image URLs
 * between absolute and relative form. The base for image URLs is an explicit argument first, then
 * the "ImgHost" setting, then the scheme and host of the current request through App.HttpContext.
 * The byte readers chain these conversions. They make a path absolute, strip it back to relative,
 * look for a file under the web or content root, and otherwise download the absolute URL with
 * Furion's IHttpRemoteService. The Doublet and Chinese truncation variants all go through the
 * private LeftOfSpecial, RightOfSpecial, MiddleOfSpecial and LengthOfSpecial. They differ only in
 * the pattern that marks a character as two wide.
 */
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Furion;
using Microsoft.AspNetCore.Http;

namespace System;

/// <summary>
/// string扩展操作
/// </summary>
public static class StringExtentions
{
    /// <summary>
    /// 数字
    /// </summary>
    public const string REGEX_NUMBERIC = "^[0-9]+$";

    /// <summary>
    /// 带正负号的数字
    /// </summary>
    public const string REGEX_NUMBERICOFSIGN = "^[+-]?[0-9]+$";

    /// <summary>
    /// 小数
    /// </summary>
    public const string REGEX_DECIMAL = "^[0-9]+([.]?[0-9]+)?$";

    /// <summary>
    /// 带正负号的小数
    /// </summary>
    public const string REGEX_DECIMALOFSIGN = "^[+-]?[0-9]+([.]?[0-9]+)?$";

    /// <summary>
    /// 大写字母
    /// </summary>
    public const string REGEX_UPPERCASE = "^[A-Z]+$";

    /// <summary>
    /// 小写字母
    /// </summary>
    public const string REGEX_LOWERCASE = "^[a-z]+$";

    /// <summary>
    /// 中文字符
    /// </summary>
    public const string REGEX_HASCHINESE = "[一-龥]";

    /// <summary>
    /// Email
    /// </summary>
    public const string REGEX_EMAIL = "^[-\\w\\.]+@([-\\w]+\\.)+[a-z]{2,}$";

    /// <summary>
    /// URL
    /// </summary>
    public const string REGEX_URL = "^((ht|f)tps?):\\/\\/[\\w\\-]+(\\.[\\w\\-]+)+([\\w\\-.,@?^=%&:\\/~+#]*[\\w\\-@?^=%&\\/~+#])?$";

    /// <summary>
    /// 固定电话或手机号码
    /// </summary>
    public const string REGEX_PHONE = "^[0-9]+[-]?[0-9]+[-]?[0-9]$";

    /// <summary>
    /// Base64 字符
    /// </summary>
    public const string REGEX_BASE64STRING = "[A-Za-z0-9\\+\\/\\=]";

    /// <summary>
    /// SQL无效字符
    /// </summary>
    public const string REGEX_SAFESQLSTRING = "[-|;|,|\\/|\\(|\\)|\\[|\\]|\\}|\\{|%|@|\\*|!|\\']";

    /// <summary>
    /// 用户信息无效字符
    /// </summary>
    public const string REGEX_SAFEUSERINFOSTRING = "^\\s*$|^c:\\\\con\\\\con$|[%,\\*\"\\s\\t\\<\\>\\&]|游客|^Guest";

    /// <summary>
    /// IP地址
    /// </summary>
    public const string REGEX_IPADDRESS = "^((2[0-4]\\d|25[0-5]|[01]?\\d\\d?)\\.){3}(2[0-4]\\d|25[0-5]|[01]?\\d\\d?)$";

    /// <summary>
    /// 判断是否为Json字符串。辅助方法，无法排除全部非Json字符串
    /// </summary>
    /// <param name="str">The string.</param>
    /// <returns><c>true</c> if [is json]; otherwise, <c>false</c>.</returns>
    public static bool IsJson(this string str)
    {
        // Null or whitespace-only input is rejected before Trim, so Trim never runs on null.
        if (string.IsNullOrWhiteSpace(str))
        {
            return false;
        }

        // Only the first and last characters are checked after trimming, so " {abc} " returns true
        // although it is not parseable JSON.
        str = str.Trim();

        // 简单检查是否以 { 开头且以 } 结尾，或者以 [ 开头且以 ] 结尾
        return (str.StartsWith("{") && str.EndsWith("}"))
            || (str.StartsWith("[") && str.EndsWith("]"));
    }

    /// <summary>
    /// 检查 URL，如果是相对路径则转换为绝对路径
    /// </summary>
    /// <param name="url">原始路径</param>
    /// <param name="baseUri">基地址</param>
    /// <returns>绝对路径</returns>
    public static string ToImageAbsoluteUrl(this string url, Uri baseUri)
    {
        // The base is chosen in this order: the explicit argument, then the ImgHost setting, then
        // the current request host. A later source is used only while the earlier ones left
        // baseUri null.
        if (baseUri == null)
        {
            // 从配置读取图片服务器
            var hostConfig = App.GetConfig<string>("ImgHost", throwException: true);
            if (!string.IsNullOrWhiteSpace(hostConfig) && Uri.TryCreate(hostConfig.TrimEnd('/') + "/", UriKind.Absolute, out var baseUriFromCfg))
            {
                baseUri = baseUriFromCfg;
            }
        }

        // 如果没读取到请求地址
        if (baseUri == null && App.HttpContext != null)
        {
            // 从http请求上下文获取
            var requestUrl = App.HttpContext.Request.GetRequestUrlAddress();
            if (!string.IsNullOrWhiteSpace(requestUrl))
            {
                baseUri = new Uri(new Uri(requestUrl).GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped));
            }
        }

        // When no base could be found, or url is null or blank, url is returned exactly as given.
        if (baseUri != null && !string.IsNullOrWhiteSpace(url))
        {
            // 去除首尾空白及末尾的斜杠
            var uri = new Uri(url.Trim().TrimEnd('/', '\\', ' ', '　'), UriKind.RelativeOrAbsolute);
            // AbsoluteUri returns the escaped form, so spaces in the path come back as %20.
            return new Uri(baseUri, uri).AbsoluteUri;
        }
        return url;
    }

    /// <summary>
    /// 检查 URL，如果是相对路径则转换为绝对路径
    /// </summary>
    /// <param name="url">原始路径</param>
    /// <param name="baseUrl">基地址</param>
    /// <returns>绝对路径</returns>
    public static string ToImageAbsoluteUrl(this string url, string baseUrl)
    {
        // A blank or non-absolute baseUrl leaves null here, which makes the Uri overload fall back
        // to the configuration and then the request host.
        Uri uri = null!;
        if (!string.IsNullOrWhiteSpace(baseUrl) && Uri.TryCreate(baseUrl.TrimEnd('/') + "/", UriKind.Absolute, out var baseUri))
        {
            uri = baseUri;
        }
        return ToImageAbsoluteUrl(url, uri);
    }

    /// <summary>
    /// 检查 URL，如果是相对路径则转换为绝对路径
    /// </summary>
    /// <param name="url">原始路径</param>
    /// <returns>绝对路径</returns>
    public static string ToImageAbsoluteUrl(this string url)
    {
        // An empty base means "no explicit base", so the configured or request host is used.
        return url.ToImageAbsoluteUrl(string.Empty);
    }

    /// <summary>
    /// 将 URL 转换为相对路径（自动剥离图片服务器前缀及多余斜杠）
    /// </summary>
    /// <param name="url">原始路径或完整 URL</param>
    /// <param name="baseUri">基地址</param>
    /// <returns>相对路径</returns>
    public static string ToImageRelativeUrl(this string url, Uri baseUri)
    {
        // 1. 获取基准地址
        if (baseUri == null)
        {
            // The base is resolved the same way as in ToImageAbsoluteUrl: argument, then ImgHost
            // setting, then request host.
            var hostConfig = App.GetConfig<string>("ImgHost", throwException: true);
            if (!string.IsNullOrWhiteSpace(hostConfig) && Uri.TryCreate(hostConfig.TrimEnd('/') + "/", UriKind.Absolute, out var baseUriFromCfg))
            {
                baseUri = baseUriFromCfg;
            }
        }

        if (baseUri == null && App.HttpContext != null)
        {
            var requestUrl = App.HttpContext.Request.GetRequestUrlAddress();
            if (!string.IsNullOrWhiteSpace(requestUrl))
            {
                baseUri = new Uri(new Uri(requestUrl).GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped));
            }
        }

        // 2. 剥离逻辑
        if (baseUri != null && !string.IsNullOrWhiteSpace(url))
        {
            try
            {
                // The one-argument Uri constructor accepts only absolute strings. A relative input
                // such as "/a.png" throws UriFormatException, is caught below, and comes back
                // unchanged.
                var targetUri = new Uri(url);
                // Only URLs under the base are stripped. A URL on another host or outside the base
                // path falls through and is returned as given.
                if (baseUri.IsBaseOf(targetUri))
                {
                    var relativePath = baseUri.MakeRelativeUri(targetUri).ToString();

                    // 比较时忽略首尾的 '/'
                    var currentRelativePath = targetUri.AbsolutePath;
                    if (string.Equals(relativePath.Trim('/'), currentRelativePath.Trim('/'), StringComparison.OrdinalIgnoreCase))
                    {
                        return currentRelativePath;
                    }

                    return relativePath;
                }
            }
            catch (UriFormatException)
            {
            }
        }

        // Reached for a missing base, a blank url, a relative url or a URL outside the base; the
        // input is returned unchanged.
        return url;
    }

    /// <summary>
    /// 将 URL 转换为相对路径（自动剥离图片服务器前缀及多余斜杠）
    /// </summary>
    /// <param name="url">原始路径或完整 URL</param>
    /// <param name="baseUrl">基地址</param>
    /// <returns>相对路径</returns>
    public static string ToImageRelativeUrl(this string url, string baseUrl)
    {
        // As in the absolute overload, an unusable baseUrl becomes null so that the configured or
        // request host is used.
        Uri uri = null!;
        if (!string.IsNullOrWhiteSpace(baseUrl) && Uri.TryCreate(baseUrl.TrimEnd('/') + "/", UriKind.Absolute, out var baseUri))
        {
            uri = baseUri;
        }
        return url.ToImageRelativeUrl(uri);
    }

    /// <summary>
    /// 将 URL 转换为相对路径（自动剥离图片服务器前缀及多余斜杠）
    /// </summary>
    /// <param name="url">原始路径或完整 URL</param>
    /// <returns>相对路径</returns>
    public static string ToImageRelativeUrl(this string url)
    {
        // An empty base defers to the ImgHost setting and then the request host.
        return url.ToImageRelativeUrl(string.Empty);
    }

    /// <summary>
    /// 读取路径指向资源的全部字节（先查找本地文件，否则远程读取）
    /// </summary>
    /// <param name="path">相对路径 (例如: "/upload/1.gif") 或绝对路径</param>
    /// <param name="cancellationToken">用于取消操作的令牌</param>
    /// <returns>资源的字节数组</returns>
    public static async Task<byte[]> ReadAllBytesAsync(this string path, CancellationToken cancellationToken = default)
    {
        // 1. 参数校验：路径为空时返回空数组
        if (string.IsNullOrWhiteSpace(path))
        {
            // A blank path returns an empty array without touching the disk or the network.
            return [];
        }

        // 2. 转换为绝对路径
        var hostConfig = App.GetConfig<string>("ImgHost", throwException: true);
        // The ImgHost string is passed as the explicit base. If it is blank, the overload falls
        // back to the request host.
        var absolutePath = path.ToImageAbsoluteUrl(hostConfig);

        // 3. 统一清洗：先转成纯正的相对路径（如果是绝对路径将被剥离）
        var relativePath = absolutePath.ToImageRelativeUrl(hostConfig);

        if (App.HttpContext != null)
        {
            // A token supplied by the caller wins. Only the default token is replaced by the
            // request's abort token, so an abandoned request also cancels the read.
            if (cancellationToken == default)
            {
                cancellationToken = App.HttpContext.RequestAborted;
            }
        }

        // 尝试作为本地文件读取（没有 http:// 或 https://，通常就是纯本地路径模式）
        if (Uri.TryCreate(relativePath, UriKind.RelativeOrAbsolute, out var uri) && !uri.IsAbsoluteUri)
        {
            // WebRootPath is preferred, and ContentRootPath is used when there is no web
            // environment or web root. The leading "/" is trimmed because Path.Combine returns a
            // rooted second argument on its own and would drop the root directory.
            var localFilePath = Path.Combine(App.WebHostEnvironment?.WebRootPath ?? App.HostEnvironment.ContentRootPath, relativePath.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
            if (File.Exists(localFilePath))
            {
                // The file is read only if it exists; a missing file falls through to the remote
                // read below.
                return await File.ReadAllBytesAsync(localFilePath, cancellationToken).ConfigureAwait(false);
            }
        }

        // The download uses the absolute URL, not the stripped relative one, because only the
        // absolute form names a host.
        try
        {
            var httpRemoteService = App.GetRequiredService<Furion.HttpRemote.IHttpRemoteService>();
            return await httpRemoteService.GetAsByteArrayAsync(absolutePath, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Any failure is wrapped in an IOException that carries the original path and the
            // inner exception, cancellation included.
            throw new IOException($"无法读取远程资源 '{path}' 的内容。", ex);
        }
    }

    /// <summary>
    /// 读取 Uri 指向资源的全部字节
    /// </summary>
    /// <param name="uri">Uri对象，原始路径或完整 URL</param>
    /// <param name="cancellationToken">用于取消操作的令牌</param>
    /// <returns>资源的字节数组</returns>
    public static Task<byte[]> ReadAllBytesAsync(this Uri uri, CancellationToken cancellationToken = default)
    {
        // A null Uri yields a completed task with an empty array. Otherwise its string form is
        // handled by the string overload.
        return uri?.ToString().ReadAllBytesAsync(cancellationToken) ?? Task.FromResult(Array.Empty<byte>());
    }

    /// <summary>
    /// 读取路径指向资源的全部字节（先查找本地文件，否则远程读取）
    /// </summary>
    /// <param name="path">相对路径 (例如: "/upload/1.gif") 或绝对路径</param>
    /// <returns>资源的字节数组</returns>
    public static byte[] ReadAllBytes(this string path)
    {
        // 1. 参数校验：路径为空时返回空数组
        if (string.IsNullOrWhiteSpace(path))
        {
            // The blocking variant follows the same steps as ReadAllBytesAsync: blank check,
            // absolute then relative form, local file, then remote.
            return [];
        }

        // 2. 转换为绝对路径
        var hostConfig = App.GetConfig<string>("ImgHost", throwException: true);
        // The ImgHost string is the explicit base, as in the async overload.
        var absolutePath = path.ToImageAbsoluteUrl(hostConfig);

        // 3. 统一清洗：先转成纯正的相对路径（如果是绝对路径将被剥离）
        var relativePath = absolutePath.ToImageRelativeUrl(hostConfig);

        // 尝试作为本地文件读取（没有 http:// 或 https://，通常就是纯本地路径模式）
        if (Uri.TryCreate(relativePath, UriKind.RelativeOrAbsolute, out var uri) && !uri.IsAbsoluteUri)
        {
            // The leading "/" is trimmed so Path.Combine keeps the root directory, and "/" becomes
            // the platform separator.
            var localFilePath = Path.Combine(App.WebHostEnvironment?.WebRootPath ?? App.HostEnvironment.ContentRootPath, relativePath.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
            if (File.Exists(localFilePath))
            {
                return File.ReadAllBytes(localFilePath);
            }
        }

        try
        {
            // There is no token parameter, so cancellation comes only from the current request's
            // abort token, or none outside a request.
            var cancellationToken = App.HttpContext?.RequestAborted ?? default;
            var httpRemoteService = App.GetRequiredService<Furion.HttpRemote.IHttpRemoteService>();
            // The download is waited on synchronously. GetResult rethrows the original exception
            // rather than an AggregateException, and the catch below wraps it.
            return httpRemoteService.GetAsByteArrayAsync(absolutePath, cancellationToken: cancellationToken).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            // Failures are wrapped the same way as in the async overload, with the original path
            // in the message.
            throw new IOException($"无法读取远程资源 '{path}' 的内容。", ex);
        }
    }

    /// <summary>
    /// 读取 Uri 指向资源的全部字节
    /// </summary>
    /// <param name="uri">Uri对象，原始路径或完整 URL</param>
    /// <returns>资源的字节数组</returns>
    public static byte[] ReadAllBytes(this Uri uri)
    {
        // A null Uri yields an empty array instead of an exception.
        return uri?.ToString().ReadAllBytes() ?? Array.Empty<byte>();
    }

    /// <summary>
    /// 判断是否为数字字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>是否是数字字符串</returns>
    public static bool IsNumeric(this string helper)
    {
        // Only ASCII digits pass and the empty string fails. For example, "007" is true and "-7"
        // and "1.5" are false.
        return new Regex(REGEX_NUMBERIC).IsMatch(helper);
    }

    /// <summary>
    /// 判断是否为带正负号的数字字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>是否是数字字符串</returns>
    public static bool IsNumericOfSign(this string helper)
    {
        // A single optional leading sign is allowed, so "-12" and "+3" pass and a lone "+" fails.
        return new Regex(REGEX_NUMBERICOFSIGN).IsMatch(helper);
    }

    /// <summary>
    /// 判断是否为小数字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>是否是数字字符串</returns>
    public static bool IsDecimal(this string helper)
    {
        // Digits are required on both sides of the dot: "12.5" and "125" pass, ".5" and "12."
        // fail.
        return new Regex(REGEX_DECIMAL).IsMatch(helper);
    }

    /// <summary>
    /// 判断是否为带正负号的小数字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>是否是数字字符串</returns>
    public static bool IsDecimalOfSign(this string helper)
    {
        // This is the decimal pattern with an optional leading sign, so "-0.5" passes and "-.5"
        // fails.
        return new Regex(REGEX_DECIMALOFSIGN).IsMatch(helper);
    }

    /// <summary>
    /// 判断字符串是否由大写组成
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>字符串是否由大写组成</returns>
    public static bool IsUppercase(this string helper)
    {
        // Only ASCII A–Z count: "ABC" passes, while "ABC1" and accented capitals fail.
        return new Regex(REGEX_UPPERCASE, RegexOptions.Compiled).IsMatch(helper);
    }

    /// <summary>
    /// 判断字符串是否由小写组成
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>字符串是否由小写组成</returns>
    public static bool IsLowercase(this string helper)
    {
        // Only ASCII a–z count, so "abc" passes and "ab c" fails because of the space.
        return new Regex(REGEX_LOWERCASE, RegexOptions.Compiled).IsMatch(helper);
    }

    /// <summary>
    /// 判断字符串是否包含有中文
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>字符串是否包含有中文</returns>
    public static bool IsHasChinese(this string helper)
    {
        // The pattern is unanchored, so one character in its range anywhere is enough: "abc中"
        // returns true.
        return new Regex(REGEX_HASCHINESE).IsMatch(helper);
    }

    /// <summary>
    /// 判断字符串是否为Email
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>字符串是否为Email</returns>
    public static bool IsEmail(this string helper)
    {
        // IgnoreCase lets an upper-case domain ending pass. The part after the last dot needs at
        // least two letters, and the host needs at least one dot.
        return new Regex(REGEX_EMAIL, RegexOptions.IgnoreCase).IsMatch(helper);
    }

    /// <summary>
    /// 判断字符串是否为URL
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>字符串是否为URL</returns>
    public static bool IsURL(this string helper)
    {
        return new Regex(REGEX_URL, RegexOptions.IgnoreCase).IsMatch(helper);
    }

    /// <summary>
    /// 判断字符串是否为固定电话或者手机号码
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>字符串是否为固定电话或者手机号码</returns>
    public static bool IsPhone(this string helper)
    {
        // The pattern reads digits, an optional dash, digits, an optional dash, and then one final
        // digit. For "010-12345678" the groups are "010", "-", "1234567" and "8". At least three
        // digits are needed.
        return new Regex(REGEX_PHONE).IsMatch(helper);
    }

    /// <summary>
    /// 判断字符串是否为GUID
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>字符串是否为GUID</returns>
    public static bool IsGuid(this string helper)
    {
        // Only the hyphenated 8-4-4-4-12 hexadecimal form passes. The braced form and the 32-digit
        // form without hyphens fail.
        return new Regex("^[A-Fa-f0-9]{8}(-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}$").IsMatch(helper);
    }

    /// <summary>
    /// 判断字符串是否为Base64 String
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>字符串是否为Base64 String</returns>
    public static bool IsBase64String(this string helper)
    {
        // Every character must be in the Base64 alphabet, and "=" may appear anywhere. Length and
        // padding position are not checked, so "abc" returns true.
        return Regex.IsMatch(helper, $"^{REGEX_BASE64STRING}+$");
    }

    /// <summary>
    /// 判断字符串是否不包含有SQL无效字符
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>字符串是否不包含有SQL无效字符</returns>
    public static bool IsSafeSqlString(this string helper)
    {
        // Returns true when none of the characters in the class occur: dash, bar, semicolon,
        // comma, slash, parentheses, brackets, braces, %, @, *, ! or apostrophe. "O'Brien" returns
        // false.
        return !Regex.IsMatch(helper, REGEX_SAFESQLSTRING);
    }

    /// <summary>
    /// 判断字符串是否不包含有文件系统操作无效字符
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>字符串是否不包含有文件系统操作无效字符</returns>
    public static bool IsSafeUserInfoString(this string helper)
    {
        // Returns false for blank input, for "c:\con\con", for text with %, comma, *, a double
        // quote, whitespace, <, > or &, for text containing 游客, or for text that starts with
        // "Guest". The "Guest" check is case-sensitive.
        return !Regex.IsMatch(helper, REGEX_SAFEUSERINFOSTRING);
    }

    /// <summary>
    /// 判断输入的字符串是否符合ip format
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>是否为ip</returns>
    public static bool IsIPAddress(this string helper)
    {
        return Regex.IsMatch(helper, REGEX_IPADDRESS);
    }

    /// <summary>
    /// 判断输入的字符串是否符合ip-sec format
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>是否为ip</returns>
    public static bool IsIPSect(this string helper)
    {
        // Only the last two parts may be "*": "192.168.*.*" passes, "192.*.1.1" fails.
        return Regex.IsMatch(helper, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){2}((2[0-4]\d|25[0-5]|[01]?\d\d?|\*)\.)(2[0-4]\d|25[0-5]|[01]?\d\d?|\*)$");
    }

    /// <summary>
    /// 判断输入的字符串是否为物理路径。
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>是否为物理路径</returns>
    public static bool IsMapPath(this string helper)
    {
        // Windows is detected by its ":" volume separator. There, a UNC start "\\" or a drive with
        // a backslash such as "C:\" counts, and "C:/x" does not. On other systems, any path
        // starting with "/" counts.
        if (Path.VolumeSeparatorChar == ':')
        {
            return Regex.IsMatch(helper, @"^((\\\\)|(\w:\\))", RegexOptions.IgnoreCase);
        }
        else
        {
            return helper.StartsWith('/');
        }
    }

    /// <summary>
    /// 从左起截取指定长度的字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string Left(this string helper, int length)
    {
        // Null or whitespace-only input is returned untouched. Otherwise the text is trimmed
        // before cutting, so the length counts trimmed characters. A negative length makes the
        // range operator throw ArgumentOutOfRangeException.
        if (!string.IsNullOrWhiteSpace(helper))
        {
            helper = helper.Trim();
            if (helper.Length > length)
            {
                helper = helper[..length];
            }
        }
        return helper;
    }

    /// <summary>
    /// 从右起截取指定长度的字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string Right(this string helper, int length)
    {
        if (!string.IsNullOrWhiteSpace(helper))
        {
            helper = helper.Trim();
            if (helper.Length > length)
            {
                // Keeps the last length characters, so "abcdef" with length 2 gives "ef".
                helper = helper[^length..];
            }
        }
        return helper;
    }

    /// <summary>
    /// 截取两头的字符串，中间以省略号连接
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string Middle(this string helper, int length)
    {
        if (!string.IsNullOrWhiteSpace(helper))
        {
            helper = helper.Trim();
            if (helper.Length > length)
            {
                // Each end gets length/2 with integer division, and the ellipsis is added on top.
                // "abcdefgh" with length 5 gives "ab...gh", which is 7 characters.
                helper = Left(helper, length / 2) + "..." + Right(helper, length / 2);
            }
        }
        return helper;
    }

    /// <summary>
    /// 从左起截取多少字符串（已除去html标签中的空格）
    /// </summary>
    /// <param name="helper">原始字符串</param>
    /// <param name="length">要截取的长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string LeftByHtml(this string helper, int length)
    {
        // ClearHtml ends by HTML-encoding, so the cut counts encoded characters; "&" counts as the
        // five characters of "&amp;". Blank input gives an empty string rather than the input.
        return !string.IsNullOrWhiteSpace(helper) ? Left(helper.ClearHtml(), length) : string.Empty;
    }

    /// <summary>
    /// 从左起截取多少字符串。包含有省略号
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">要截取的长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string LeftByHtmls(this string helper, int length)
    {
        // HTML is not stripped here. When the trimmed text is longer than length, it is cut to
        // length and "...", which makes the result up to length + 3 characters.
        if (!string.IsNullOrWhiteSpace(helper))
        {
            helper = helper.Trim();
            if (helper.Length > length)
            {
                helper = Left(helper, length) + "...";
            }
        }
        return helper;
    }

    /// <summary>
    /// 截取两头的字符串（已除去html标签中的空格）。两头各截取相同的部分
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">要截取的每头的长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string MiddleByHtml(this string helper, int length)
    {
        // After ClearHtml, Middle gives each end length/2 characters, not length each.
        return !string.IsNullOrWhiteSpace(helper) ? Middle(helper.ClearHtml(), length) : string.Empty;
    }

    /// <summary>
    /// 从右起截取多少字符串（已除去html标签中的空格）
    /// </summary>
    /// <param name="helper">原始字符串</param>
    /// <param name="length">要截取的长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string RightByHtml(this string helper, int length)
    {
        // Blank input returns an empty string; otherwise the cut is taken from the end of the
        // cleared and encoded text.
        return !string.IsNullOrWhiteSpace(helper) ? Right(helper.ClearHtml(), length) : string.Empty;
    }

    /// <summary>
    /// 从左起截取多少字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">要截取的长度</param>
    /// <param name="hasEllipsis">是否有省略号</param>
    /// <returns>被截取后的字符串</returns>
    public static string LeftOfDoublet(this string helper, int length, bool hasEllipsis)
    {
        // Any character above U+00FF counts as two wide, and others count as one. For example,
        // "中a" has width 3.
        return helper.LeftOfSpecial(@"[^\x00-\xff]", length, hasEllipsis);
    }

    /// <summary>
    /// 从左起截取多少字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">要截取的长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string LeftOfDoublet(this string helper, int length)
    {
        // Same cut without an ellipsis.
        return helper.LeftOfDoublet(length, false);
    }

    /// <summary>
    /// 截取两头的字符串。两头各截取相同的部分
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">要截取的每头的长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string MiddleOfDoublet(this string helper, int length)
    {
        // length is the total width kept; each end keeps at most length/2.
        return helper.MiddleOfSpecial(@"[^\x00-\xff]", length);
    }

    /// <summary>
    /// 从右起截取多少字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">要截取的长度</param>
    /// <param name="hasEllipsis">是否有省略号</param>
    /// <returns>被截取后的字符串</returns>
    public static string RightOfDoublet(this string helper, int length, bool hasEllipsis)
    {
        // The width is counted from the end, with characters above U+00FF counting two.
        return helper.RightOfSpecial(@"[^\x00-\xff]", length, hasEllipsis);
    }

    /// <summary>
    /// 从右起截取多少字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">要截取的长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string RightOfDoublet(this string helper, int length)
    {
        // Same as the three-argument overload, but no ellipsis is added.
        return helper.RightOfDoublet(length, false);
    }

    /// <summary>
    /// 获取一个字符串长度
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>此字符串的长度</returns>
    public static int LengthOfDoublet(this string helper)
    {
        // Width counts characters above U+00FF as two, so "ab中" is 4.
        return helper.LengthOfSpecial(@"[^\x00-\xff]");
    }

    /// <summary>
    /// 从左起截取多少字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">要截取的长度</param>
    /// <param name="hasEllipsis">是否有省略号</param>
    /// <returns>被截取后的字符串</returns>
    public static string LeftOfChinese(this string helper, int length, bool hasEllipsis)
    {
        // Only characters in the REGEX_HASCHINESE range count as two wide. Other wide characters,
        // such as full-width punctuation, count as one here, unlike the Doublet variants.
        return helper.LeftOfSpecial(REGEX_HASCHINESE, length, hasEllipsis);
    }

    /// <summary>
    /// 从左起截取多少字符串
    /// </summary>
    /// <param name="helper">原始字符</param>
    /// <param name="length">要截取的长度</param>
    /// <returns>被截取后的字符</returns>
    public static string LeftOfChinese(this string helper, int length)
    {
        // No ellipsis is added in this overload.
        return helper.LeftOfChinese(length, false);
    }

    /// <summary>
    /// 截取两头的字符串。两头各截取相同的部分
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">要截取的每头的长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string MiddleOfChinese(this string helper, int length)
    {
        // The width counts only REGEX_HASCHINESE characters as two, and each end keeps at most
        // length/2.
        return helper.MiddleOfSpecial(REGEX_HASCHINESE, length);
    }

    /// <summary>
    /// 从右起截取多少字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">要截取的长度</param>
    /// <param name="hasEllipsis">是否有省略号</param>
    /// <returns>被截取后的字符串</returns>
    public static string RightOfChinese(this string helper, int length, bool hasEllipsis)
    {
        // The cut counts from the end, with only REGEX_HASCHINESE characters counting two.
        return helper.RightOfSpecial(REGEX_HASCHINESE, length, hasEllipsis);
    }

    /// <summary>
    /// 从右起截取多少字符串
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <param name="length">要截取的长度</param>
    /// <returns>被截取后的字符串</returns>
    public static string RightOfChinese(this string helper, int length)
    {
        // No ellipsis is added in this overload.
        return helper.RightOfChinese(length, false);
    }

    /// <summary>
    /// 获取一个字符串长度（有中文的算2个长度）
    /// </summary>
    /// <param name="helper">字符串</param>
    /// <returns>此字符串的长度</returns>
    public static int LengthOfChinese(this string helper)
    {
        // "ab中" gives 4, while a full-width comma counts as 1.
        return helper.LengthOfSpecial(REGEX_HASCHINESE);
    }

    /// <summary>
    /// 进行HtmlEncode编码
    /// </summary>
    /// <param name="helper">原始字符串</param>
    /// <returns>HtmlEncode编码后的字符串</returns>
    public static string HtmlEncode(this string helper)
    {
        return HttpUtility.HtmlEncode(helper);
    }

    /// <summary>
    /// 清除Html标签
    /// </summary>
    /// <param name="helper">原始字符串</param>
    /// <returns>已清除Html标签的字符串</returns>
    public static string ClearHtml(this string helper)
    {
        // Blank input skips all stripping but still goes through HtmlEncode at the end.
        if (!string.IsNullOrWhiteSpace(helper))
        {
            helper = helper.Trim();
            // Script blocks are removed with their contents first. The generic tag pass below
            // would otherwise leave the script body as text.
            helper = Regex.Replace(helper, "<script[^>]*?>.*?</script>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Removes anything between "<" and the next ">", with at least one character inside,
            // so "<>" survives.
            helper = Regex.Replace(helper, @"<(.[^>]*)>", "", RegexOptions.IgnoreCase);
            // A line break is removed together with the whitespace after it: "a\r\nb" and "a\n  b"
            // both become "ab". A lone "\n" followed by a non-space stays.
            helper = Regex.Replace(helper, @"([\r\n])[\s]+", "", RegexOptions.IgnoreCase);
            // Comment leftovers are cleared here: whole comments first, then stray "-->", then an
            // unclosed "<!--" up to the end of its line, since "." does not cross newlines here.
            helper = Regex.Replace(helper, "<!--.*?-->", "", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, "-->", "", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, "<!--.*", "", RegexOptions.IgnoreCase);
            // Named entities are decoded to characters. Because &amp; is decoded before &lt; and
            // &gt;, "&amp;lt;" becomes "&lt;" and then "<".
            helper = Regex.Replace(helper, @"&(middot);", "·", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(rdquo);", "”", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(ldquo);", "“", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(times);", "×", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(rsquo);", "’", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(hellip);", "…", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(deg);", "°", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(quot|#34);", "\"", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(amp|#38);", "&", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(lt|#60);", "<", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(gt|#62);", ">", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(nbsp|#160);", " ", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(iexcl|#161);", "¡", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(cent|#162);", "¢", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(pound|#163);", "£", RegexOptions.IgnoreCase);
            helper = Regex.Replace(helper, @"&(copy|#169);", "©", RegexOptions.IgnoreCase);
            // Numeric entities that were not decoded above are dropped, so "&#8482;" disappears.
            helper = Regex.Replace(helper, @"&#(\d+);", "", RegexOptions.IgnoreCase);
        }
        // The cleaned text is HTML-encoded again. Input "a&lt;b" is decoded to "a<b" and returned
        // as "a&lt;b", while "&nbsp;" comes back as a plain space.
        return helper.HtmlEncode();
    }

    /// <summary>
    /// 在 Uri 中检索 &key=value 指定的键值
    /// </summary>
    /// <param name="uri">Uri目标</param>
    /// <returns></returns>
    public static NameValueCollection QueryString(this Uri uri)
    {
        // Keys compare case-insensitively. A repeated key adds another value, and Get returns the
        // values joined with commas.
        var dictionary = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
        // Uri.Query throws InvalidOperationException for a relative Uri. For an absolute one, the
        // leading "?" is removed.
        var queryStr = string.IsNullOrWhiteSpace(uri.Query) ? string.Empty : uri.Query.TrimStart('?');
        if (!string.IsNullOrWhiteSpace(queryStr))
        {
            var pairs = queryStr.Split(['&'], StringSplitOptions.RemoveEmptyEntries);
            foreach (var pair in pairs)
            {
                // The split is at the first "=" only, so "t=a=b" gives t = "a=b". A pair without
                // "=" such as "flag" is skipped, while "k=" is kept with an empty value.
                var parts = pair.Split('=', 2);
                if (parts.Length >= 2)
                {
                    // UrlDecode turns "+" into a space and %xx sequences into characters, for both
                    // keys and values.
                    dictionary.Add(HttpUtility.UrlDecode(parts[0]), HttpUtility.UrlDecode(parts[1]));
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// 将编号智能推进到下一号
    /// </summary>
    /// <param name="no">编号</param>
    /// <returns>推进后的编号</returns>
    public static string ToNew(this string no)
    {
        if (string.IsNullOrWhiteSpace(no))
        {
            // Blank input returns an empty string rather than "1".
            return string.Empty;
        }
        no = no.Trim();
        int splitIndex = no.Length;
        // Scans backwards to find where the trailing run of digits starts. For "AB009" the scan
        // stops at "B" and splitIndex becomes 2.
        for (int i = no.Length - 1; i >= 0; i--)
        {
            if (!char.IsDigit(no[i]))
            {
                splitIndex = i + 1;
                break;
            }
            if (i == 0)
            {
                // When every character is a digit, the whole string is the number and the prefix
                // is empty.
                splitIndex = 0; // 全数字
            }
        }
        if (splitIndex == no.Length)
        {
            // No trailing digits, so "1" is appended: "AB" becomes "AB1" and "A9B" becomes "A9B1".
            return no + "1"; // 如果末尾不是数字，直接加 1
        }
        string prefix = no[..splitIndex];
        string suffix = no[splitIndex..];
        // BigInteger lets digit runs of any length grow without overflow.
        if (System.Numerics.BigInteger.TryParse(suffix, out var number))
        {
            number++; // 数字末尾 +1
            // A run with a leading zero keeps its width. "AB009" becomes "AB010" and "AB099"
            // becomes "AB100". A lone "0" takes the plain path and becomes "1".
            if (suffix.StartsWith('0') && suffix.Length > 1)
            {
                var newNumberStr = number.ToString();
                if (newNumberStr.Length < suffix.Length)
                {
                    newNumberStr = newNumberStr.PadLeft(suffix.Length, '0');
                }
                return prefix + newNumberStr;
            }
            // Without a leading zero the number simply grows, so "AB99" becomes "AB100".
            return prefix + number;
        }
        else
        {
            // When the digit run cannot be parsed, "1" is appended to the whole trimmed string.
            return no + "1";
        }
    }

    /// <summary>
    /// Walks from the left, adding 2 for a character that matches pattern and 1 otherwise, and
    /// stops at the first character that would push the width past length. Example: "中文ab" with the
    /// Doublet pattern and length 3 keeps 中 (width 2), stops at 文 (width 4), and returns "中", or
    /// "中..." with hasEllipsis. Blank input gives an empty string.
    /// </summary>
    private static string LeftOfSpecial(this string helper, string pattern, int length, bool hasEllipsis)
    {
        if (!string.IsNullOrWhiteSpace(helper))
        {
            helper = helper.Trim();

            #region 正则表达式方案
            var reg = new Regex(pattern, RegexOptions.Compiled); // 正则表达式方案
            var chars = helper.ToCharArray();
            var result = new StringBuilder();

            var current = 0; // 已截取的字符长度 = 1 + 双字节字符长度 * 2
            for (var i = 0; i < chars.Length; ++i)
            {
                // 是否为双字节字符
                if (reg.IsMatch(chars[i].ToString()))
                {
                    current += 2;
                }
                else
                {
                    ++current;
                }

                if (current <= length)
                {
                    result.Append(chars[i]);
                }
                else
                {
                    // The ellipsis is added only when something was cut off, and it is not counted
                    // in the width.
                    if (hasEllipsis)
                    {
                        result.Append("...");
                    }
                    break;
                }
            }
            #endregion

            return result.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Mirror of LeftOfSpecial that walks from the end and inserts at index 0 to keep the original
    /// order. "ab中文" with length 3 keeps 文 (width 2), stops at 中 (width 4), and returns "文", or
    /// "...文" with hasEllipsis.
    /// </summary>
    private static string RightOfSpecial(this string helper, string pattern, int length, bool hasEllipsis)
    {
        if (!string.IsNullOrWhiteSpace(helper))
        {
            helper = helper.Trim();
            #region 正则表达式方案
            var reg = new Regex(pattern, RegexOptions.Compiled);
            var chars = helper.ToCharArray();
            var result = new StringBuilder();

            var current = 0; // 已截取的字符长度 = 1 + 双字节字符长度 * 2
            for (var i = (chars.Length - 1); i > -1; --i)
            {
                // 是否为双字节字符
                if (reg.IsMatch(chars[i].ToString()))
                {
                    current += 2;
                }
                else
                {
                    ++current;
                }

                if (current <= length)
                {
                    result.Insert(0, chars[i]);
                }
                else
                {
                    if (hasEllipsis)
                    {
                        result.Insert(0, "...");
                    }
                    break;
                }
            }
            #endregion

            return result.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Two passes. The first sums the width of the whole trimmed text, and if that fits within
    /// length, the trimmed text is returned unchanged. Otherwise the left part keeps characters
    /// whose running width is at most length/2. The right part keeps characters whose width from
    /// themselves to the end is at most length/2. "abcdefgh" with length 4 gives "ab...gh".
    /// </summary>
    private static string MiddleOfSpecial(this string helper, string pattern, int length)
    {
        if (!string.IsNullOrWhiteSpace(helper))
        {
            helper = helper.Trim();
            #region 正则表达式方案
            var reg = new Regex(pattern, RegexOptions.Compiled);
            var chars = helper.ToCharArray();
            var left = new StringBuilder();
            var right = new StringBuilder();
            string result;

            var sum = 0; // 总长度 = 1 + 双字节字符长度 * 2
            var current = 0; // 已截取的字符长度 = 1 + 双字节字符长度 * 2
            for (var i = 0; i < chars.Length; ++i)
            {
                // 是否为双字节字符
                if (reg.IsMatch(chars[i].ToString()))
                {
                    sum += 2;
                }
                else
                {
                    ++sum;
                }
            }
            if (sum > length)
            {
                for (var i = 0; i < chars.Length; ++i)
                {
                    // The width before this character, so sum - before is the width from it to the end.
                    var before = current;
                    // 是否为双字节字符
                    if (reg.IsMatch(chars[i].ToString()))
                    {
                        current += 2;
                    }
                    else
                    {
                        ++current;
                    }

                    // A character that fits the left half is never checked for the right half, so
                    // no character is kept twice.
                    if (current <= length / 2)
                    {
                        left.Append(chars[i]);
                    }
                    else
                    {
                        // For "abcdefgh" with length 4 and sum 8, "g" has before = 6 and 8 − 6 = 2
                        // ≤ 2, so it is kept, and "c" (before = 2, 6 > 2) is not.
                        if (sum - before <= length / 2)
                        {
                            right.Append(chars[i]);
                        }
                    }
                }
                // The ellipsis is always inserted when the text was cut; there is no option to
                // leave it out.
                result = left.ToString() + "..." + right.ToString();
            }
            else
            {
                result = helper;
            }
            #endregion

            return result;
        }
        return string.Empty;
    }

    /// <summary>
    /// Each matching character is replaced by two characters and the new length is counted: "ab中"
    /// becomes "abaa", giving 4. Null and whitespace-only input both give 0.
    /// </summary>
    private static int LengthOfSpecial(this string helper, string pattern)
    {
        return string.IsNullOrWhiteSpace(helper) ? 0 : Regex.Replace(helper, pattern, "aa").Length;
    }
}
