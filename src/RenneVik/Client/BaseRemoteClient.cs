/*
 * Sends HTTP requests to a base address that is resolved once at construction and shared by every
 * call. The address comes from the "Host" configuration value or, failing that, the current
 * request's local endpoint, with an optional sub path appended. The generic SendAsAsync chooses
 * the wire response type and delegates to the Type-based overload. That overload builds the
 * request with path and query parameters, forwarded inbound headers, caller headers and a JSON or
 * multipart body, then hands it to IHttpRemoteService. ExecuteAsync runs a caller delegate against
 * the base Uri and reduces any failure to a default value or false.
 */
using Furion;
using Furion.DependencyInjection;
using Furion.HttpRemote;
using Mapster;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NStandard;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using RenneVik.Enums;

namespace RenneVik.Client;

using RenneVik.Response;

/// <summary>
/// 客户端远程调用
/// </summary>
public abstract class BaseRemoteClient : BaseSimpleClient, IClient, ITransient, IPrivateDependency
{
	/// <summary>
	/// 基础Uri
	/// </summary>
	private Uri _baseUri;

	/// <summary>
	/// 服务提供者
	/// </summary>
	private readonly IServiceProvider _provider;

	/// <summary>
	/// 日志记录器
	/// </summary>
	private readonly ILogger _logger;

	/// <summary>
	/// 远程服务
	/// </summary>
	private readonly IHttpRemoteService _httpRemoteService;

	/// <summary>
	/// 构造函数
	/// </summary>
	/// <param name="provider">服务提供者</param>
	public BaseRemoteClient(IServiceProvider provider, string localPath = "") : base(provider)
	{
		// GetRequiredService throws when IHttpRemoteService is not registered, so construction
		// fails early. The logger is optional, which is why every log call uses ?.
		_provider = provider;
		_httpRemoteService = provider.GetRequiredService<IHttpRemoteService>();

		_logger = provider.GetService<ILogger<BaseRemoteClient>>();
		// GetBaseUri throws when neither configuration nor a request context yields an address, so
		// an instance never exists without a base address.
		_baseUri = GetBaseUri(localPath);
	}

	/// <summary>
	/// 检查是否能调用
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="remoting"></param>
	/// <returns></returns>
	protected bool CanHttpRequest<T>(Func<Uri, Task<Response<T>>> remoting)
	{
		// Guards both ExecuteAsync overloads; when this returns false, the delegate is never
		// invoked.
		return _baseUri is not null && remoting is not null;
	}

	protected bool CanHttpRequest(Func<Uri, Task<Response>> remoting)
	{
		return _baseUri is not null && remoting is not null;
	}

	/// <summary>
	/// 校验并规范化事件ID：
	/// 1. 非空
	/// 2. 去除首尾空白及斜杠
	/// 3. 将中间的 / 或 \ 转换为 :
	/// </summary>
	protected string GetEventId(string eventId)
	{
		// Whitespace-only input is rejected as well as null and empty.
		if (string.IsNullOrWhiteSpace(eventId))
		{
			throw new ArgumentNullException(nameof(eventId), "事件ID不能为空");
		}
		// Trimming removes spaces and slashes only at the ends, and the regex collapses each inner
		// run of slashes into a single colon, e.g. " /orders\\created/ " becomes "orders\\created"
		// and then "orders:created", and "a//b" becomes "a:b".
		return Regex.Replace(eventId.Trim(' ', '/', '\\'), @"[/\\]+", ":");
	}

