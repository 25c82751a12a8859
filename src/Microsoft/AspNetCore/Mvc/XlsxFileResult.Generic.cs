/*
 * Turns a collection of records into an XLSX stream when the action result runs, with an optional
 * template path. The base XlsxFileResult then writes the stream. The base constructor gets a null
 * stream, so FileStream stays unset until ExecuteResultAsync assigns it just before delegating.
 */
using MiniExcelLibs;
using MiniExcelLibs.OpenXml;

namespace Microsoft.AspNetCore.Mvc;

/// <summary>
/// 以 Excel (XLSX) 格式返回文件结果的泛型类。
/// </summary>
/// <typeparam name="T">返回的数据类型。</typeparam>
public class XlsxFileResult<T> : XlsxFileResult where T : class, new()
{
    /// <summary>
    /// 初始化 <see cref="XlsxFileResult{T}"/> 类的新实例。
    /// </summary>
    /// <param name="data">要返回的数据集合。</param>
    /// <param name="fileDownloadName">文件下载名称。</param>
    /// <param name="templatePath">模板文件路径。</param>
    public XlsxFileResult(IEnumerable<T> data, string fileDownloadName = null, string templatePath = "") : base(null, fileDownloadName)
    {
        // Null data is rejected at construction, but an empty collection is accepted.
        this.Data = data ?? throw new ArgumentNullException(nameof(data), "Data collection cannot be null");
        // A null or whitespace template path is stored as string.Empty, so Data.ToExcelAsync never
        // receives null.
        this.TemplatePath = string.IsNullOrWhiteSpace(templatePath) ? string.Empty : templatePath.Trim();
    }

    /// <summary>
    /// 获取或设置要返回的数据集合。
    /// </summary>
    public IEnumerable<T> Data { get; protected set; }

    /// <summary>
    /// 获取或设置模板文件路径。
    /// </summary>
    public string TemplatePath { get; protected set; }

    /// <inheritdoc/>
    public override async Task ExecuteResultAsync(ActionContext context)
    {
        // AutoFilter is switched off in the configuration passed to the export.
        var config = new OpenXmlConfiguration()
        {
            AutoFilter = false,
        };
        // The request's abort token is passed, so the export can see the client disconnect.
        FileStream = await Data.ToExcelAsync(true, "Sheet1", TemplatePath, ExcelType.XLSX, config, context.HttpContext.RequestAborted).ConfigureAwait(false);
        // FileStream has to be assigned before this call because the base method sends whatever
        // stream is set.
        await base.ExecuteResultAsync(context).ConfigureAwait(false);
    }
}
