/*
 * Lets properties typed as IEnumerable<T> be read and written by sending them to concrete types.
 * CanConvert accepts only the generic IEnumerable<T> interface itself. Read builds List<T> from
 * the same type arguments and hands the reader back to the serializer. Write hands the value back
 * with the same options.
 */
using System.Collections;

namespace System.Text.Json.Serialization;

/// <summary>
/// IEnumerable类型JSON转换器
/// </summary>
public class IEnumerableConverter : JsonConverter<IEnumerable>
{
    /// <summary>
    /// 判断是否可以转换指定类型
    /// </summary>
    /// <param name="typeToConvert">要转换的类型</param>
    /// <returns>如果可以转换返回true，否则返回false</returns>
    public override bool CanConvert(Type typeToConvert)
    {
        return typeToConvert.IsGenericType &&
               typeToConvert.GetGenericTypeDefinition() == typeof(IEnumerable<>);
    }

    /// <summary>
    /// 从JSON读取IEnumerable值
    /// </summary>
    /// <param name="reader">JSON读取器</param>
    /// <param name="typeToConvert">要转换的类型</param>
    /// <param name="options">JSON序列化选项</param>
    /// <returns>转换后的IEnumerable值</returns>
    public override IEnumerable? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // For IEnumerable<int> this yields List<int>. Because List<int> is not IEnumerable<>
        // itself, CanConvert rejects it, and the nested call does not come back to this converter.
        var ctorType = typeof(List<>).MakeGenericType(typeToConvert.GenericTypeArguments);
        if (typeToConvert.GetGenericTypeDefinition() == typeof(IDictionary<,>))
            ctorType = typeof(Dictionary<,>).MakeGenericType(typeToConvert.GenericTypeArguments);
#pragma warning disable IL2026 // Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code
        // The reader is passed by ref, so the nested call leaves it on the collection's last
        // token, as a converter's Read must.
        return (IEnumerable?)JsonSerializer.Deserialize(ref reader, ctorType, options);
#pragma warning restore IL2026 // Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code
    }

    /// <summary>
    /// 将IEnumerable值写入JSON
    /// </summary>
    /// <param name="writer">JSON写入器</param>
    /// <param name="value">要写入的IEnumerable值</param>
    /// <param name="options">JSON序列化选项</param>
    public override void Write(Utf8JsonWriter writer, IEnumerable value, JsonSerializerOptions options)
    {
#pragma warning disable IL2026 // Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code
        JsonSerializer.Serialize(writer, value, options);
#pragma warning restore IL2026 // Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code
    }
}
