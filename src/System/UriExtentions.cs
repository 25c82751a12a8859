/*
 * Appends query strings built from objects or dictionaries to URLs, and opens read streams for
 * files named by local paths or URLs. Every query overload ends in the string-dictionary one,
 * which drops nulls, sorts keys, turns values into text and calls QueryHelpers.AddQueryString.
 * File requests go from the string overload through the Uri overload. HTTP(S) addresses on the
 * site's own host map to files under the base directory, other HTTP(S) addresses are downloaded to
 * a temp file, and everything else is read as a local path. Local reads are confined to the
 * directory from GetBaseDirectory, which depends on the Furion App host state.
 */
using Furion;

using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.WebUtilities;

using Newtonsoft.Json;

using System.Reflection;
using System.Security;
using System.Text.Json;
using System.Text.Json.Serialization;

using RenneVik;

namespace System;

/// <summary>
/// Uri拓展
/// </summary>
public static class UriExtentions
{
    /// <summary>
    /// 向URI添加查询字符串
    /// </summary>
    /// <typeparam name="T">参数类型</typeparam>
    /// <param name="uri">要添加查询字符串的URI</param>
    /// <param name="parameter">要添加的参数对象</param>
    /// <returns>添加查询字符串后的新URI</returns>
    /// <exception cref="ArgumentNullException">当uri参数为null时抛出</exception>
    public static Uri AddQueryString<T>(this Uri uri, T parameter)
    {
        // A null parameter returns the same Uri instance, not a copy.
        if (uri == null)
            throw new ArgumentNullException(nameof(uri));
        if (parameter == null)
            return uri;

        // Goes to the generic string overload with the same T, so names come from T's declared
        // properties and their JSON attributes.
        return new Uri(AddQueryString(uri.AbsoluteUri, parameter));
    }

    /// <summary>
    /// 向URI添加查询字符串，支持匿名类型
    /// </summary>
    /// <param name="uri">要添加查询字符串的URI</param>
    /// <param name="parameter">要添加的参数对象（可以是匿名类型）</param>
    /// <returns>添加查询字符串后的新URI</returns>
    /// <exception cref="ArgumentNullException">当uri参数为null时抛出</exception>
    public static Uri AddQueryString(this Uri uri, object parameter)
    {
        if (uri == null)
            throw new ArgumentNullException(nameof(uri));
        if (parameter == null)
            return uri;

        // With object as the declared type, this resolves to the non-generic string overload,
        // which uses RouteValueDictionary.
        return new Uri(AddQueryString(uri.AbsoluteUri, parameter));
    }

    /// <summary>
    /// 向URI添加查询字符串（通过字典）
    /// </summary>
    /// <param name="uri">要添加查询字符串的URI</param>
    /// <param name="parameters">参数字典，键为参数名，值为参数值</param>
    /// <returns>添加查询字符串后的新URI</returns>
    /// <exception cref="ArgumentNullException">当uri参数为null时抛出</exception>
    /// <exception cref="InvalidOperationException">当uri不是绝对URI时抛出</exception>
    public static Uri AddQueryString(this Uri uri, IDictionary<string, object> parameters)
    {
        if (uri == null)
            throw new ArgumentNullException(nameof(uri));
        // An empty dictionary also returns the input Uri unchanged.
        if (parameters == null || parameters.Count == 0)
            return uri;

        return new Uri(AddQueryString(uri.AbsoluteUri, parameters));
    }

