using System.Text.RegularExpressions;

namespace System.Text.Json.Serialization;

/// <summary>
/// Long类型JSON转换器
/// </summary>
public class LongConverter : JsonConverter<long>
{
    // 数字正则表达式
    private const string REGEX_NUMBERIC = @"^[+-]?[0-9]+(\.[0-9]+)?$";
    /// <summary>
    /// 从JSON读取long值
    /// </summary>
    /// <param name="reader">JSON读取器</param>
    /// <param name="typeToConvert">要转换的类型</param>
    /// <param name="options">JSON序列化选项</param>
    /// <returns>转换后的long值</returns>
    public override long Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // 处理null值
        if (reader.TokenType == JsonTokenType.Null)
            return 0;

        // 直接处理数字类型
        if (reader.TokenType == JsonTokenType.Number)
            return reader.GetInt64();

        // 处理字符串类型
        var value = reader.GetString();
        if (string.IsNullOrWhiteSpace(value))
            return 0;
        // Decimal strings such as "1.5" pass the pattern, but Convert.ToInt64 then throws
        // FormatException.
        if (IsNumeric(value))
            return Convert.ToInt64(value);
        // Any non-decimal text is parsed as hexadecimal, so "ff" gives 255 and any other text
        // throws.
        return Convert.ToInt64(value, 16);
    }

    /// <summary>
    /// 将long值写入JSON
    /// </summary>
    /// <param name="writer">JSON写入器</param>
    /// <param name="value">要写入的long值</param>
    /// <param name="options">JSON序列化选项</param>
    public override void Write(Utf8JsonWriter writer, long value, JsonSerializerOptions options)
    {
        // Values are written as strings so that large ids keep full precision in JavaScript
        // clients.
        writer.WriteStringValue(value.ToString());
    }

    /// <summary>
    /// 验证字符串是否为数字格式
    /// </summary>
    /// <param name="helper">要验证的字符串</param>
    /// <returns>如果是数字返回true，否则返回false</returns>
    private bool IsNumeric(string helper)
    {
        // 判断是否为数字
        return new Regex(REGEX_NUMBERIC).IsMatch(helper);
    }
}
