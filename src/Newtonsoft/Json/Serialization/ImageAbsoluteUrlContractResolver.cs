/*
 * Extends Json.NET's default contract resolver so that every member marked with
 * ImageAbsoluteUrlAttribute gets an ImageAbsoluteUrlConverter built with that attribute's
 * IsJsonArray mode. A member that already has a converter keeps it as the primary one inside
 * CombinedConverter, which hands each read or write to the primary converter when it accepts the
 * type and to the image converter otherwise.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using RenneVik.Attributes;

namespace Newtonsoft.Json.Serialization
{
    /// <summary>
    /// 注册图片路径合同处理器
    /// </summary>
    public class ImageAbsoluteUrlContractResolver
        : DefaultContractResolver
    {
        /// <summary>
        /// 重写创建属性
        /// </summary>
        /// <param name="member">成员信息</param>
        /// <param name="memberSerialization">序列化方式</param>
        /// <returns>JsonProperty对象</returns>
        protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            // Inherited attributes count too; members without the attribute are returned
            // unchanged.
            var attrs = property.AttributeProvider?.GetAttributes(typeof(ImageAbsoluteUrlAttribute), true);
            if (attrs != null && attrs.Count > 0)
            {
                // GetAttributes is filtered by ImageAbsoluteUrlAttribute, so the first entry casts
                // to it.
                var attr = attrs.FirstOrDefault() as ImageAbsoluteUrlAttribute;
                // 获取原有转换器
                var originalConverter = property.Converter;
                // 组合原有转换器和ImageAbsoluteUrlConverter
                property.Converter = originalConverter == null
                    ? new ImageAbsoluteUrlConverter(attr.IsJsonArray)
                    : new CombinedConverter(originalConverter, new ImageAbsoluteUrlConverter(attr.IsJsonArray));
            }
            return property;
        }

        /// <summary>
        /// 组合转换器
        /// </summary>
        private class CombinedConverter
            : JsonConverter
        {
            /// <summary>
            /// The primary is the converter the base resolver found for the member, the secondary
            /// the image path converter.
            /// </summary>
            private readonly JsonConverter _primary;
            private readonly JsonConverter _secondary;

            /// <summary>
            /// 构造
            /// </summary>
            /// <param name="primary">原有转换器</param>
            /// <param name="secondary">新增的图片路径转换器</param>
            public CombinedConverter(JsonConverter primary, JsonConverter secondary)
            {
                _primary = primary;
                _secondary = secondary;
            }

            /// <summary>
            /// 序列化（写入JSON）
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // 优先使用原有转换器（如果支持当前类型），否则使用图片路径转换器
                if (_primary.CanConvert(value?.GetType() ?? typeof(object)))
                {
                    // Writes decide by the runtime type of the value; a null value is tested as
                    // object, so null goes to the primary only if it accepts object.
                    _primary.WriteJson(writer, value, serializer);
                }
                else
                {
                    // For example, a string member whose existing converter handles only DateTime
                    // is written by the image converter.
                    _secondary.WriteJson(writer, value, serializer);
                }
            }

            /// <summary>
            /// 反序列化（从JSON读取）
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // 优先使用原有转换器（如果支持当前类型），否则使用图片路径转换器
                return _primary.CanConvert(objectType)
                    ? _primary.ReadJson(reader, objectType, existingValue, serializer)
                    : _secondary.ReadJson(reader, objectType, existingValue, serializer);
            }

            /// <summary>
            /// 判断是否支持类型转换
            /// </summary>
            public override bool CanConvert(Type objectType)
            {
                // 只要原有或新增转换器支持即可
                return _primary.CanConvert(objectType) || _secondary.CanConvert(objectType);
            }
        }
    }
}
