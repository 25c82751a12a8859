/*
 * Reads and writes bool values leniently with Json.NET: JSON true and false pass through, while
 * text or numbers count as true only when their text is 1, Y, YES or TRUE in any case. Null and
 * every other value become false, both when reading and when writing, so the output is always a
 * JSON boolean.
 */
using Newtonsoft.Json;
using System;

namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// BooleanConverter
    /// </summary>
    public class BooleanConverter
        : JsonConverter
    {
        /// <summary>
        /// 判定指定的类型是否可转换
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            // Only non-nullable bool is claimed; bool? is not matched by this check.
            return objectType == typeof(bool);
        }
        /// <summary>
        /// 独立序列化: 反序列化
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return false;
            if (reader.TokenType == JsonToken.Boolean)
                return reader.Value;
            // A number token 1 has Value 1, whose text "1" yields true; "no", "0" or a number 2
            // yield false.
            if (reader.Value != null)
            {
                var helper = reader.Value.ToString();
                if (!string.IsNullOrWhiteSpace(helper))
                    return helper!.Equals("1", StringComparison.OrdinalIgnoreCase)
                        || helper.Equals("Y", StringComparison.OrdinalIgnoreCase)
                        || helper.Equals("YES", StringComparison.OrdinalIgnoreCase)
                        || helper.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }
        /// <summary>
        /// 独立序列化: 序列化
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteValue(false);
                return;
            }

            if (value is bool b)
            {
                writer.WriteValue(b);
                return;
            }

            // Non-bool values, such as the string "Yes", go through the same text rule as ReadJson
            // and are written as true.
            var helper = value.ToString();
            var converted = !string.IsNullOrWhiteSpace(helper) &&
                   (helper!.Equals("1", StringComparison.OrdinalIgnoreCase)
                    || helper.Equals("Y", StringComparison.OrdinalIgnoreCase)
                    || helper.Equals("YES", StringComparison.OrdinalIgnoreCase)
                    || helper.Equals("TRUE", StringComparison.OrdinalIgnoreCase));
            writer.WriteValue(converted);
        }
    }
}
