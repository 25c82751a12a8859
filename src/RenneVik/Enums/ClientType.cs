namespace RenneVik.Enums;

/// <summary>
/// 客户端类型（由标头或 User-Agent 标记的文本构造）
/// </summary>
/// <param name="Value">客户端类型文本</param>
[Serializable]
public record ClientType(string Value)
{
    /// <inheritdoc />
    public override string ToString() => Value;
}
