/*
 * Carries a PDF stream as an MVC file result with content type application/pdf and a download
 * name. Running it checks that a stream is set, then passes the result to the
 * IActionResultExecutor<PdfFileResult> taken from request services, which writes the response. The
 * generic subclass builds FileStream before calling this method, so that order must be kept.
 */
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.AspNetCore.Mvc;

/// <summary>
/// 以 PDF 格式返回文件结果的类。
/// </summary>
public class PdfFileResult : FileResult
{
    /// <summary>
    /// 获取或设置文件流。
    /// </summary>
    public Stream FileStream { get; protected set; }

    /// <summary>
    /// 初始化 <see cref="PdfFileResult"/> 类的新实例。
    /// </summary>
    /// <param name="stream">文件流。</param>
    /// <param name="fileDownloadName">文件下载名称。</param>
    public PdfFileResult(Stream stream = null, string fileDownloadName = null) : base("application/pdf")
    {
        FileStream = stream;
        // A blank name becomes 32 hex digits from a new Guid ("N" format, no hyphens) plus ".pdf";
        // otherwise surrounding spaces are trimmed, so " report.pdf " becomes "report.pdf".
        FileDownloadName = string.IsNullOrWhiteSpace(fileDownloadName) ? $"{Guid.NewGuid():N}.pdf" : fileDownloadName.Trim();
    }

    /// <inheritdoc/>
    public override Task ExecuteResultAsync(ActionContext context)
    {
        if (context == null) { throw new ArgumentNullException(nameof(context)); }

        // The stream may be null after construction, so execution stops here until it has been
        // set.
        if (FileStream == null) { throw new InvalidOperationException("FileStream cannot be null. Ensure the stream is properly initialized."); }

        // GetRequiredService throws InvalidOperationException when no executor for PdfFileResult
        // is registered.
        var executor = context.HttpContext.RequestServices.GetRequiredService<IActionResultExecutor<PdfFileResult>>();
        return executor.ExecuteAsync(context, this);
    }
}
