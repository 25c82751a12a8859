using Newtonsoft.Json;
using System;
using System.Data.SqlTypes;

namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// DateTimeConverter
    /// </summary>
    public class DateTimeConverter
        : JsonConverter<DateTime>
    {
        /// <summary>
        /// SQL最小时间。
        /// </summary>
        private static readonly DateTime SqlMinDate;

        /// <summary>
        /// 反序列化：将JSON值转换为DateTime。
        /// </summary>
        /// <param name="reader">JSON读取器。</param>
        /// <param name="objectType">要转换的类型。</param>
        /// <param name="existingValue">现有值（未使用）。</param>
        /// <param name="hasExistingValue">是否存在现有值（未使用）。</param>
        /// <param name="serializer">JSON序列化器（未使用）。</param>
        /// <returns>转换后的DateTime对象。</returns>
        public override DateTime ReadJson(JsonReader reader, Type objectType, DateTime existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return SqlMinDate;

            return ConvertToDateTime(reader.Value);
        }

        /// <summary>
        /// 序列化：将DateTime写入JSON。
        /// </summary>
        /// <param name="writer">JSON写入器。</param>
        /// <param name="value">DateTime值。</param>
        /// <param name="serializer">JSON序列化器（未使用）。</param>
        public override void WriteJson(JsonWriter writer, DateTime value, JsonSerializer serializer)
        {
            // Dates for which HasVal reports no value are written as JSON null.
            if (value.HasVal())
                writer.WriteValue(value);
            else writer.WriteNull();
        }

        /// <summary>
        /// 将输入值转换为DateTime。
        /// </summary>
        /// <param name="value">输入值。</param>
        /// <returns>转换后的DateTime。</returns>
        private DateTime ConvertToDateTime(object? value)
        {
            // A date the reader has already parsed comes back whole, milliseconds included.
            if (value is DateTime dateValue)
                return dateValue;

            var strValue = value?.ToString() ?? string.Empty;

            if (string.IsNullOrWhiteSpace(strValue))
                return SqlMinDate;

            // Whole numbers are read as Unix time. Values above 9999999999 are milliseconds, so
            // 1700000000000 is read as milliseconds and 1700000000 as seconds. The result is
            // converted to local time with Kind set to Unspecified.
            if (long.TryParse(strValue, out long unixTime))
            {
                // 假设13位为毫秒，10位为秒
                var dto = unixTime > 9999999999L ? DateTimeOffset.FromUnixTimeMilliseconds(unixTime) : DateTimeOffset.FromUnixTimeSeconds(unixTime);
                return dto.ToLocalTime().DateTime;
            }
            else if (DateTime.TryParse(strValue, out var dateTime))
            {
                // 支持常见的日期时间格式
                return dateTime;
            }

            return SqlMinDate;
        }

        /// <summary>
        /// 静态构造函数：初始化最小日期值。
        /// </summary>
        static DateTimeConverter()
        {
            SqlMinDate = SqlDateTime.MinValue.Value;
        }
    }
}
