namespace System.Text.Json.Serialization;

/// <summary>
/// Decimal类型JSON转换器
/// </summary>
public class DecimalConverter : JsonConverter<decimal>
{
    /// <summary>
    /// 从JSON读取decimal值
    /// </summary>
    /// <param name="reader">JSON读取器</param>
    /// <param name="typeToConvert">要转换的类型</param>
    /// <param name="options">JSON序列化选项</param>
    /// <returns>转换后的decimal值</returns>
    public override decimal Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // 处理null值
        if (reader.TokenType == JsonTokenType.Null)
            return 0;

        // 直接处理数字类型
        if (reader.TokenType == JsonTokenType.Number)
            return reader.GetDecimal();

        // 处理字符串类型
        var value = reader.GetString();
        // Blank strings and non-numeric text both read as 0, so bad input is not distinguishable
        // from zero.
        if (string.IsNullOrWhiteSpace(value))
            return 0;
        // The text is read with the invariant culture, so the dot is the decimal separator
        // whatever the server's locale.
        if (value.IsDecimalOfSign())
            return Convert.ToDecimal(value, Globalization.CultureInfo.InvariantCulture);
        return 0;
    }

    /// <summary>
    /// 将decimal值写入JSON
    /// </summary>
    /// <param name="writer">JSON写入器</param>
    /// <param name="value">要写入的decimal值</param>
    /// <param name="options">JSON序列化选项</param>
    public override void Write(Utf8JsonWriter writer, decimal value, JsonSerializerOptions options)
    {
        writer.WriteNumberValue(value);
    }
}

/// <summary>
/// 可空Decimal类型JSON转换器
/// </summary>
public class DecimalCanNullConverter : JsonConverter<decimal?>
{
    /// <summary>
    /// 从JSON读取可空decimal值
    /// </summary>
    /// <param name="reader">JSON读取器</param>
    /// <param name="typeToConvert">要转换的类型</param>
    /// <param name="options">JSON序列化选项</param>
    /// <returns>转换后的可空decimal值</returns>
    public override decimal? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // 处理null值
        if (reader.TokenType == JsonTokenType.Null)
            return null;

        // 直接处理数字类型
        if (reader.TokenType == JsonTokenType.Number)
            return reader.GetDecimal();

        // 处理字符串类型
        var value = reader.GetString();
        // Blank strings and non-numeric text read as null rather than 0.
        if (string.IsNullOrWhiteSpace(value))
            return null;
        if (value.IsDecimalOfSign())
            return Convert.ToDecimal(value, Globalization.CultureInfo.InvariantCulture);
        return null;
    }

    /// <summary>
    /// 将可空decimal值写入JSON
    /// </summary>
    /// <param name="writer">JSON写入器</param>
    /// <param name="value">要写入的可空decimal值</param>
    /// <param name="options">JSON序列化选项</param>
    public override void Write(Utf8JsonWriter writer, decimal? value, JsonSerializerOptions options)
    {
        if (!value.HasValue)
            writer.WriteNullValue();
        else
            writer.WriteNumberValue(value.Value);
    }
}
