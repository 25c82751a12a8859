/*
 * Tests whether strings, Guids, dates, collections, dictionaries and arbitrary objects hold a
 * usable value, and renders data into Excel, Word and PDF streams. Each IsEmpty is the negation of
 * the matching HasVal. Collections count as having a value only when at least one element passes
 * HasVal, so a list of nulls or blank strings is empty. Any other object is serialized to JSON and
 * counts as empty when the text is "{}", "[]" or "[{}]". ToExcelAsync pulls picture columns out of
 * the items before saving and then inserts the images into the saved workbook. ToPdfAsync fills a
 * Word template through ToWordAsync and converts the result with Aspose, and both template paths
 * are resolved by GetMapPath.
 */
using AutoFixture;
using AutoFixture.Kernel;
using Aspose.Words;
using Aspose.Words.Loading;
using Furion;
using Microsoft.AspNetCore.Routing;
using MiniExcelLibs;
using MiniExcelLibs.Attributes;
using MiniExcelLibs.Picture;
using MiniSoftware;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text.RegularExpressions;
using RenneVik;
using RenneVik.Utilities;

namespace System;

/// <summary>
/// Object 拓展辅助类
/// </summary>
public static class ObjectExtensions
{
    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <param name="helper">Object</param>
    /// <param name="ignoreSymbols">忽略符号应用 正则表达式 忽略标点符号</param>
    /// <returns>bool</returns>
    public static bool HasVal(this string helper, bool ignoreSymbols)
    {
        // The symbol strip runs only for non-blank input, so null still falls through to the blank
        // test below instead of reaching Regex.Replace.
        if (ignoreSymbols && !string.IsNullOrWhiteSpace(helper))
        {
            // Keeps letters and digits of any script and drops everything else, so " - , " becomes
            // "" and is reported as having no value, while "a-b" becomes "ab".
            helper = Regex.Replace(helper, @"[^\p{L}\p{N}]", "");
        }
        // Three rejections in order: null or whitespace, the trimmed text equal to Guid.Empty's
        // string form, and the trimmed text equal to "NULL" in any letter case; for example " null
        // " trims to "null" and returns false.
        return !string.IsNullOrWhiteSpace(helper) && helper.Trim() != Guid.Empty.ToString() && !string.Equals(helper.Trim(), "NULL", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal(this string helper) => helper.HasVal(false);

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <param name="helper">Object</param>
    /// <param name="ignoreSymbols">忽略符号应用 正则表达式 忽略标点符号</param>
    /// <returns>bool</returns>
    public static bool IsEmpty(this string helper, bool ignoreSymbols) => !helper.HasVal(ignoreSymbols);

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty(this string helper) => !helper.HasVal(false);

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal(this Guid helper) => !helper.Equals(Guid.Empty);

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal(this Guid? helper) => helper.HasValue && helper.Value.HasVal();

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty(this Guid helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty(this Guid? helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal(this DateTime helper) => helper.Date > INVALID_DATE_MAX && helper.Date < System.Data.SqlTypes.SqlDateTime.MaxValue.Value;

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal(this DateTime? helper) => helper.HasValue && helper.Value.HasVal();

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty(this DateTime helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty(this DateTime? helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal<TItem>(this IEnumerable<TItem> helper) => helper is not null && helper.Count(m => m.HasVal()) > 0;

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty<TItem>(this IEnumerable<TItem> helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal<TItem>(this IList<TItem> helper) => helper is not null && helper.Count(m => m.HasVal()) > 0;

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty<TItem>(this IList<TItem> helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal<TItem>(this Collection<TItem> helper) => helper is not null && helper.Count(m => m.HasVal()) > 0;

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty<TItem>(this Collection<TItem> helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal<TItem>(this ICollection<TItem> helper) => helper is not null && helper.Count(m => m.HasVal()) > 0;

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty<TItem>(this ICollection<TItem> helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal<TItem>(this List<TItem> helper) => helper is not null && helper.Count(m => m.HasVal()) > 0;

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty<TItem>(this List<TItem> helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal<TItem>(this TItem[] helper) => helper is not null && helper.Count(x => x.HasVal()) > 0;

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <typeparam name="TItem">TItem</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty<TItem>(this TItem[] helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <typeparam name="TKey">TKey</typeparam>
    /// <typeparam name="TValue">TValue</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal<TKey, TValue>(this IDictionary<TKey, TValue> helper) => helper is not null && helper.Count(v => v.HasVal()) > 0 && helper.Values.Count(v => v.HasVal()) > 0;

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <typeparam name="TKey">TKey</typeparam>
    /// <typeparam name="TValue">TValue</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty<TKey, TValue>(this IDictionary<TKey, TValue> helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <typeparam name="TValue">TValue</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal<TValue>(this IDictionary<string, TValue> helper) => helper is not null && helper.Count(v => v.HasVal()) > 0 && helper.Values.Count(v => v.HasVal()) > 0;

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <typeparam name="TValue">TValue</typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty<TValue>(this IDictionary<string, TValue> helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty(this IDictionary<string, string> helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal(this IDictionary<string, string> helper) => helper is not null && helper.Count(v => v.HasVal()) > 0 && helper.Values.Count(v => !string.IsNullOrWhiteSpace(v)) > 0;

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty(this IDictionary<string, object?> helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal(this IDictionary<string, object?> helper) => helper is not null && helper.Count(v => v.HasVal()) > 0 && helper.Values.Count(v => v.HasVal()) > 0;

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal(this RouteValueDictionary helper) => helper is not null && helper.Count(v => v.HasVal()) > 0 && helper.Values.Count(v => v.HasVal()) > 0;

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty(this RouteValueDictionary helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal<T>(this T? helper) => helper != null && !helper.Equals(default(T));

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty<T>(this T? helper) => !helper.HasVal();

    /// <summary>
    /// 判断是否包含值
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool HasVal(this object? helper) => helper != null && helper != DBNull.Value && JsonConvert.SerializeObject(helper, JsonConstant.CacheSerializerSettings) is string str && !(str.Equals("{}") || str.Equals("[]") || str.Equals("[{}]"));

    /// <summary>
    /// 判断是否为空
    /// </summary>
    /// <param name="helper">Object</param>
    /// <returns>bool</returns>
    public static bool IsEmpty(this object? helper) => !helper.HasVal();

    /// <summary>
    /// 对象深度复制
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="helper">Object</param>
    /// <returns>object</returns>
    public static T? Clone<T>(this T? helper)
    {
        // typeof(T) is the static type, so a value held through an object or interface variable
        // still takes the JSON round trip below.
        var type = typeof(T);
        // Value types, enums included, are copied by assignment, so returning the argument already
        // gives the caller an independent copy.
        if (type.IsValueType || type.IsEnum)
        {
            // Returned as is; no serialization happens for structs.
            return helper;
        }
        // The copy holds only what CacheSerializerSettings serializes, so members those settings
        // skip come back at their defaults in the clone.
        var json = JsonConvert.SerializeObject(helper, JsonConstant.CacheSerializerSettings);
        // Deserializing with the same settings keeps the round trip symmetric; a null input
        // serializes to "null" and comes back as null.
        return JsonConvert.DeserializeObject<T>(json, JsonConstant.CacheSerializerSettings);
    }

    /// <summary>
    /// 获取指定日期的所在季度范围
    /// </summary>
    /// <param name="helper">指定日期</param>
    /// <returns>季度范围(起始日期,结束日期)</returns>
    public static RenneVik.Range<DateTime> ToQuarter(this DateTime helper)
    {
        // A date that fails HasVal (date part on or before 1900-01-01, or at or past the
        // SqlDateTime maximum) is replaced by today, so DateTime.MinValue gives the current
        // quarter.
        var date = helper.HasVal() ? helper : DateTime.Today;
        // Reduces to ((month - 1) / 3) * 3 + 1 with integer division; for August, (8 - 1) / 3 = 2,
        // so firstMonth = 7 (July).
        var firstMonth = ((date.Month - 1) / 3 + 1 - 1) * 3 + 1;
        // The start is midnight on the first day of the quarter's first month.
        var firstDate = new DateTime(date.Year, firstMonth, 1);
        // Steps to the first of the quarter's third month, forward one month, back one day; for
        // firstMonth 7 that is Sep 1, Oct 1, then Sep 30. For firstMonth 10, Dec 1 moves into
        // January of the next year and back to Dec 31, so the month never goes past 12.
        var lastDate = new DateTime(date.Year, firstMonth + 2, 1).AddMonths(1).AddDays(-1);
        // Both ends sit at midnight, so the end value carries no time of day.
        return new RenneVik.Range<DateTime>(firstDate, lastDate, true, true);
    }

    /// <summary>
    /// 将类型转换为其默认值（根据AutoFixture生成的实例）
    /// </summary>
    /// <param name="type">类型</param>
    /// <returns>默认值</returns>
    public static object? ToExample(this Type type)
    {
        // The seed is a default-constructed instance for value types (0 for int) and null for
        // reference types.
        var seed = type.GetDefaultValue();
        // Resolves through the one shared context, so the generator settings from GetFixture
        // (recursion omitted, numeric-suffixed strings) apply to every example.
        return _specimenContext.Resolve(new SeededRequest(type, seed));
    }

    /// <summary>
    /// 将路由参数转换为字典
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static IDictionary<string, object?> ToDictionary(this object? obj)
    {
        // Null gives a fresh, empty dictionary with case-insensitive keys instead of throwing.
        if (obj == null)
        {
            return new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
        }
        // An object that already is a string-keyed dictionary is returned as the same instance, so
        // later edits to the result also change the caller's dictionary.
        if (obj is IDictionary<string, object?> routeDictionary)
        {
            return routeDictionary;
        }
        // Anything else is wrapped in a RouteValueDictionary, which reads the object's public
        // properties into name/value pairs.
        return new RouteValueDictionary(obj);
    }

    /// <summary>
    /// 异步将集合或模型转换为带图片的 Excel 文件流
    /// </summary>
    /// <typeparam name="T">集合元素类型</typeparam>
    /// <param name="items">数据集合</param>
    /// <param name="printHeader">是否输出表头</param>
    /// <param name="sheetName">工作表名称</param>
    /// <param name="templatePath">模板路径（绝对路径或站点根相对路径，例如 "/templates/excel/App.xlsx"）</param>
    /// <param name="excelType">Excel类型</param>
    /// <param name="configuration">Excel配置</param>
    /// <param name="cancellationToken">异步取消令牌</param>
    /// <returns>包含 Excel 数据的 Stream</returns>
    public static async Task<Stream> ToExcelAsync<T>(this IEnumerable<T> items, bool printHeader = true, string sheetName = "Sheet1", string templatePath = "", ExcelType excelType = ExcelType.XLSX, IConfiguration? configuration = null, CancellationToken cancellationToken = default)
    {
        // A deferred sequence is taken once, so the save writes the same objects that the picture
        // extraction cleared.
        items = items as ICollection<T> ?? items?.ToList();
        // 提取并移除 Picture 属性，获取图片列表
        var pictures = await items.GetPicturesAsync(printHeader, cancellationToken);
        // The MemoryStream is handed to the caller, who owns and disposes it.
        var stream = new MemoryStream();
        // GetMapPath gives an empty string for a blank path, which selects the plain save below; a
        // non-blank path that resolves to no file throws FileNotFoundException here.
        templatePath = GetMapPath(templatePath);
        // Only a resolved template file switches to template filling.
        if (!string.IsNullOrWhiteSpace(templatePath))
        {
            // The template is filled with the same items whose picture properties GetPicturesAsync
            // has already cleared.
            await MiniExcel.SaveAsByTemplateAsync(stream, templatePath, items, configuration, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            // The synchronous save: after SaveAsAsync, AddPicture writes a second drawing part that
            // spreadsheet programs do not show.
            MiniExcel.SaveAs(stream, items, printHeader, sheetName, excelType, configuration);
        }
        // 如果有图片，添加到 Excel 文件中
        if (pictures.HasVal())
        {
            // Pictures go in only after the workbook has been written, because AddPicture edits
            // the saved stream; cell addresses come from GetPicturesAsync's row and column count.
            MiniExcel.AddPicture(stream, pictures);
        }

        // 重置流位置到开始位置
        if (stream.CanSeek) { stream.Seek(0, SeekOrigin.Begin); }
        // The position is reset to 0 above so the caller can read the file from the start.
        return stream;
    }

    /// <summary>
    /// 将对象转换为Word.
    /// </summary>
    /// <typeparam name="T">对象类型</typeparam>
    /// <param name="model">模型</param>
    /// <param name="templatePath">Word模板路径</param>
    /// <param name="cancellationToken">异步取消令牌</param>
    /// <returns>Word文件对象</returns>
    public static async Task<Stream> ToWordAsync<T>(this T model, string templatePath, CancellationToken cancellationToken = default)
    {
        // Rejects null before any type check or template lookup.
        ArgumentNullException.ThrowIfNull(model);
        // typeof(T) is the static type at the call site; the object overload below checks the
        // runtime type instead.
        if (typeof(T).IsSimpleType())
        {
            // A simple value has no members to map into template placeholders, so it is refused.
            throw new ArgumentException("Source object cannot be a simple type (e.g., int, string, etc.) as it cannot provide the complex data structure required for template parameters.", nameof(model));
        }
        // Whitespace-only paths are refused too, so GetMapPath below never returns an empty string
        // on this path.
        if (string.IsNullOrWhiteSpace(templatePath))
        {
            // Raised as ArgumentNullException even when the path is empty or whitespace rather
            // than null.
            throw new ArgumentNullException(nameof(templatePath));
        }
        // The model is turned into the placeholder dictionary before the output stream exists, so
        // a conversion failure leaves nothing to dispose.
        var converted = await model.ToWordParametersAsync(cancellationToken).ConfigureAwait(false); // 转换为参数字典
        // The caller owns the returned stream.
        var stream = new MemoryStream();
        // Resolves to the given file or to one under the web or content root; an unknown template
        // throws FileNotFoundException.
        templatePath = GetMapPath(templatePath);
        // MiniWord writes the filled document into the memory stream.
        await MiniWord.SaveAsByTemplateAsync(stream, templatePath, converted, cancellationToken).ConfigureAwait(false);

        // 重置流位置到开始位置
        if (stream.CanSeek) { stream.Seek(0, SeekOrigin.Begin); }
        // Position is 0, which ToPdf relies on when it loads the document from the stream.
        return stream;
    }

    /// <summary>
    /// 将对象转换为Word.
    /// </summary>
    /// <param name="source">模型</param>
    /// <param name="templatePath">Word模板路径</param>
    /// <param name="cancellationToken">异步取消令牌</param>
    /// <returns>Word文件对象</returns>
    public static async Task<Stream> ToWordAsync(this object? source, string templatePath, CancellationToken cancellationToken = default)
    {
        // C# picks this overload when the receiver's static type is object, because the
        // non-generic method wins over the generic one with T inferred as object.
        ArgumentNullException.ThrowIfNull(source);
        // GetType() is the runtime type, so a boxed int passed as object is still refused.
        if (source.GetType().IsSimpleType())
        {
            // Same refusal as the generic overload, reported against the source parameter.
            throw new ArgumentException("Source object cannot be a simple type (e.g., int, string, etc.) as it cannot provide the complex data structure required for template parameters.", nameof(source));
        }
        // Blank template paths are refused before any conversion work.
        if (string.IsNullOrWhiteSpace(templatePath))
        {
            // Whitespace counts as missing, as in the generic overload.
            throw new ArgumentNullException(nameof(templatePath));
        }
        // Builds the placeholder dictionary from the runtime object.
        var converted = await source.ToWordParametersAsync(cancellationToken).ConfigureAwait(false); // 转换为参数字典
        // The returned stream belongs to the caller.
        var stream = new MemoryStream();
        // An unknown template throws FileNotFoundException.
        templatePath = GetMapPath(templatePath);
        // Template filling writes the Word file into memory.
        await MiniWord.SaveAsByTemplateAsync(stream, templatePath, converted, cancellationToken).ConfigureAwait(false);

        // 重置流位置到开始位置
        if (stream.CanSeek) { stream.Seek(0, SeekOrigin.Begin); }
        // Returned at position 0 for reading.
        return stream;
    }

    /// <summary>
    /// 将对象转换为pdf
    /// </summary>
    /// <typeparam name="T">对象类型</typeparam>
    /// <param name="model">模型</param>
    /// <param name="templatePath">Word模板路径</param>
    /// <param name="cancellationToken">异步取消令牌</param>
    /// <returns>pdf文件对象</returns>
    public static async Task<Stream> ToPdfAsync<T>(this T model, string templatePath, CancellationToken cancellationToken = default)
    {
        // Same checks as ToWordAsync, repeated so failures surface before the Word step.
        ArgumentNullException.ThrowIfNull(model);
        // The static type is checked here, matching the generic ToWordAsync this calls.
        if (typeof(T).IsSimpleType())
        {
            // Refused because a simple value cannot fill template parameters.
            throw new ArgumentException("Source object cannot be a simple type (e.g., int, string, etc.) as it cannot provide the complex data structure required for template parameters.", nameof(model));
        }
        // The Word stream is disposed when this method returns; ToPdf has already copied the
        // result into its own MemoryStream by then.
        using var ms = await model.ToWordAsync(templatePath, cancellationToken).ConfigureAwait(false);
        // ToPdf restores the Word stream's position in its finally block before the using disposes
        // it.
        return ms.ToPdf();
    }

    /// <summary>
    /// 将对象转换为pdf
    /// </summary>
    /// <param name="source">模型</param>
    /// <param name="templatePath">Word模板路径</param>
    /// <param name="cancellationToken">异步取消令牌</param>
    /// <returns>pdf文件对象</returns>
    public static async Task<Stream> ToPdfAsync(this object? source, string templatePath, CancellationToken cancellationToken = default)
    {
        // Runtime-type variant; the object overload of ToWordAsync handles the template step.
        ArgumentNullException.ThrowIfNull(source);
        // GetType() makes the check on the actual object, not on object.
        if (source.GetType().IsSimpleType())
        {
            // Same rejection message as the other template entry points.
            throw new ArgumentException("Source object cannot be a simple type (e.g., int, string, etc.) as it cannot provide the complex data structure required for template parameters.", nameof(source));
        }
        // Because source is typed object, the non-generic ToWordAsync is chosen.
        using var ms = await source.ToWordAsync(templatePath, cancellationToken).ConfigureAwait(false);
        // The returned PDF stream is independent of the disposed Word stream.
        return ms.ToPdf();
    }

    /// <summary>
    /// 将文件流转换为pdf.
    /// </summary>
    /// <param name="stream">流</param>
    /// <param name="format">Word格式</param>
    /// <returns>pdf文件对象</returns>
    public static Stream ToPdf(this Stream stream, LoadFormat format = LoadFormat.Docx)
    {
        // Null streams throw before any font or document setup.
        ArgumentNullException.ThrowIfNull(stream);
        // Unreadable streams are refused since Aspose must read the whole document.
        if (!stream.CanRead)
        {
            throw new ArgumentException("Stream must be readable", nameof(stream));
        }
        // -1 marks a stream whose position cannot be restored; the document is read from the
        // current position, so a caller must seek to the start first.
        var originalPosition = stream.CanSeek ? stream.Position : -1;

        // The finally block puts the input back where it was, whether the conversion succeeds or
        // throws.
        try
        {
            // 尝试设置字体文件夹（不同平台对应不同目录）
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // On Linux the process-wide default font settings point at the system font folder,
                // with the true flag scanning its subfolders; each call sets it again.
                Aspose.Words.Fonts.FontSettings.DefaultInstance.SetFontsFolder("/usr/share/fonts", true);
            }
            // The format tells Aspose how to parse the input; the Docx default matches what
            // MiniWord produces.
            var loadOptions = new LoadOptions { LoadFormat = format };
            // Loading reads the input stream, moving its position, which the finally block undoes.
            var doc = new Document(stream, loadOptions);
            // A new stream for the PDF, owned by the caller.
            var outputStream = new MemoryStream();
            // Settings that JPEG-compress images at quality 90, skip embedding full fonts, and
            // target PDF 1.7 with a tagged document structure.
            var pdfSaveOptions = new Aspose.Words.Saving.PdfSaveOptions
            {
                // 关键配置：图片压缩和优化
                ImageCompression = Aspose.Words.Saving.PdfImageCompression.Jpeg, // 图片压缩
                JpegQuality = 90, // 压缩质量
                InterpolateImages = true, // 启用图片插值，提高高分辨率图片的质量
                EmbedFullFonts = false,   // 不嵌入完整字体以节省空间
                OptimizeOutput = true,    // 优化整体输出
                MemoryOptimization = true, // 优化内存使用
                ExportDocumentStructure = true,
                Compliance = Aspose.Words.Saving.PdfCompliance.Pdf17,
            };
            // Writing the PDF leaves the output positioned at its end.
            doc.Save(outputStream, pdfSaveOptions);
            if (outputStream.CanSeek)
            {
                // Rewound so the caller reads the PDF from its first byte.
                outputStream.Seek(0, SeekOrigin.Begin);
            }
            // The finally block still runs before the caller receives this stream.
            return outputStream;
        }
        finally
        {
            // Both tests are needed: a non-seekable stream has no recorded position and throws if
            // Position is set.
            if (stream.CanSeek && originalPosition >= 0)
            {
                // Restores the caller's position after Aspose has read the document.
                stream.Position = originalPosition;
            }
        }
    }


    /// <summary>
    /// 将文件转换为pdf
    /// </summary>
    /// <param name="filename">文件名<see cref="string"/></param>
    /// <param name="format">Word格式<see cref="LoadFormat"/></param>
    /// <returns><see cref="Stream"/></returns>
    /// <exception cref="ArgumentNullException">filename</exception>
    public static Stream ToPdf(this string filename, LoadFormat format = LoadFormat.Docx)
    {
        // Blank file names are refused with ArgumentNullException.
        if (string.IsNullOrWhiteSpace(filename))
        {
            throw new ArgumentNullException(nameof(filename));
        }
        // The path is used as given, without GetMapPath, so a relative name resolves against the
        // process's current directory.
        if (!File.Exists(filename))
        {
            // A clear FileNotFoundException before Aspose tries to open the file.
            throw new FileNotFoundException("The specified file does not exist", filename);
        }
        // 尝试设置字体文件夹（不同平台对应不同目录）
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            // Same Linux font folder setup as the stream overload, applied to the shared default
            // font settings.
            Aspose.Words.Fonts.FontSettings.DefaultInstance.SetFontsFolder("/usr/share/fonts", true);
        }
        // The format decides how Aspose parses the file, with Docx as the default.
        var loadOptions = new LoadOptions { LoadFormat = format };
        // Aspose opens and reads the file itself; no stream is left open here.
        var doc = new Document(filename, loadOptions);
        // Caller-owned PDF output.
        var outputStream = new MemoryStream();
        // Same PDF save options as the stream overload, so both paths produce matching output.
        var pdfSaveOptions = new Aspose.Words.Saving.PdfSaveOptions
        {
            // 关键配置：图片压缩和优化
            ImageCompression = Aspose.Words.Saving.PdfImageCompression.Jpeg, // 图片压缩
            JpegQuality = 90, // 压缩质量
            InterpolateImages = true, // 启用图片插值，提高高分辨率图片的质量
            EmbedFullFonts = false,   // 不嵌入完整字体以节省空间
            OptimizeOutput = true,    // 优化整体输出
            MemoryOptimization = true, // 优化内存使用
            ExportDocumentStructure = true,
            Compliance = Aspose.Words.Saving.PdfCompliance.Pdf17, // PDF 1.7 标的规定
        };
        // Renders the whole document into memory.
        doc.Save(outputStream, pdfSaveOptions);
        if (outputStream.CanSeek)
        {
            // Rewound so the caller reads from the start.
            outputStream.Seek(0, SeekOrigin.Begin);
        }
        // The caller disposes the returned stream.
        return outputStream;
    }

    /// <summary>
    /// 将实体对象转换为Word模板参数字典（异步）
    /// </summary>
    /// <typeparam name="T">参数类型</typeparam>
    /// <param name="model">对象</param>
    /// <returns>参数字典</returns>
    public static Task<Dictionary<string, object?>> ToWordParametersAsync<T>(this T model, CancellationToken cancellationToken = default)
        => RenneVik.Utilities.MiniWordConverter.ConvertAsync(model, cancellationToken);

    /// <summary>
    /// 将源对象转换为Word模板参数字典（异步）
    /// </summary>
    /// <param name="source">源对象</param>
    /// <returns>参数字典</returns>
    public static Task<Dictionary<string, object?>> ToWordParametersAsync(this object? source, CancellationToken cancellationToken = default)
        => RenneVik.Utilities.MiniWordConverter.ConvertAsync(source, cancellationToken);

    /// <summary>
    /// 获取指定模板文件的绝对路径
    /// </summary>
    /// <param name="path">模板文件相对路径</param>
    /// <returns>模板绝对路径</returns>
    private static string GetMapPath(string path)
    {
        // Empty means "no template" to ToExcelAsync, which then does a plain save.
        if (string.IsNullOrWhiteSpace(path))
        {
            return string.Empty;
        }
        // A path that already names an existing file, absolute or relative to the current
        // directory, is used trimmed.
        if (File.Exists(path.Trim()))
        {
            // Trimmed so stray spaces from configuration do not break the later file open.
            return path.Trim();
        }
        // Leading slashes are stripped because Path.Combine drops the root when the second part is
        // rooted; "/templates/excel/App.xlsx" becomes "<web root>/templates/excel/App.xlsx", or
        // the same under the content root when no web host environment exists.
        var templateFile = Path.Combine(App.WebHostEnvironment != null ? App.WebHostEnvironment.WebRootPath : App.HostEnvironment.ContentRootPath, path.Trim().TrimStart('/', '\\'));
        // Only a file that exists under the root is accepted.
        if (File.Exists(templateFile))
        {
            // Returns the combined absolute path.
            return templateFile;
        }
        // The exception carries the path as the caller gave it, not the combined one.
        throw new FileNotFoundException("模板文件不存在", path);
    }

    /// <summary>
    /// 获取类型的默认值（如果是值类型则返回默认实例，否则返回null）
    /// </summary>
    /// <param name="type">类型</param>
    /// <returns>默认值</returns>
    private static object? GetDefaultValue(this Type? type)
    {
        // Activator.CreateInstance on a value type returns its zero value (0, false, a zeroed
        // struct); reference types and a null type give null.
        return type is not null && type.IsValueType ? Activator.CreateInstance(type) : null;
    }

    /// <summary>
    /// 获取AutoFixture默认实例
    /// </summary>
    /// <returns>默认实例</returns>
    private static Fixture GetFixture()
    {
        // 配置夹具实例并忽略递归错误的属性
        var fixture = new Fixture();

        // 移除ThrowingRecursionBehavior
        var throwingRecursionBehaviors = fixture.Behaviors.OfType<ThrowingRecursionBehavior>().ToList();
        // Without removing it, AutoFixture throws when a type refers back to itself, which
        // ToExample would surface to the caller.
        throwingRecursionBehaviors.ForEach(b => fixture.Behaviors.Remove(b));// 忽略递归深度错误，使用OmitOnRecursionBehavior
        // Recursive properties are left unset instead, so self-referencing types still resolve.
        fixture.Behaviors.Add(new OmitOnRecursionBehavior());
        // Generated strings get a numeric suffix instead of the default random text.
        fixture.Customize(new NumericSuffixStringCustomization()); // 生成字符串加数字。
        // The configured fixture backs the single shared specimen context below.
        return fixture;
    }

    /// <summary>
    /// Built once per process when the class initializes and shared by every ToExample call.
    /// </summary>
    private static readonly ISpecimenContext _specimenContext = new SpecimenContext(GetFixture()); // 初始化AutoFixture数据生成器

    /// <summary>
    /// 获取图片列表（异步）
    /// </summary>
    /// <typeparam name="T">集合元素类型</typeparam>
    /// <param name="items">数据集合</param>
    /// <param name="printHeader">是否输出表头</param>
    /// <param name="cancellationToken">异步取消令牌</param>
    /// <returns>提取的图片列表</returns>
    private static async Task<MiniExcelPicture[]?> GetPicturesAsync<T>(this IEnumerable<T>? items, bool printHeader = true, CancellationToken cancellationToken = default)
    {
        // Null or empty input means no pictures, and the caller skips AddPicture.
        if (items == null || !items.Any())
        {
            return null;
        }
        // 使用第一条数据，先保存到一个临时内存流以读取表头，避免修改原始集合
        using Stream tempStream = new MemoryStream();
        // Saves only the first item, always with a header, to a scratch workbook so header names
        // are laid out as MiniExcel writes them.
        await MiniExcel.SaveAsAsync(tempStream, new T[] { items.First() }, true, "Sheet1", ExcelType.XLSX, null, cancellationToken);
        // Rewound so the header row can be read back.
        if (tempStream.CanSeek) { tempStream.Seek(0, SeekOrigin.Begin); }

        // Reads the header row's cell texts as column names.
        var columns = tempStream.GetColumns(useHeaderRow: true);
        // Copied into a list so IndexOf can map a header name to its zero-based column.
        List<string> cols = new List<string>(columns.Count); // 表头行列名
        cols.AddRange(columns);

        // 先检查是否有Picture属性
        var itemType = typeof(T);
        // Picks properties that carry either picture attribute, inherited attributes included.
        var pictureProperties = itemType.GetProperties()
            .Where(p => p.IsDefined(typeof(ExcelPictureColumnNameAttribute), true) ||
                       p.IsDefined(typeof(ExcelPictureColumnIndexAttribute), true))
            .ToArray();
        // A type with no picture properties yields null, so the workbook is saved unchanged.
        if (pictureProperties.IsEmpty())
        {
            return null; // 没有Picture属性，直接返回
        }

        // 在原始集合上提取图片并修改对象
        List<MiniExcelPicture> pictures = new List<MiniExcelPicture>();
        // The header takes row 1, so data starts at row 2; without a header, data starts at row 1.
        int rowIndex = printHeader ? 1 : 0;
        // Enumerates the same collection the caller then saves, so clearing values here changes
        // what is written.
        foreach (var item in items)
        {
            // Incremented before the null check, so null items still use up a row and later rows
            // stay aligned.
            rowIndex++;
            // Null items have no properties to read.
            if (item == null) { continue; }
            foreach (var property in pictureProperties)
            {
                // Write-only properties are skipped.
                if (!property.CanRead) { continue; }
                // Reflection read of the picture value for this row.
                object? value = property.GetValue(item);
                // A null value means no picture in this cell.
                if (value == null) { continue; }
                // Stays null unless the value is bytes or text that yields bytes.
                byte[]? imageBytes = null;
                // Raw bytes are used as they are.
                if (value is byte[] bytes)
                {
                    imageBytes = bytes;
                }
                else if (value is string url && !string.IsNullOrWhiteSpace(url))
                {
                    // 严格检查是否为有效的 Base64 字符串
                    if (url.TryConvertFromBase64(out var outBytes))
                    {
                        // Decoded base64 or data-URI text becomes the image bytes.
                        imageBytes = outBytes;
                    }
                    else
                    {
                        // Text that is not base64 is handed to ReadAllBytesAsync.
                        try
                        {
                            // Cancellation also ends up in the catch below and skips only this
                            // property.
                            imageBytes = await url.ReadAllBytesAsync(cancellationToken);
                        }
                        catch
                        {
                            // Any read failure skips this property and leaves its text in place,
                            // so it is written into the cell as text.
                            continue;
                        }
                    }
                }
                // Other value types, and empty byte arrays, produce no picture and keep their
                // original value.
                if (imageBytes == null || imageBytes.Length == 0)
                {
                    // Moves to the next picture property of the same item.
                    continue;
                }
                // The column-name attribute is tried first.
                var pictureColumnNameAttr = property.GetCustomAttribute<ExcelPictureColumnNameAttribute>(true);
                if (pictureColumnNameAttr != null)
                {
                    // 按列名计算列索引
                    string key = pictureColumnNameAttr.ExcelColumnName.Replace("\r\n", "\n").Replace("\n\r", "\n");
                    // Zero-based position of the header, -1 when absent.
                    int columnIndex = cols.IndexOf(key);
                    // When the name is not found, the code falls through to the column-index
                    // attribute.
                    if (columnIndex >= 0)
                    {
                        // The zero-based header position is passed to ConvertXyToCell plus one, so
                        // a header found at position 0 goes in as column 1, on the current row.
                        pictures.Add(new MiniExcelPicture
                        {
                            ImageBytes = imageBytes,
                            CellAddress = ExcelHelper.ConvertXyToCell(columnIndex + 1, rowIndex),
                            WidthPx = pictureColumnNameAttr.WidthPx,
                            HeightPx = pictureColumnNameAttr.HeightPx,
                            PictureType = pictureColumnNameAttr.PictureType,
                            SheetName = pictureColumnNameAttr.SheetName
                        });
                        // 从对象中移除图片数据以排除Excel输出
                        if (property.CanWrite) { property.SetValue(item, null); }
                        // Skips the index attribute so one property yields at most one picture per
                        // row.
                        continue;
                    }
                }
                // Used when there is no name attribute or its name matched no header.
                var pictureColumnIndexAttr = property.GetCustomAttribute<ExcelPictureColumnIndexAttribute>(true);
                // Only a positive index is used; like the name path, the value plus one is passed,
                // so an ExcelColumnIndex of 2 is sent as 3.
                if (pictureColumnIndexAttr != null && pictureColumnIndexAttr.ExcelColumnIndex > 0)
                {
                    // Width, height, picture type and sheet name come from the index attribute.
                    pictures.Add(new MiniExcelPicture
                    {
                        ImageBytes = imageBytes,
                        CellAddress = ExcelHelper.ConvertXyToCell(pictureColumnIndexAttr.ExcelColumnIndex + 1, rowIndex),
                        WidthPx = pictureColumnIndexAttr.WidthPx,
                        HeightPx = pictureColumnIndexAttr.HeightPx,
                        PictureType = pictureColumnIndexAttr.PictureType,
                        SheetName = pictureColumnIndexAttr.SheetName
                    });
                    // 从对象中移除图片数据以排除Excel输出
                    if (property.CanWrite) { property.SetValue(item, null); }
                }
            }
        }
        // Null rather than an empty array when nothing was collected.
        return pictures.HasVal() ? pictures.ToArray() : null;
    }

    /// <summary>
    /// 尝试解析严格的 Base64 字符串(支持 "data:*;base64," 格式)
    /// <para>备注：字符串需要按照标准修改字符串如（A-Za-z0-9+/=）</para>
    /// </summary>
    /// <param name="input">二进制字符串</param>
    /// <param name="result">解析二进制</param>
    private static bool TryConvertFromBase64(this string input, out byte[] result)
    {
        // Assigned up front so every path, including the catch, leaves the out parameter set.
        result = null!;
        // Any parse failure becomes a false return instead of an exception.
        try
        {
            // A data URI such as "data:image/png;base64,<payload>" is reduced to the payload after
            // its first comma.
            if (input.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
            {
                // A prefix with no comma, or a comma at index 0, is left in place and then fails
                // to decode.
                var commaIndex = input.IndexOf(',');
                if (commaIndex > 0)
                {
                    // Range slice of everything after the comma.
                    input = input[(commaIndex + 1)..];
                }
            }
            // Whitespace is removed so line-wrapped base64 still parses.
            input = new string(input.Where(c => !char.IsWhiteSpace(c)).ToArray());
            // Convert.FromBase64String throws FormatException on characters outside the base64
            // alphabet or an invalid length, so a URL or file path lands in the catch.
            result = Convert.FromBase64String(input);// 严格匹配: 长度必须是4的倍数, 且字符集有效
            return true;
        }
        catch
        {
            // False tells the caller to treat the text as a location to read.
            return false;
        }
    }

    /// <summary>
    /// 指定日期
    /// </summary>
    private static readonly DateTime INVALID_DATE_MAX = new DateTime(1900, 1, 1);
}
