/*
 * Reads IPagedList<T> members by deserializing them as PagedList<T> with the same type argument,
 * and writes any value through the serializer. CanConvert accepts only generic types that are
 * interfaces or abstract and whose definition is IPagedList<>. Concrete types fall to the
 * serializer's own handling.
 */
using RenneVik;

namespace System.Text.Json.Serialization;

/// <summary>
/// IPagedList类型JSON转换器
/// </summary>
public class IPagedListConverter : JsonConverter<object>
{
    /// <summary>
    /// 从JSON读取IPagedList值
    /// </summary>
    /// <param name="reader">JSON读取器</param>
    /// <param name="typeToConvert">要转换的类型</param>
    /// <param name="options">JSON序列化选项</param>
    /// <returns>转换后的IPagedList值</returns>
    public override object? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // For IPagedList<int> the target is PagedList<int>. The JSON must match that type's shape,
        // since no conversion happens here.
        var ctorType = typeof(PagedList<>).MakeGenericType(typeToConvert.GenericTypeArguments);
#pragma warning disable IL2026 // Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code
        return JsonSerializer.Deserialize(ref reader, ctorType, options);
#pragma warning restore IL2026 // Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code
    }

    /// <summary>
    /// 判断是否可以转换指定类型
    /// </summary>
    /// <param name="typeToConvert">要转换的类型</param>
    /// <returns>如果可以转换返回true，否则返回false</returns>
    public override bool CanConvert(Type typeToConvert)
    {
        if (typeToConvert.IsGenericType && (typeToConvert.IsInterface || typeToConvert.IsAbstract))
        {
            return typeToConvert.GetGenericTypeDefinition() == typeof(IPagedList<>);
        }

        return false;
    }

    /// <summary>
    /// 将IPagedList值写入JSON
    /// </summary>
    /// <param name="writer">JSON写入器</param>
    /// <param name="value">要写入的IPagedList值</param>
    /// <param name="options">JSON序列化选项</param>
    public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
    {
#pragma warning disable IL2026 // Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code
        // The value is passed as object, so the serializer uses its runtime type. A runtime type
        // is never an interface or abstract, so CanConvert declines it and this converter is not
        // entered again.
        JsonSerializer.Serialize(writer, value, options);
#pragma warning restore IL2026 // Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code
    }
}