    /// <summary>
    /// 向URL字符串添加查询字符串（泛型方法）
    /// </summary>
    /// <typeparam name="T">参数类型</typeparam>
    /// <param name="url">原始URL字符串</param>
    /// <param name="parameter">要添加的参数对象。支持Newtonsoft.Json和System.Text.Json的序列化特性</param>
    /// <returns>添加查询字符串后的新URL字符串</returns>
    /// <exception cref="ArgumentNullException">url参数为null或空时抛出</exception>
    /// <exception cref="InvalidOperationException">参数处理过程中发生错误时抛出</exception>
    /// <remarks>
    /// 示例：
    /// <code>
    /// // 使用类型
    /// string result = "https://api.example.com/search".AddQueryString(new { q = "csharp", limit = 20, skip = 0 });
    /// // 结果: "https://api.example.com/search?q=csharp&amp;limit=20&amp;skip=0"
    /// 
    /// // 使用匿名对象
    /// string result = "https://api.example.com".AddQueryString(new { name = "test", value = 42 });
    /// </code>
    /// </remarks>
    public static string AddQueryString<T>(this string url, T parameter)
    {
        if (string.IsNullOrWhiteSpace(url))
            throw new ArgumentNullException(nameof(url));
        if (parameter == null)
            return url;
        // A dictionary gives its own keys and values, as the IDictionary overload does.
        if (parameter is IDictionary<string, object> dictionary)
            return AddQueryString(url, dictionary);

        try
        {
            // Keys compare ignoring case, so when two final names differ only in case, the last
            // property read wins.
            IDictionary<string, object> parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // Properties come from T as the compiler inferred it, not from the runtime type, so
            // extra properties of a derived instance are not included.
            var properties = typeof(T).GetProperties();

            foreach (var property in properties)
            {
                if (property.GetCustomAttribute<System.Text.Json.Serialization.JsonIgnoreAttribute>(true) != null ||
                    property.GetCustomAttribute<Newtonsoft.Json.JsonIgnoreAttribute>(true) != null)
                    continue;

                string propertyName = property.Name;

                var jsonPropertyAttribute = property.GetCustomAttribute<Newtonsoft.Json.JsonPropertyAttribute>(true);
                var textPropertyAttribute = property.GetCustomAttribute<JsonPropertyNameAttribute>(true);

                // A Newtonsoft JsonProperty name takes priority over a System.Text.Json
                // JsonPropertyName. With neither attribute, the C# property name is used.
                if (jsonPropertyAttribute != null)
                    propertyName = jsonPropertyAttribute.PropertyName ?? property.Name;
                else if (textPropertyAttribute != null)
                    propertyName = textPropertyAttribute.Name ?? property.Name;

                var value = property.GetValue(parameter);
                // Null values are left out, so they add no empty key=value pair.
                if (value != null)
                    parameters[propertyName] = value;
            }

            return AddQueryString(url, parameters);
        }
        catch (Exception ex)
        {
            // Reflection or conversion failures, including those from the dictionary overload,
            // surface as InvalidOperationException with the original as the inner exception.
            throw new InvalidOperationException($"Error processing query parameters: {ex.Message}", ex);
        }
    }

    /// <summary>
    /// 向URL字符串添加查询字符串（支持匿名类型和RouteValueDictionary类型）
    /// </summary>
    /// <param name="url">原始URL字符串</param>
    /// <param name="parameter">要添加的参数对象。支持：
    /// - RouteValueDictionary：路由值字典
    /// - 初始化了值的Dto/Vo/Po/Model等POCO类、匿名类型</param>
    /// <returns>添加查询字符串后的新URL字符串</returns>
    /// <exception cref="ArgumentNullException">url参数为null或空时抛出</exception>
    /// <remarks>
    /// 示例：
    /// <code>
    /// // 使用匿名类型
    /// string result = "https://api.example.com/search".AddQueryString(new { q = "csharp", limit = 20 });
    /// // 结果: "https://api.example.com/search?q=csharp&amp;limit=20"
    /// 
    /// // 使用类型
    /// string result = "https://api.example.com".AddQueryString(new { name = "test", id = 1 });
    /// // 结果: "https://api.example.com?name=test&amp;id=1"
    /// </code>
    /// </remarks>
    public static string AddQueryString(this string url, object parameter)
    {
        if (string.IsNullOrWhiteSpace(url))
            throw new ArgumentNullException(nameof(url));
        if (parameter == null)
            return url;

        var dictRouteValue = parameter as IDictionary<string, object>;
        if (dictRouteValue != null)
            return AddQueryString(url, dictRouteValue);

        // RouteValueDictionary reads the public properties of the runtime object, so anonymous
        // types work here. JSON naming attributes are not consulted on this path.
        IDictionary<string, object> routeValues = new RouteValueDictionary(parameter);
        return AddQueryString(url, routeValues);
    }

