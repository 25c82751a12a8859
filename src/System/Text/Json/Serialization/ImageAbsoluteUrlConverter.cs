/*
 * Converts image URL fields, typed as string or as string collections, between their stored and
 * outgoing forms. On read each URL passes through ToImageRelativeUrl, and on write through
 * ToImageAbsoluteUrl. The _isJsonArray flag picks how several URLs live in one string: as JSON
 * array text, or as a comma-separated list. Reading accepts a single string, a JSON array or null.
 * Writing accepts null, a string or any IEnumerable<string>, and blank entries are dropped from
 * collections in both directions.
 */
namespace System.Text.Json.Serialization;

/// <summary>
/// 图片绝对URL转换器
/// </summary>
/// <param name="isJsonArray">是否为JSON数组格式</param>
public class ImageAbsoluteUrlConverter(bool isJsonArray = true) : JsonConverter<object>
{
    /// <summary>
    /// When true, multiple URLs are JSON arrays, both inside strings and on output. When false, a
    /// comma-joined string is used instead.
    /// </summary>
    private readonly bool _isJsonArray = isJsonArray;

    /// <summary>
    /// A null token reaches Read, which gives an empty collection for it.
    /// </summary>
    public override bool HandleNull => true;

    /// <summary>
    /// 判断是否可以转换指定类型
    /// </summary>
    /// <param name="typeToConvert">要转换的类型</param>
    /// <returns>如果可以转换返回true，否则返回false</returns>
    public override bool CanConvert(Type typeToConvert)
    {
        return typeToConvert == typeof(string) || typeof(IEnumerable<string>).IsAssignableFrom(typeToConvert);
    }

