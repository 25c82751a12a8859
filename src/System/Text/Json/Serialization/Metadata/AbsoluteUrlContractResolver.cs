/*
 * Extends System.Text.Json's default type info resolver so that each property carrying
 * ImageAbsoluteUrlAttribute gets an ImageAbsoluteUrlConverter built with the attribute's
 * IsJsonArray mode.
 */
using System.Linq;
using System.Text.Json.Serialization.Metadata;
using System.Text.Json.Serialization;
using RenneVik.Attributes;

namespace System.Text.Json.Serialization.Metadata
{
    /// <summary>
    /// 注册图片路径合同处理器
    /// </summary>
    public class AbsoluteUrlContractResolver
       : DefaultJsonTypeInfoResolver
    {
        /// <summary>
        /// GetTypeInfo
        /// </summary>
        /// <param name="type"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public override JsonTypeInfo GetTypeInfo(
             Type type,
             JsonSerializerOptions options)
        {
            var typeInfo = base.GetTypeInfo(type, options);
            foreach (var property in typeInfo.Properties)
            {
                // Inherited attributes are included; a type with no properties leaves the loop
                // empty.
                var attrs = property.AttributeProvider?.GetCustomAttributes(typeof(ImageAbsoluteUrlAttribute), true);
                var attr = attrs?.FirstOrDefault() as ImageAbsoluteUrlAttribute;
                if (attr != null)
                {
                    // Assigning CustomConverter replaces any converter the property already had;
                    // unlike the Json.NET resolver, nothing is combined.
                    property.CustomConverter = new ImageAbsoluteUrlConverter(attr.IsJsonArray);
                }
            }
            return typeInfo;
        }
    }
}
