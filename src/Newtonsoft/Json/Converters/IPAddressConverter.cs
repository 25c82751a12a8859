/*
 * Converts IPAddress values to and from their JSON string text with Json.NET, writing null for a
 * null address and reading a null value back as null. Text that IPAddress.Parse rejects is
 * reported as a JsonSerializationException carrying the offending value and the original
 * FormatException.
 */
using System;
using System.Net;
using Newtonsoft.Json;

namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// IPAddressConverter
    /// </summary>
    public class IPAddressConverter
        : JsonConverter
    {
        /// <summary>
        /// CanConvert
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
            => objectType == typeof(IPAddress);
        /// <summary>
        /// 序列化：将IPAddress转换成字符串
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="value"></param>
        /// <param name="serializer"></param>
        public override void WriteJson(JsonWriter writer, object? value,
            JsonSerializer serializer)
        {
            // A null value writes a JSON null rather than an empty string, and ReadJson turns that
            // back into null.
            if (value is null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteValue(value.ToString());
            }
        }

        /// <summary>
        /// 反序列化：将字符串转换成IPAddress
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="objectType"></param>
        /// <param name="existingValue"></param>
        /// <param name="serializer"></param>
        /// <exception cref="JsonSerializationException"></exception>
        /// <returns></returns>
        public override object? ReadJson(JsonReader reader, Type objectType,
            object? existingValue, JsonSerializer serializer)
        {
            // 如果JSON值为空，返回null
            if (reader.Value is null) return null;

            // Wrapping the FormatException keeps the parse cause as the inner exception; input
            // such as "abc" ends here.
            try
            {
                // 将JSON字符串解析为IPAddress
                return IPAddress.Parse((string)reader.Value);
            }
            catch (FormatException ex)
            {
                // 抛出自定义异常
                throw new JsonSerializationException(
                    $"无效的IP地址格式: '{reader.Value}'。请输入有效的IPv4或IPv6地址。",
                    ex);
            }
        }
    }
}
