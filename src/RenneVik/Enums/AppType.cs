namespace RenneVik.Enums;

/// <summary>
/// 应用类型（由标头或 User-Agent 标记的文本构造）
/// </summary>
/// <param name="Value">应用类型文本</param>
[Serializable]
public record AppType(string Value)
{
    /// <inheritdoc />
    public override string ToString() => Value;
}