    /// <summary>
    /// 向URL字符串添加查询字符串（通过字典）
    /// </summary>
    /// <param name="url">原始URL字符串</param>
    /// <param name="parameters">参数字典。值类型支持：
    /// - 简单类型（string, int, DateTime, bool等）：直接使用ToString()转换
    /// - 复杂类型：使用System.Text.Json序列化为JSON字符串，序列化失败时使用ToString()转换</param>
    /// <returns>添加查询字符串后的新URL字符串</returns>
    /// <exception cref="ArgumentNullException">url参数为null或空时抛出</exception>
    /// <exception cref="InvalidOperationException">参数处理过程中发生错误时抛出</exception>
    public static string AddQueryString(this string url, IDictionary<string, object> parameters)
    {
        // Unlike the other overloads, this one returns a blank URL as is instead of throwing.
        if (string.IsNullOrWhiteSpace(url) || parameters == null || parameters.Count == 0)
            return url;

        try
        {
            // Example: {q = "cs", limit = 20} becomes limit=20 followed by q=cs, because keys are
            // sorted before the pairs are appended.
            var queryDict = parameters
                .Where(kvp => kvp.Value != null)
                .OrderBy(kvp => kvp.Key)
                .ToDictionary(
                    kvp => kvp.Key,
                    kvp =>
                    {
                        // Types that IsSimpleType accepts use ToString() under the current
                        // culture. Anything else becomes JSON text through the shared serializer
                        // options, with ToString() as the fallback if serialization throws.
                        if (kvp.Value.GetType().IsSimpleType())
                            return kvp.Value.ToString()!;
                        try
                        {
                            return System.Text.Json.JsonSerializer.Serialize(kvp.Value, JsonConstant.CacheSerializerOptions);
                        }
                        catch
                        {
                            return kvp.Value.ToString()!;
                        }
                    },
                    StringComparer.Ordinal
                );

            // QueryHelpers encodes each key and value and joins them with '?' or '&', depending on
            // whether the URL already has a query.
            return QueryHelpers.AddQueryString(url, queryDict);
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException($"Error adding query parameters to URL: {ex.Message}", ex);
        }
    }

    /// <summary>
    /// 获取文件流，自动判断是本地路径还是URL路径
    /// </summary>
    /// <remarks>
    /// 优化版本，适用于URL或路径不确定时使用。
    /// 主要区别：
    /// - 此方法需要自动判断文件类型
    /// - 如果文件存储在本站点，则尝试直接读取
    /// - 如果文件一定是本地路径或URL路径，则建议直接调用对应方法
    /// </remarks>
    /// <param name="path">文件路径或URL路径</param>
    /// <param name="cancellationToken">取消令牌</param>
    /// <returns>文件流信息，包含Stream对象、大小和文件名</returns>
    /// <exception cref="ArgumentException">当path参数为null或空字符串时抛出</exception>
    /// <exception cref="FileNotFoundException">当文件不存在时抛出</exception>
    /// <exception cref="SecurityException">当路径非法或访问被拒绝时抛出</exception>
    /// <exception cref="InvalidOperationException">当获取远程文件失败时抛出</exception>
    public static async Task<FileStreamInfo> GetFileInfoAsync(this string path, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(path))
            throw new ArgumentException("文件路径不能为空", nameof(path));

        // 检查是否为恶意构造的URI
        var normalized = path.Replace('\\', '/').Replace("../", "").Replace("./", "");

        // 排除非本地化方式访问
        if (normalized.Contains("../") || normalized.Contains("..\\"))
            throw new System.Security.SecurityException("非法的文件路径");

