namespace System.Text.Json.Serialization;

/// <summary>
/// 时间转换器
/// </summary>
public sealed class JsonDateTimeConverter : JsonConverter<DateTime>
{
    /// <summary>
    /// 读取time
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="options"></param>
    /// <returns></returns>
    public override DateTime Read(ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options) =>
        Convert.ToDateTime(reader.GetString());

    /// <summary>
    /// 写入time
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="value"></param>
    /// <param name="options"></param>
    public override void Write(Utf8JsonWriter writer,
        DateTime value,
        JsonSerializerOptions options) =>
        writer.WriteStringValue(value.ToString());
}
