namespace RenneVik.Attributes;

/// <summary>
/// 图片绝对路径特性：序列化时转为绝对路径，反序列化时转为相对路径
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public class ImageAbsoluteUrlAttribute : Attribute
{
    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="isJsonArray">多个图片是否以 JSON 数组保存（否则以逗号分隔）</param>
    public ImageAbsoluteUrlAttribute(bool isJsonArray)
    {
        IsJsonArray = isJsonArray;
    }

    /// <summary>
    /// 多个图片是否以 JSON 数组保存
    /// </summary>
    public bool IsJsonArray { get; }
}
