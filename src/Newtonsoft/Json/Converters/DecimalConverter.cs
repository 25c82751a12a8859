using Newtonsoft.Json;
using System;

namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// DecimalConverter
    /// </summary>
    public class DecimalConverter
        : JsonConverter
    {
        /// <summary>
        /// 判定指定的数据类型是否可用本转换器进行转换
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
            => objectType == typeof(decimal) || objectType == typeof(decimal?);
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="objectType"></param>
        /// <param name="existingValue"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, Type objectType,
            object? existingValue, JsonSerializer serializer)
        {
            // Null, empty or unparsable input gives null for decimal? and 0 for decimal, so bad
            // input never throws.
            if (reader.TokenType == JsonToken.Null || reader.Value == null)
            {
                if (objectType == typeof(Nullable<decimal>))
                    return null;
                else
                    return decimal.Zero;
            }
            string helper = Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture)!;
            if (string.IsNullOrWhiteSpace(helper))
            {
                if (objectType == typeof(Nullable<decimal>))
                    return null;
                else
                    return decimal.Zero;
            }
            try
            {
                // The text is read with the invariant culture, so the dot is the decimal
                // separator whatever the server's locale.
                return helper.IsDecimalOfSign() ? Convert.ToDecimal(helper, System.Globalization.CultureInfo.InvariantCulture)
                    : objectType == typeof(Nullable<decimal>) ? null : decimal.Zero;
            }
            catch
            {
                return objectType == typeof(Nullable<decimal>) ? null : decimal.Zero;
            }
        }
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="value"></param>
        /// <param name="serializer"></param>
        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            if (value is null)
                writer.WriteNull();
            else
                writer.WriteValue(value);
        }
    }
}
