namespace Microsoft.AspNetCore.Mvc.Infrastructure;

/// <summary>
/// 执行 <see cref="PdfFileResult"/>：以结果的内容类型和下载名称写出文件流。
/// </summary>
public class PdfFileResultExecutor : IActionResultExecutor<PdfFileResult>
{
    /// <inheritdoc/>
    public Task ExecuteAsync(ActionContext context, PdfFileResult result)
    {
        // The framework's own stream executor writes the body and disposes the stream.
        return new FileStreamResult(result.FileStream, result.ContentType) { FileDownloadName = result.FileDownloadName }.ExecuteResultAsync(context);
    }
}
