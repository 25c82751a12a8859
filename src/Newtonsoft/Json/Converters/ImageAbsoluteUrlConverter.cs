/*
 * Rewrites image paths in Json.NET: on read every path is passed through ToImageRelativeUrl, and
 * on write through ToImageAbsoluteUrl. It serves string members and string collections, and
 * _isJsonArray chooses how several paths share one string: as JSON array text such as
 * ["a.png","b.png"] or as comma-separated text such as a.png,b.png. ReadJson sends string tokens
 * to ProcessStringValue and arrays to ProcessStringArray, both ending in CreateCollection, which
 * shapes the cleaned values into the target type; WriteJson sends strings to WriteStringValue and
 * collections to WriteCollection.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// 图片完整路径转换器，用于处理图片相对路径与绝对路径转换
    /// </summary>
    public class ImageAbsoluteUrlConverter
        : JsonConverter
    {
        /// <summary>
        /// True keeps several paths in one string as JSON array text, false as comma-separated
        /// text; set once by the constructor and passed on to nested converters.
        /// </summary>
        private readonly bool _isJsonArray;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="isJsonArray"></param>
        public ImageAbsoluteUrlConverter(bool isJsonArray = true)
            : base()
        {
            _isJsonArray = isJsonArray;
        }
        /// <summary>
        /// CanConvert
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string) ||
                   typeof(IEnumerable<string>).IsAssignableFrom(objectType);
        }

        // 反序列化(从JSON读取) 将应用图片上传根目录修改为相对路径
        public override object ReadJson(JsonReader reader, Type objectType,
            object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.String:
                    return ProcessStringValue((string)reader.Value!, objectType);

                case JsonToken.StartArray:
                    return ProcessStringArray(reader, objectType, serializer);

                case JsonToken.Null:
                    return null;
                default:
                    // Numbers, booleans, objects and other tokens are rejected rather than
                    // converted.
                    throw new JsonSerializationException($"Unexpected token type: {reader.TokenType}");
            }
        }
        private object ProcessStringValue(string? value, Type targetType)
        {
            // The original value is kept as well, because the comma split below works from it and
            // not from the converted text.
            var processedValue = value.ToImageRelativeUrl();

            // 如果是单个值且目标是字符串
            // In comma mode a comma list goes on to the split below, so each part is made relative.
            if (targetType == typeof(string) && (_isJsonArray || processedValue?.Contains(',') != true))
            {
                return processedValue;
            }

            // 如果是集合类型，尝试解析为JSON数组
            if (!_isJsonArray && value != null && !processedValue.IsJson() && processedValue.Contains(','))
            {
                // Example in comma mode: "a.png,b.png" becomes ["a.png","b.png"], which the
                // bracket check below then parses.
                processedValue = JsonConvert.SerializeObject(value!.Trim().Split(',', StringSplitOptions.RemoveEmptyEntries));
            }
            if (processedValue != null && processedValue.StartsWith('[') && processedValue.EndsWith(']'))
            {
                try
                {
                    // The nested converter meets the array as a StartArray token, so each element
                    // is made relative in ProcessStringArray; for a string target in comma mode
                    // the parts are joined again with commas.
                    return JsonConvert.DeserializeObject(processedValue, targetType, new ImageAbsoluteUrlConverter(_isJsonArray));
                }
                catch
                {
                    // 解析失败时继续当作单个值处理
                }
            }

            // Reached for plain text with a non-string target, or when bracketed text fails to
            // parse; the single value becomes a one-item collection, and a blank value gives an
            // empty collection, or null for a string target.
            return CreateCollection([processedValue], targetType);
        }

        private object ProcessStringArray(JsonReader reader, Type targetType, JsonSerializer serializer)
        {
            var items = new List<string?>();

            while (reader.Read() && reader.TokenType != JsonToken.EndArray)
            {
                // Non-string elements such as numbers or null are stored as null and then dropped
                // by the blank filter.
                items.Add(reader.TokenType == JsonToken.String ? ((string?)reader.Value).ToImageRelativeUrl() : null);
            }

            return CreateCollection(items.Where(s => !string.IsNullOrWhiteSpace(s)).ToList(), targetType);
        }
        private object CreateCollection(IEnumerable<string> values, Type targetType)
        {
            var validValues = values.Where(v => !string.IsNullOrWhiteSpace(v)).ToArray();

            // 目标是字符串类型时
            if (targetType == typeof(string))
            {
                // With no non-blank values left, a string target gets null, not an empty array
                // text.
                if (validValues.Length == 0) return null!;

                return _isJsonArray
                    ? JsonConvert.SerializeObject(validValues)
                    : string.Join(',', validValues);
            }

            // 目标是数组类型时
            if (targetType.IsArray)
            {
                return validValues;
            }

            // 目标是集合类型时
            if (typeof(IList<string>).IsAssignableFrom(targetType))
            {
                // A concrete list needs a parameterless constructor; an interface such as
                // IList<string> gets a List<string>.
                var list = (IList<string>)Activator.CreateInstance(targetType.IsInterface ? typeof(List<string>) : targetType)!;
                foreach (var item in validValues) list.Add(item);
                return list;
            }

            // 默认返回数组
            return validValues;
        }

        // 序列化(写入JSON) 将应用图片上传根路径修改为完整路径
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            // string is tested first; a string is not an IEnumerable<string>, so each value
            // matches at most one case, and anything else, such as a List<int>, is rejected.
            switch (value)
            {
                case string strValue:
                    WriteStringValue(writer, strValue);
                    break;

                case IEnumerable<string> collection:
                    WriteCollection(writer, collection);
                    break;

                default:
                    throw new JsonSerializationException($"Unsupported type: {value.GetType()}");
            }
        }

        private void WriteStringValue(JsonWriter writer, string? value)
        {
            if (!_isJsonArray && value != null && !value.IsJson() && value.Contains(','))
            {
                value = JsonConvert.SerializeObject(value!.Trim().Split(',', StringSplitOptions.RemoveEmptyEntries));
            }
            if (value != null && value.StartsWith('[') && value.EndsWith(']'))
            {
                // 尝试解析为JSON数组
                try
                {
                    // In JSON-array mode a string property holding ["a.png","b.png"] is written as
                    // a real JSON array, not as a string; in comma mode the converted parts are
                    // written joined by commas.
                    var images = JsonConvert.DeserializeObject<string[]>(value);
                    WriteCollection(writer, images);
                }
                catch
                {
                    // 解析失败时按字符串处理
                    writer.WriteValue(value.ToImageAbsoluteUrl());
                }
            }
            else
            {
                writer.WriteValue(value.ToImageAbsoluteUrl());
            }
        }

        private void WriteCollection(JsonWriter writer, IEnumerable<string> collection)
        {
            if (_isJsonArray)
            {
                writer.WriteStartArray();
                // Blank items are skipped, and a null collection writes an empty array.
                foreach (var item in collection?.Where(i => !string.IsNullOrWhiteSpace(i)) ?? [])
                {
                    writer.WriteValue(item.ToImageAbsoluteUrl());
                }
                writer.WriteEndArray();
            }
            else
            {
                var value = string.Join(',', collection?.Where(i => !string.IsNullOrWhiteSpace(i))?.Select(i => i.ToImageAbsoluteUrl()) ?? []);
                // In comma mode a null collection writes null instead of an empty string.
                if (collection != null)
                {
                    writer.WriteValue(value);
                }
                else writer.WriteNull();
            }
        }
    }
}