	/// <summary>
	/// 请求远程
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="remoting"></param>
	/// <returns></returns>
	protected async Task<T> ExecuteAsync<T>(Func<Uri, Task<Response<T>>> remoting)
	{
		// Stays default when the guard fails, the response is null or unsuccessful, or the
		// delegate throws. A caller of ExecuteAsync<int> therefore gets 0 on failure and cannot
		// tell it from a real 0.
		T result = default;
		if (CanHttpRequest(remoting))
		{
			try
			{
				var response = await remoting(_baseUri);
				if (response?.IsSuccessful == true)
				{
					result = response.Data;
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged and swallowed, so callers never see them.
				_logger?.LogError(ex, "远程调用异常: {Message}", ex.Message);
			}
		}
		return result;
	}
	protected async Task<bool> ExecuteAsync(Func<Uri, Task<Response>> remoting)
	{
		// Returns true only for a non-null response whose IsSuccessful is true; every other path
		// yields false.
		if (this.CanHttpRequest(remoting))
		{
			try
			{
				var response = await remoting(_baseUri);
				return response?.IsSuccessful == true;
			}
			catch (Exception ex)
			{
				_logger?.LogError(ex, "远程调用异常: {Message}", ex.Message);
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// 此方法用于发送 Post/Get(etc)/Multipart 请求。
	/// </summary>
	/// <typeparam name="TResponse">响应结果类型</typeparam>
	/// <param name="method">请求Method</param>
	/// <param name="relativeUri">请求相对地址（相对于 BaseAddress 地址）</param>
	/// <param name="path">Path占位符参数</param>
	/// <param name="query">URL 参数</param>
	/// <param name="body">请求 Body 内容</param>
	/// <param name="headers">Header参数</param>
	/// <param name="files">文件列表</param>
	/// <param name="contentType">请求 Content-Type</param>
	/// <param name="encoding">请求编码集</param>
	/// <param name="cancellationToken">取消任务 Token</param>
	/// <returns><see cref="Task"/></returns>
	protected async Task<TResponse> SendAsAsync<TResponse>(HttpMethod method,
														   string relativeUri,
														   object path = default,
														   object query = default,
														   object body = default,
														   object headers = default,
														   IEnumerable<IFormFile> files = default,
														   string contentType = "application/json",
														   Encoding encoding = default,
														   CancellationToken cancellationToken = default) where TResponse : Response
	{
		try
		{
			Type responseResultType = typeof(TResponse);
			// A non-generic TResponse, such as Response itself, has no Data type to rewrap, so it
			// is requested as-is.
			if (!responseResultType.IsGenericType)
			{
				return (TResponse)await this.SendAsAsync(method,
														 responseResultType,
														 relativeUri,
														 path,
														 query,
														 body,
														 headers,
														 files,
														 contentType,
														 encoding,
														 cancellationToken);
			}

			// Data type of Response<X>, e.g. int for Response<int>.
			var dataType = responseResultType.GenericTypeArguments[0];
			Type genericType = null;
			var responseType = typeof(Response<>);

			#region Response<SomeValue<StructType>> 单值类型
			// Simple values are requested wrapped. Response<int> is fetched as
			// Response<ValueResult<int>>, and its Data.Value is then copied into a fresh
			// Response<int>.
			if (dataType.IsSimpleType())
			{
				TResponse result = null;
				Type valueType = typeof(ValueResult<>);
				genericType = responseType.MakeGenericType(valueType.MakeGenericType(dataType));

				// dynamic is needed because the wire type is only known at runtime; member access
				// below binds against whatever object the service returned.
				dynamic data = await this.SendAsAsync(method, genericType, relativeUri, path, query, body, headers, files, contentType, encoding, cancellationToken);
				if (data != null)
				{
					// Metadata fields are copied one by one because the wire type and TResponse
					// differ. Data is set by reflection because TResponse's Data type is only
					// known at runtime.
					result = XType.CreateInstance(responseResultType) as TResponse;
					result.ErrorCode = data.ErrorCode;
					result.Extras = data.Extras;
					result.Message = data.Message;
					result.Time = data.Time;
					result.Type = data.Type;
					PropertyInfo info = responseResultType.GetProperty(nameof(Response<int>.Data));
					// When the wrapper's Data is null, Data on the result keeps its default value.
					if (data.Data != null)
						info.SetValue(result, data.Data.Value);
				}
				return result;
			}
			#endregion Response<SomeValue<StructType>> 单值类型

			#region Response<IEnumerable<T>> 集合类型
			// Collection data is requested wrapped as well. Response<List<Foo>> is fetched as
			// Response<IEnumerableResult<List<Foo>>>, and its Data.Items becomes Data.
			if (typeof(IEnumerable).IsAssignableFrom(dataType))
			{
				TResponse result = null;
				Type enumerableType = typeof(IEnumerableResult<>);
				genericType = responseType.MakeGenericType(enumerableType.MakeGenericType(dataType));

				dynamic data = await this.SendAsAsync(method, genericType, relativeUri, path, query, body, headers, files, contentType, encoding, cancellationToken);
				if (data != null)
				{
					result = XType.CreateInstance(responseResultType) as TResponse;
					result.ErrorCode = data.ErrorCode;
					result.Extras = data.Extras;
					result.Message = data.Message;
					result.Time = data.Time;
					result.Type = data.Type;
					PropertyInfo info = responseResultType.GetProperty(nameof(Response<int>.Data));
					if (data.Data != null)
						info.SetValue(result, data.Data.Items);
				}
				return result;
			}
			#endregion Response<IEnumerable<T>> 集合类型

			#region Response<T> 普通类型
			// Any other data type is requested directly as Response<X>, with no unwrapping.
			genericType = responseType.MakeGenericType(dataType);
			return (TResponse)await this.SendAsAsync(method, genericType, relativeUri, path, query, body, headers, files, contentType, encoding, cancellationToken);
			#endregion Response<T> 普通类型
		}
		catch (Exception ex)
		{
			_logger?.LogError(ex, "远程调用异常: {Message}", ex.Message);
			// Exceptions, including the base-address check raised synchronously in the Type-based
			// overload, become a Response with the fixed error code -1024 and
			// ResponseType.Exception. Mapster maps it onto TResponse so callers receive a value
			// instead of an exception.
			return new Response { ErrorCode = -1024, Message = ex.Message, Time = DateTime.Now, Type = ResponseType.Exception }.Adapt<TResponse>();
		}

	}

	/// <summary>
	/// 此方法用于发送 Post/Get(etc)/Multipart 请求。
	/// </summary>
	/// <param name="method">请求Method</param>
	/// <param name="relativeUri">请求相对地址（相对于 BaseAddress 地址）</param>
	/// <param name="path">Path占位符参数</param>
	/// <param name="query">URL 参数</param>
	/// <param name="body">请求 Body 内容</param>
	/// <param name="headers">Header参数</param>
	/// <param name="files">文件列表</param>
	/// <param name="contentType">请求 Content-Type</param>
	/// <param name="encoding">请求编码集</param>
	/// <param name="cancellationToken">取消任务 Token</param>
	/// <returns><see cref="Task"/></returns>
	protected async Task<Response> SendAsAsync(HttpMethod method,
											   string relativeUri,
											   object path = default,
											   object query = default,
											   object body = default,
											   object headers = default,
											   IEnumerable<IFormFile> files = default,
											   string contentType = "application/json",
											   Encoding encoding = default,
											   CancellationToken cancellationToken = default)
	{
		try
		{
			// Untyped variant: the body is read as a plain Response with no Data unwrapping.
			return (Response)await this.SendAsAsync(method, typeof(Response), relativeUri, path, query, body, headers, files, contentType, encoding, cancellationToken);
		}
		catch (Exception ex)
		{
			_logger?.LogError(ex, "远程调用异常: {Message}", ex.Message);
			return new Response { ErrorCode = -1024, Message = ex.Message, Time = DateTime.Now, Type = ResponseType.Exception };
		}
	}

	/// <summary>
	/// 此方法用于发送 Post/Get(etc)/Multipart 请求。
	/// </summary>
	/// <param name="method">请求Method</param>
	/// <param name="returnType">返回类型</param>
	/// <param name="relativeUri">请求相对地址（相对于 BaseAddress 地址）</param>
	/// <param name="path">Path占位符参数</param>
	/// <param name="query">URL 参数</param>
	/// <param name="body">请求 Body 内容</param>
	/// <param name="headers">Header参数</param>
	/// <param name="files">文件列表</param>
	/// <param name="contentType">请求 Content-Type</param>
	/// <param name="encoding">请求编码集</param>
	/// <param name="cancellationToken">取消任务 Token</param>
	/// <returns><see cref="Task"/></returns>
	protected Task<object> SendAsAsync(HttpMethod method,
									   Type returnType,
									   string relativeUri,
									   object path = default,
									   object query = default,
									   object body = default,
									   object headers = default,
									   IEnumerable<IFormFile> files = default,
									   string contentType = "application/json",
									   Encoding encoding = default,
									   CancellationToken cancellationToken = default)
	{
		// Only reachable if the base address is missing; the constructor normally prevents this.
		if (_baseUri is null)
			throw new InvalidOperationException("服务基地址未初始化，请检查配置");

		// 合并 URI（如果 relativeUri 本身是绝对地址，Uri 构造会用它的 scheme/host 覆盖基地址）
		var requestUri = new Uri(_baseUri, relativeUri?.Trim());
		// UTF-8 is used when the caller passes no encoding.
		encoding ??= Encoding.UTF8;
		if (files.HasVal())
		{
			// Any files force multipart, overriding whatever contentType was passed.
			contentType = "multipart/form-data";
		}

		var builder = HttpRequestBuilder.Create(method, requestUri).SetContentType(contentType).SetContentEncoding(encoding);
		builder.SetBaseAddress(_baseUri);
		if (path.HasVal()) builder.WithPathParameters(path);
		if (query.HasVal()) builder.WithQueryParameters(query);
		
		// 添加原始请求携带过来的Headers
		if (App.HttpContext?.Request?.Headers is not null)
		{
			// Headers of the inbound request are forwarded, except Host and Origin, which are
			// listed in ignoreHeaders.
			builder.WithHeaders(App.HttpContext.Request.Headers.Where(x => !ignoreHeaders.Contains(x.Key)));
		}
		// Caller-supplied headers are applied after the forwarded ones, with cover set.
		if (headers.HasVal()) builder.WithHeaders(headers,cover:true);
		if (files.HasVal())
		{
			var formFileType = typeof(IFormFile);
			builder.SetMultipartContent(multipart =>
			{
				foreach (var file in files)
				{
					// Each file is read fully into memory. file.Name is used as the form field
					// name and file.FileName as the uploaded file name.
					multipart.AddFileAsByteArray(new BinaryReader(file.OpenReadStream()).ReadBytes((int)file.Length), file.Name, file.FileName, file.ContentType, null);
				}
				if (body.HasVal())
				{
					// In multipart mode the body is flattened into form fields rather than
					// serialized as one content.
					foreach (var item in body.ToDictionary())
					{
						// Null values and file-typed properties are skipped; files travel only
						// through the files argument.
						if (item.Value is null or IFormFile) continue;
						var valueType = item.Value.GetType();
						if (valueType.IsGenericType)
						{
							// Generic values whose type arguments are IFormFile-compatible, such
							// as List<IFormFile>, are also skipped.
							if (valueType.GenericTypeArguments.Where(t => formFileType.IsAssignableFrom(t)).Any())
							{
								continue;
							}
						}
						multipart.AddFormItem(item.Value, item.Key, null);
					}
				}
			});
		}
		else
		{
			// Without files, the whole body is sent as one content using the chosen contentType
			// and encoding.
			builder.SetContent(body, contentType, encoding);
		}
		// 自动设置Host请求头
		builder.AutoSetHostHeader();
		builder.Profiler();
		// The task is returned without await, so exceptions thrown before this line surface
		// synchronously to the caller.
		return _httpRemoteService.SendAsAsync(returnType, builder, cancellationToken);
	}

	/// <summary>
	/// 获取基础地址
	/// </summary>
	/// <returns></returns>
	/// <exception cref="InvalidOperationException"></exception>
	private Uri GetBaseUri(string localPath)
	{
		//如果已经初始化好就直接返回
		if (_baseUri is not null)
		{
			// Only a non-null _baseUri returns early; otherwise the address is resolved again from
			// configuration or the request.
			return _baseUri;
		}
		Uri uri = null;

		// 优先使用配置文件中的 Host
		var host = App.GetConfig<string>("Host");
		if (!string.IsNullOrWhiteSpace(host))
		{
			// An invalid Host value makes the Uri constructor throw, which aborts construction.
			uri = new Uri(host.Trim());
		}
		// 当前无法获取到配置，使用当前请求所连接的本机地址（Host 请求头由客户端决定，不可信）
		else if (App.HttpContext is not null)
		{
			var request = App.HttpContext.Request;
			if (request is not null)
			{
				var connection = request.HttpContext.Connection;
				// Uses the scheme of the current request and the server-side local IP and port of
				// its connection.
				uri = new UriBuilder(request.Scheme, connection.LocalIpAddress?.ToString(), connection.LocalPort).Uri;
			}
		}

		if (uri is null)
			throw new InvalidOperationException("无法确定服务基地址：请检查Host配置或确保在HTTP请求上下文中");
		if (!string.IsNullOrWhiteSpace(localPath))
		{
			// Trims slashes, backslashes, ASCII spaces and full-width spaces from both ends of the
			// sub path.
			string path = localPath.Trim('/', '\\', ' ', '　');
			uri = new Uri(uri, path + "/");// 追加子路径
		}

		return uri;
	}

	/// <summary>
	/// 转发时忽略的请求头
	/// </summary>
	private static readonly string[] ignoreHeaders = new string[] { "Host", "Origin" };
}