        // 尝试解析为URI来判断是否为URL
        if (Uri.TryCreate(path, UriKind.RelativeOrAbsolute, out var uri))
        {
            // 如果是绝对URI，验证URI的协议是否合法（仅允许http、https和file）
            if (uri.IsAbsoluteUri &&
                !uri.Scheme.Equals(Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase) &&
                !uri.Scheme.Equals(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase) &&
                !uri.Scheme.Equals(Uri.UriSchemeFile, StringComparison.OrdinalIgnoreCase)
                )
                throw new System.Security.SecurityException("不支持的协议类型");
            // Every string that Uri.TryCreate accepts, relative ones included, goes on through the
            // Uri overload, which decides between local and remote.
            return await uri.GetFileInfoAsync(cancellationToken).ConfigureAwait(false);
        }
        else
        {
            // 如果URI解析失败，尝试按本地路径处理
            // 验证路径是否包含非法字符
            if (path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
                throw new System.Security.SecurityException("路径包含非法字符");
            // 尝试按本地路径处理
            return await GetLocalFileInfoAsync(path, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// 获取文件流，自动判断是本地路径还是URL路径
    /// </summary>
    /// <remarks>
    /// 优化版本，适用于URL路径时使用。设计用于处理URL但可能需要读取本地文件的场景。
    /// 主要区别：
    /// - 对Uri使用不同的方法获取文件，如果有封装方案，可以直接使用其他方式获取文件
    /// </remarks>
    /// <param name="uri">文件路径对象，支持绝对URI和相对URI</param>
    /// <param name="cancellationToken">取消令牌</param>
    /// <returns>文件流信息，包含Stream对象、大小和文件名</returns>
    /// <exception cref="ArgumentNullException">当uri参数为null时抛出</exception>
    /// <exception cref="FileNotFoundException">当文件不存在时抛出</exception>
    /// <exception cref="SecurityException">当访问路径超出允许范围时抛出</exception>
    /// <exception cref="InvalidOperationException">当获取远程文件失败时抛出</exception>
    public static async Task<FileStreamInfo> GetFileInfoAsync(this Uri uri, CancellationToken cancellationToken = default)
    {
        if (uri == null)
            throw new ArgumentNullException(nameof(uri));

        // 处理绝对URI的情况
        if (uri.IsAbsoluteUri)
        {
            // 识别HTTP/HTTPS协议
            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                // 判断是否为本站文件，优先以本地物理文件形式获取流
                var baseUrl = GetCurrentBaseUrl();
                // The site's own files are read from disk instead of fetched over HTTP. A null
                // base URL, as when ImgHost is unset and no request is active, sends the address
                // down the remote path.
                if (baseUrl != null && IsSameHost(uri, baseUrl))
                {
                    return await GetLocalFileInfoAsync(MapUrlToLocalPath(uri), cancellationToken).ConfigureAwait(false);
                }
                // 否则作为远程文件处理
                return await uri.GetRemoteFileInfoAsync(cancellationToken).ConfigureAwait(false);
            }
        }

        // Absolute URIs that are not HTTP, such as file:, use LocalPath. Relative URIs use their
        // text as given, which is resolved later against the base directory.
        return await GetLocalFileInfoAsync(uri.IsAbsoluteUri ? uri.LocalPath : uri.OriginalString, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// 获取本地文件的文件流信息
    /// </summary>
    /// <param name="path">本地文件路径</param>
    /// <param name="cancellationToken">取消令牌</param>
    /// <returns>文件流信息，包含Stream对象、大小和文件名</returns>
    /// <exception cref="FileNotFoundException">当文件不存在时抛出</exception>
    /// <exception cref="SecurityException">当访问路径超出允许范围时抛出</exception>
    private static async Task<FileStreamInfo> GetLocalFileInfoAsync(string path, CancellationToken cancellationToken = default)
    {
        // 将相对路径转换为绝对路径
        string baseDir = GetBaseDirectory();
        // GetFullPath collapses . and .. segments, so the containment check in IsPathSafe sees the
        // final location. A rooted path is used as is but must still fall inside the base
        // directory.
        string fullPath = Path.GetFullPath(Path.IsPathRooted(path) ? path : Path.Combine(baseDir, path));
        // 验证路径是否在允许的访问范围内
        if (!IsPathSafe(fullPath))
            throw new SecurityException("访问被拒绝");
        // 检查文件是否存在，使用异步方式提高性能
        if (!await FileExistsAsync(fullPath, cancellationToken).ConfigureAwait(false))
            throw new FileNotFoundException("文件不存在");
        // 获取文件名
        var fileName = Path.GetFileName(fullPath);
        // 获取文件信息
        var fileInfo = new FileInfo(fullPath);
        var fileSize = fileInfo.Length;
        // 打开文件流，使用FileShare.Read允许其他进程同时读取
        var stream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: 4096, useAsync: true);
        // The open stream goes back to the caller, who must dispose it; nothing here closes it.
        return new FileStreamInfo
        {
            Stream = stream,
            Size = fileSize,
            FileName = fileName
        };
    }

    /// <summary>
    /// 获取远程URL文件的文件流信息（自动下载到本地临时文件再打开流）
    /// </summary>
    /// <param name="uri">远程文件的绝对URI</param>
    /// <param name="cancellationToken">取消令牌</param>
    /// <returns>文件流信息，包含Stream对象、大小和文件名</returns>
    /// <exception cref="InvalidOperationException">HTTP请求失败、被取消或超时时抛出</exception>
    private static async Task<FileStreamInfo> GetRemoteFileInfoAsync(this Uri uri, CancellationToken cancellationToken = default)
    {
        // 使用HTTP客户端下载远程文件
        var httpClientFactory = App.GetService<System.Net.Http.IHttpClientFactory>();
        using var httpClient = httpClientFactory.CreateClient();
        try
        {
            // ResponseHeadersRead returns once the headers arrive, so the body streams into the
            // temp file instead of being buffered in memory first.
            using var response = await httpClient.GetAsync(uri, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            // A non-success status throws HttpRequestException, which the outer catch turns into
            // InvalidOperationException.
            response.EnsureSuccessStatusCode();

            // 获取文件名
            string fileName = GetSafeFileName(uri);
            if (string.IsNullOrWhiteSpace(fileName))
                fileName = "downloaded_file";

            // 获取Content-Length（如果可用）
            long? contentLength = response.Content.Headers.ContentLength;

            // 将远程文件内容直接写入本地临时文件，然后以本地文件流方式返回
            string tempFile = Path.GetTempFileName();

            try
            {
                using (var fs = new FileStream(tempFile, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize: 4096, useAsync: true))
                {
                    // The using block closes the write stream before the file is reopened for
                    // reading, which is needed because it was opened with FileShare.None.
                    await response.Content.CopyToAsync(fs, cancellationToken).ConfigureAwait(false);
                }

                var stream = new FileStream(tempFile, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: 4096, useAsync: true);
                // Content-Length is used when the server sends it; otherwise the size of the
                // downloaded file is used.
                long size = contentLength ?? new FileInfo(tempFile).Length;

                // TempFilePath is returned so the caller can delete the temp file. This method
                // deletes it only when something fails.
                return new FileStreamInfo
                {
                    Stream = stream,
                    Size = size,
                    FileName = fileName,
                    TempFilePath = tempFile
                };
            }
            catch
            {
                // 如果出现异常，清理临时文件
                if (await FileExistsAsync(tempFile).ConfigureAwait(false))
                {
                    try
                    {
                        File.Delete(tempFile);
                    }
                    catch
                    {
                        // 忽略删除失败
                    }
                }
                // The original exception is rethrown. The catches below then convert HTTP failures
                // and cancellations, while other errors, such as IO failures, pass through
                // unchanged.
                throw;
            }
        }
        catch (HttpRequestException ex)
        {
            throw new InvalidOperationException("无法获取远程文件", ex);
        }
        catch (TaskCanceledException ex)
        {
            // A TaskCanceledException here can come from the caller's token or from an HttpClient
            // timeout, and both become the same InvalidOperationException.
            throw new InvalidOperationException("请求被取消或超时", ex);
        }
    }

    #region 私有工具方法
    /// <summary>
    /// If the token is already cancelled, the task is cancelled and awaiting it throws instead of
    /// returning false.
    /// </summary>
    private static Task<bool> FileExistsAsync(string path, CancellationToken cancellationToken = default)
    {
        // 使用Task.Run将同步调用包装为异步操作，提高高并发下的性能
        return Task.Run(() => File.Exists(path), cancellationToken);
    }
    /// <summary>
    /// 获取基础目录路径
    /// </summary>
    /// <returns>基础目录的完整路径</returns>
    private static string GetBaseDirectory()
    {
        // Prefers the web root, then the content root, then the generic host's content root, then
        // the working directory. IsPathSafe and MapUrlToLocalPath call this too, so a mapped path
        // is checked against the same root it was built from.
        if (App.WebHostEnvironment is not null)
            return App.WebHostEnvironment.WebRootPath ?? App.WebHostEnvironment.ContentRootPath;
        if (App.HostEnvironment is not null)
            return App.HostEnvironment.ContentRootPath;
        return Directory.GetCurrentDirectory();
    }

    /// <summary>
    /// 检查路径是否安全，防止路径遍历攻击
    /// </summary>
    /// <param name="absolutePath">要检查的绝对路径</param>
    /// <returns>如果路径安全返回true，否则返回false</returns>
    private static bool IsPathSafe(string absolutePath)
    {
        // 折衷方案：限制在应用程序根目录下
        var baseDir = Path.GetFullPath(GetBaseDirectory());
        var fullPath = Path.GetFullPath(absolutePath);
        // Appending the separator stops sibling folders from passing. With base root/www,
        // root/www2/a.png is rejected, while root/www/a.png and root/www itself pass. The
        // comparison ignores case on every platform.
        return fullPath.StartsWith(baseDir + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) || fullPath.Equals(baseDir, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 安全地从URI提取文件名
    /// </summary>
    /// <param name="uri">要提取文件名的URI</param>
    /// <returns>安全的文件名，如果无法提取则返回空字符串</returns>
    private static string GetSafeFileName(Uri uri)
    {
        // 从URI路径中提取文件名
        string fileName = Path.GetFileName(uri.AbsolutePath);

        // 如果文件名为空或无效，返回空字符串
        if (string.IsNullOrWhiteSpace(fileName))
            return string.Empty;

        // 清理文件名中的非法字符
        var name = fileName.Replace("../", "").Replace("..\\", "").Replace("./", "").Replace(".\\", "");
        // 移除路径中的危险字符
        foreach (char c in Path.GetInvalidFileNameChars())
            name = name.Replace(c.ToString(), "_");

        // 去除首尾的空白字符和点号
        name = name.Trim(' ', '.', '_', '-');

        // 如果文件名仍然为空，使用默认名称
        if (string.IsNullOrWhiteSpace(name))
            name = "downloaded_file";

        // Example: a path ending in /.profile gives "profile", because leading and trailing dots,
        // spaces, underscores and dashes are trimmed. A name reduced to nothing becomes
        // downloaded_file. AbsolutePath is still percent-encoded, so a space arrives as %20.
        return name;
    }
    private static string? GetCurrentBaseUrl()
    {
        // A configured ImgHost wins over the live request, so URLs on that host map to local files
        // even when the request came in on another host.
        string imgHost = App.GetConfig<string>("ImgHost", true);
        if (!string.IsNullOrWhiteSpace(imgHost))
            return imgHost;
        // 获取当前请求的上下文
        var context = App.HttpContext;
        if (context is not null)
        {
            var request = context.Request;
            return $"{request.Scheme}://{request.Host}";
        }
        // Null when there is no current request, for example on a background task.
        return null;
    }
    private static bool IsSameHost(Uri uri, string baseUrl)
    {
        if (uri == null || string.IsNullOrWhiteSpace(baseUrl))
            return false;

        if (!Uri.TryCreate(baseUrl, UriKind.Absolute, out var baseUri))
            return false;

        // Scheme, host and port must all match. The same host over http and https, or on ports 80
        // and 8080, counts as different.
        return string.Equals(uri.Scheme, baseUri.Scheme, StringComparison.OrdinalIgnoreCase) &&
               string.Equals(uri.Host, baseUri.Host, StringComparison.OrdinalIgnoreCase) &&
               uri.Port == baseUri.Port;
    }
    /// <summary>
    /// 映射URL到本地文件路径
    /// </summary>
    /// <param name="uri">URI</param>
    /// <returns>本地文件路径</returns>
    /// <remarks>
    /// 1. 会自行处理URL路径和本地路径的转换
    /// 2. 会自行处理URL路径中的特殊字符
    /// 3. 会自行处理URL路径中的相对路径
    /// </remarks>
    private static string MapUrlToLocalPath(Uri uri)
    {
        if (uri == null)
            throw new ArgumentNullException(nameof(uri));

        string absoluteWebRootPath = GetBaseDirectory();

        // The base directory must exist on disk; otherwise mapping fails before any path work.
        if (string.IsNullOrWhiteSpace(absoluteWebRootPath) || !Directory.Exists(absoluteWebRootPath))
            throw new InvalidOperationException("Web root directory does not exist.");

        // 取URI的绝对路径并去除开头的斜杠
        string relativePath = uri.AbsolutePath.TrimStart('/');

        // 验证路径安全性：防止路径遍历攻击
        if (relativePath.Contains("../") || relativePath.Contains("..\\"))
            relativePath = relativePath.Replace("../", "").Replace("..\\", "");

        // URL解码路径
        string localRelativePath = Uri.UnescapeDataString(relativePath).Trim('/');

        // 额外验证：确保路径中不包含危险字符
        if (localRelativePath.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries)
                           .Any(part => part == ".."))
            throw new SecurityException("Invalid path: attempts to access parent directory.");

        // Example: /img/a%20b.png is trimmed to img/a%20b.png, unescaped to img/a b.png and
        // combined with the base directory.
        try
        {
            // 组合绝对路径
            string fullPath = Path.GetFullPath(Path.Combine(absoluteWebRootPath, localRelativePath));
            // 确保最终路径仍在web根目录下
            string normalizedWebRoot = Path.GetFullPath(absoluteWebRootPath);
            if (!fullPath.StartsWith(normalizedWebRoot, StringComparison.OrdinalIgnoreCase))
                throw new SecurityException("Invalid path: attempts to access outside of web root directory.");
            return fullPath;
        }
        catch (Exception ex) when (ex is ArgumentException || ex is SecurityException)
        {
            throw;
        }
        catch (Exception ex)
        {
            // Failures other than ArgumentException and SecurityException, such as
            // PathTooLongException, are wrapped in InvalidOperationException.
            throw new InvalidOperationException("Failed to map URL to local path: " + ex.Message, ex);
        }
    }
    #endregion
}
