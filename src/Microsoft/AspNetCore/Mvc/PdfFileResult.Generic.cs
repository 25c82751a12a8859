using System;
using System.Threading.Tasks;

namespace Microsoft.AspNetCore.Mvc;

/// <summary>
/// 以 PDF 格式返回文件结果的泛型类。
/// </summary>
/// <typeparam name="T">返回的数据类型。</typeparam>
public class PdfFileResult<T> : PdfFileResult where T : class, new()
{
    /// <summary>
    /// 初始化 <see cref="PdfFileResult{T}"/> 类的新实例。
    /// </summary>
    /// <param name="data">要返回的数据。</param>
    /// <param name="templatePath">模板文件路径。</param>
    /// <param name="fileDownloadName">文件下载名称。</param>
    /// <exception cref="ArgumentNullException">当数据为空时抛出。</exception>
    public PdfFileResult(T data, string templatePath, string fileDownloadName = null) : base(null, fileDownloadName)
    {
        // Null data is rejected at construction, before any response work starts.
        this.Data = data ?? throw new ArgumentNullException(nameof(data), "Data cannot be null");
        // A template is required here; a blank path throws, and any other path is trimmed.
        this.TemplatePath = string.IsNullOrWhiteSpace(templatePath) ? throw new ArgumentNullException(nameof(templatePath), "Template path cannot be null or empty") : templatePath.Trim();
    }

    /// <summary>
    /// 获取要返回的数据。
    /// </summary>
    public T Data { get; }

    /// <summary>
    /// 获取模板文件路径。
    /// </summary>
    public string TemplatePath { get; }

    /// <inheritdoc/>
    public override async Task ExecuteResultAsync(ActionContext context)
    {
        if (context == null) { throw new ArgumentNullException(nameof(context)); }

        // The PDF is built only when the result executes, and RequestAborted lets a client
        // disconnect cancel the build.
        FileStream = await Data.ToPdfAsync(TemplatePath, context.HttpContext.RequestAborted).ConfigureAwait(false);
        await base.ExecuteResultAsync(context).ConfigureAwait(false);
    }
}