    /// <summary>
    /// 从JSON读取图片URL值
    /// </summary>
    /// <param name="reader">JSON读取器</param>
    /// <param name="typeToConvert">要转换的类型</param>
    /// <param name="options">JSON序列化选项</param>
    /// <returns>转换后的图片URL值</returns>
    public override object? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        switch (reader.TokenType)
        {
            case JsonTokenType.String:
                return ProcessStringValue(reader.GetString(), typeToConvert);

            case JsonTokenType.StartArray:
                return ProcessStringArray(ref reader, typeToConvert);

            case JsonTokenType.Null:
                // Null for a string target stays null. Collection targets get an empty instance,
                // so a null token does not leave a collection property null.
                return typeToConvert == typeof(string) ? null : CreateEmptyCollection(typeToConvert);

            default:
                throw new JsonException($"Unexpected token type: {reader.TokenType}");
        }
    }

    /// <summary>
    /// 处理字符串值
    /// </summary>
    private object? ProcessStringValue(string? value, Type targetType)
    {
        var url = value.ToImageRelativeUrl();

        // 处理单个字符串需求
        // In comma mode a comma list goes on to the split below, so each part is made relative.
        if (targetType == typeof(string) && (_isJsonArray || url?.Contains(',') != true))
            return url;

        // 处理字符串被序列化成了数组的场景
        if (!_isJsonArray &&
            url != null &&
            !url.IsJson() &&
            url.Contains(','))
        {
            // In comma mode "a.jpg,b.jpg" becomes the JSON text ["a.jpg","b.jpg"], which the block
            // below reads like a real array.
            var parts = url.Trim().Split(',', StringSplitOptions.RemoveEmptyEntries);
            url = JsonSerializer.Serialize(parts, typeof(string[]));
        }

        // 处理JSON数组字符串
        if (url is not null && url.StartsWith('[') && url.EndsWith(']'))
        {
            try
            {
                // A fresh options object carries only a converter in the same mode, so the array
                // is read through ProcessStringArray and the caller's other settings are not
                // applied. Parse errors are swallowed, and the text is then treated as one URL.
                return JsonSerializer.Deserialize(url, targetType, new JsonSerializerOptions
                {
                    Converters = { new ImageAbsoluteUrlConverter(_isJsonArray) }
                });
            }
            catch
            {
                // 如果不是有效的JSON数组，继续按单字符串处理
            }
        }

        // 处理单个字符串需求
        return CreateSingleElementCollection(url, targetType);
    }

    /// <summary>
    /// 处理字符串数组
    /// </summary>
    private object? ProcessStringArray(ref Utf8JsonReader reader, Type targetType)
    {
        var values = new List<string>();

        while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
        {
            // Non-string items become null placeholders that CreateCollection filters out, so
            // ["a.jpg", 5] yields a single entry.
            values.Add(reader.TokenType == JsonTokenType.String
                ? reader.GetString().ToImageRelativeUrl()!
                : null!);
        }

        return CreateCollection(values, targetType);
    }

    /// <summary>
    /// 创建空集合
    /// </summary>
    private static object CreateEmptyCollection(Type targetType)
    {
        if (targetType == typeof(string))
            return null!;

        // Arrays are checked before the IList branch because Activator cannot create an array type
        // without a length.
        if (targetType.IsArray)
            return Array.Empty<string>();

        // An interface target such as IList<string> gets a List<string>; Activator cannot
        // create an interface.
        if (typeof(IList<string>).IsAssignableFrom(targetType))
            return Activator.CreateInstance(targetType.IsInterface ? typeof(List<string>) : targetType)!;

        // Targets such as IEnumerable<string> cannot be assigned from IList<string>, so they fall
        // through to an empty array.
        return Array.Empty<string>();
    }

    /// <summary>
    /// 创建单元素集合
    /// </summary>
    private static object CreateSingleElementCollection(string? value, Type targetType)
    {
        if (targetType.IsArray)
            return new[] { value! };

        if (typeof(IList<string>).IsAssignableFrom(targetType))
        {
            var list = (IList<string>)Activator.CreateInstance(targetType.IsInterface ? typeof(List<string>) : targetType)!;
            list.Add(value!);
            return list;
        }

        return new[] { value! }; // 默认返回数组
    }

    /// <summary>
    /// 创建目标集合类型
    /// </summary>
    private object CreateCollection(List<string> values, Type targetType)
    {
        // 过滤空值
        var filtered = values.Where(v => !string.IsNullOrWhiteSpace(v)).ToArray();

        // 处理字符串类型
        if (targetType == typeof(string))
        {
            if (filtered.Length == 0)
                return null!;

            if (!_isJsonArray)
                return string.Join(',', filtered);
            // In array mode ["a","","b"] becomes the text ["a","b"] through Newtonsoft.Json. In
            // comma mode it becomes "a,b", and if every entry is blank the result is null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(filtered);
        }

        // 处理数组类型
        if (targetType.IsArray)
        {
            return filtered;
        }

        // 处理列表类型
        if (typeof(IList<string>).IsAssignableFrom(targetType))
        {
            var list = (IList<string>)Activator.CreateInstance(targetType.IsInterface ? typeof(List<string>) : targetType)!;
            foreach (var v in filtered)
                list.Add(v);
            return list;
        }

        // 默认返回数组
        return filtered;
    }

    /// <summary>
    /// 将图片URL值写入JSON
    /// </summary>
    /// <param name="writer">JSON写入器</param>
    /// <param name="value">要写入的图片URL值</param>
    /// <param name="options">JSON序列化选项</param>
    public override void Write(Utf8JsonWriter writer, object? value, JsonSerializerOptions options)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        // 处理单个字符串
        if (value is string str)
        {
            WriteStringValue(writer, str);
            return;
        }

        // 处理集合
        if (value is IEnumerable<string> collection)
        {
            WriteCollection(writer, collection);
            return;
        }

        // Values that are neither strings nor string collections are rejected instead of being
        // written through the serializer.
        throw new JsonException($"Unsupported type: {value.GetType()}");
    }

    /// <summary>
    /// 写入字符串值
    /// </summary>
    private void WriteStringValue(Utf8JsonWriter writer, string value)
    {
        // 处理字符串被序列化成了数组的场景
        if (!_isJsonArray &&
            value != null &&
            !value.IsJson() &&
            value.Contains(','))
        {
            var parts = value.Trim().Split(',', StringSplitOptions.RemoveEmptyEntries);
            value = JsonSerializer.Serialize(parts, typeof(string[]));
        }

        // In array mode, a string that already holds JSON array text is written as a real JSON
        // array, not as a quoted string. In comma mode the split above produces such text, and
        // WriteCollection joins the parts back into one string of absolute URLs.
        if (value.StartsWith('[') && value.EndsWith(']'))
        {
            try
            {
                var array = JsonSerializer.Deserialize<string[]>(value)!;
                WriteCollection(writer, array);
                return;
            }
            catch
            {
                // 如果不是有效的JSON数组，按单字符串处理
            }
        }

        // Text that is not bracketed, or whose array text fails to parse, is written as one
        // absolute URL string.
        writer.WriteStringValue(value.ToImageAbsoluteUrl()!);
    }

    /// <summary>
    /// 写入集合值
    /// </summary>
    private void WriteCollection(Utf8JsonWriter writer, IEnumerable<string>? collection)
    {
        // Array mode always writes an array, which is empty for a null collection. Comma mode
        // writes one joined string, or JSON null for a null collection.
        if (_isJsonArray)
        {
            writer.WriteStartArray();
            if (collection != null)
            {
                foreach (var item in collection.Where(i => !string.IsNullOrWhiteSpace(i)))
                    writer.WriteStringValue(item.ToImageAbsoluteUrl()!);
            }
            writer.WriteEndArray();
        }
        else
        {
            // 不是<code>[https://example.com/image1.jpg,https://example.com/image2.jpg,https://example.com/image3.jpg]</code>
            // 而是<code>https://example.com/image1.jpg,https://example.com/image2.jpg,https://example.com/image3.jpg</code>
            if (collection != null)
                writer.WriteStringValue(string.Join(',', collection.Where(i => !string.IsNullOrWhiteSpace(i)).Select(i => i.ToImageAbsoluteUrl())));
            else
                writer.WriteNullValue();
        }
    }
}
