/*
 * Reads loosely typed booleans from JSON and writes plain JSON booleans. True and false tokens map
 * directly, a JSON null gives false, and a number is true when it is at least 1. Any other token
 * goes to GetString, which accepts only strings. Only the texts "1", "Y", "YES" and "TRUE" count
 * as true, ignoring case.
 */
using RenneVik;

namespace System.Text.Json.Serialization;

/// <summary>
/// 布尔值转换器
/// </summary>
public class BooleanConverter : JsonConverter<bool>
{
    /// <summary>
    /// 从JSON读取布尔值
    /// </summary>
    /// <param name="reader">JSON读取器</param>
    /// <param name="typeToConvert">要转换的类型</param>
    /// <param name="options">JSON序列化选项</param>
    /// <returns>转换后的布尔值</returns>
    public override bool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // 处理null值
        if (reader.TokenType == JsonTokenType.Null)
            return false;

        // 直接处理布尔值
        if (reader.TokenType == JsonTokenType.True)
            return true;
        if (reader.TokenType == JsonTokenType.False)
            return false;

        // 处理数字类型
        if (reader.TokenType == JsonTokenType.Number)
            return reader.GetDecimal() >= 1M;

        // 处理字符串类型
        var value = reader.GetString();
        if (string.IsNullOrWhiteSpace(value))
            return false;
        // The whole text must match: " yes" with a space, or "2", gives false, while "true" or "y"
        // gives true.
        return value.Equals("1", StringComparison.OrdinalIgnoreCase) ||
               value.Equals("Y", StringComparison.OrdinalIgnoreCase) ||
               value.Equals("YES", StringComparison.OrdinalIgnoreCase) ||
               value.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 将布尔值写入JSON
    /// </summary>
    /// <param name="writer">JSON写入器</param>
    /// <param name="value">要写入的布尔值</param>
    /// <param name="options">JSON序列化选项</param>
    public override void Write(Utf8JsonWriter writer, bool value, JsonSerializerOptions options)
    {
        writer.WriteBooleanValue(value);
    }
}
