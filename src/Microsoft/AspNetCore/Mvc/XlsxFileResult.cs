/*
 * Carries an XLSX stream as an MVC file result with the spreadsheetml content type and a download
 * name. Running it passes the result to the IActionResultExecutor<XlsxFileResult> registered in
 * request services.
 */
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.AspNetCore.Mvc;

/// <summary>
/// 以 Excel (XLSX) 格式返回文件结果的类。
/// </summary>
public class XlsxFileResult : FileResult
{
    /// <summary>
    /// 获取或设置文件流。
    /// </summary>
    public Stream FileStream { get; protected set; }

    /// <summary>
    /// 初始化 <see cref="XlsxFileResult"/> 类的新实例。
    /// </summary>
    /// <param name="stream">文件流。</param>
    /// <param name="fileDownloadName">文件下载名称。</param>
    public XlsxFileResult(Stream stream = null, string fileDownloadName = null) : base("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
    {
        // A null stream leaves FileStream unset so that a subclass can fill it later.
        if (stream != null) { FileStream = stream; }
        // A blank name becomes a 32-hex-digit Guid name plus ".xlsx", for example "3f2a…e1.xlsx";
        // other names are trimmed.
        FileDownloadName = string.IsNullOrWhiteSpace(fileDownloadName) ? $"{Guid.NewGuid():N}.xlsx" : fileDownloadName.Trim();
    }

    /// <inheritdoc/>
    public override Task ExecuteResultAsync(ActionContext context)
    {
        // GetRequiredService throws when no executor for XlsxFileResult is registered.
        var executor = context.HttpContext.RequestServices.GetRequiredService<IActionResultExecutor<XlsxFileResult>>();
        return executor.ExecuteAsync(context, this);
    }
}
