/*
 * Reads dates from JSON numbers, Unix timestamps held in text, or date strings, and writes them as
 * invariant text with no offset. Read sends every non-null token to ConvertToDateTime. That method
 * tries a timestamp first, then a culture-dependent parse, then the two exact formats. Blank text,
 * JSON null and text that nothing can parse all come back as the SQL Server minimum date, so
 * callers cannot tell them apart.
 */
using System.Data.SqlTypes;

namespace System.Text.Json.Serialization;

/// <summary>
/// DateTime类型JSON转换器
/// </summary>
public class DateTimeConverter : JsonConverter<DateTime>
{
    #region Constants
    /// <summary>
    /// ISO 8601标准日期时间格式
    /// </summary>
    private const string IsoFormat = "yyyy-MM-ddTHH:mm:ss";

    /// <summary>
    /// 常规日期时间格式
    /// </summary>
    private const string GeneralFormat = "yyyy-MM-dd HH:mm:ss";
    #endregion

    #region Static Fields
    /// <summary>
    /// SQL Server最小日期值
    /// </summary>
    private static readonly DateTime SqlMinDate = SqlDateTime.MinValue.Value;
    #endregion

    #region Public Methods
    /// <summary>
    /// 从JSON读取DateTime值
    /// </summary>
    /// <param name="reader">JSON读取器</param>
    /// <param name="typeToConvert">要转换的类型</param>
    /// <param name="options">JSON序列化选项</param>
    /// <returns>转换后的DateTime值</returns>
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // A number must fit in a long, since GetInt64 throws otherwise. It is turned into text so
        // that it goes through the same timestamp rule as a numeric string.
        return reader.TokenType switch
        {
            JsonTokenType.Number => ConvertToDateTime(reader.GetInt64().ToString()),
            JsonTokenType.Null => SqlMinDate,
            _ => ConvertToDateTime(reader.GetString())
        };
    }

    /// <summary>
    /// 将DateTime值写入JSON
    /// </summary>
    /// <param name="writer">JSON写入器</param>
    /// <param name="value">要写入的DateTime值</param>
    /// <param name="options">JSON序列化选项</param>
    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        if (value.HasVal())
            writer.WriteStringValue(value.ToString(IsoFormat, System.Globalization.CultureInfo.InvariantCulture));
        else
            writer.WriteNullValue();
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// 将字符串转换为DateTime值
    /// </summary>
    /// <param name="value">要转换的字符串值</param>
    /// <returns>转换后的DateTime值</returns>
    private DateTime ConvertToDateTime(string? value)
    {
        // 处理空值情况
        var val = value ?? string.Empty;
        if (string.IsNullOrWhiteSpace(val))
            return SqlMinDate;

        // 处理数字类型（如Unix时间戳）
        if (long.TryParse(val, out var longVal))
        {
            // Values above 9999999999 are taken as milliseconds and others as seconds. So
            // 1700000000 (10 digits) is seconds, 1700000000000 (13 digits) is milliseconds, and
            // negative values are always seconds. Values out of range throw instead of falling
            // back.
            var dateTimeOffset = longVal > 9999999999L ?
                DateTimeOffset.FromUnixTimeMilliseconds(longVal) :
                DateTimeOffset.FromUnixTimeSeconds(longVal);
            // The instant is shifted to the server's local zone and the offset is dropped. The
            // returned DateTime has Kind Unspecified and depends on the server time zone.
            dateTimeOffset = dateTimeOffset.ToLocalTime();
            return dateTimeOffset.DateTime;
        }

        // 尝试通用DateTime解析
        if (DateTime.TryParse(val, out var dt))
            return dt;

        // 处理常规格式（yyyy-MM-dd HH:mm:ss）
        if (DateTime.TryParseExact(val, GeneralFormat, System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.AssumeLocal, out var generalDate))
            return generalDate;

        // 处理ISO 8601标准格式
        if (DateTime.TryParseExact(val, IsoFormat, System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.AssumeLocal, out var isoDate))
            return isoDate;

        // 解析失败时返回SQL Server最小日期
        return SqlMinDate;
    }
    #endregion
}
