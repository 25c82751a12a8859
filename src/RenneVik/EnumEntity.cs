namespace RenneVik;

/// <inheritdoc />
[Serializable]
public class EnumEntity : IEntity
{
    /// <summary>
    /// 枚举项值
    /// </summary>
    public int Value { get; set; }

    /// <summary>
    /// 枚举项说明
    /// </summary>
    public string Describe { get; set; } = string.Empty;

    /// <summary>
    /// 枚举项主题
    /// </summary>
    public string Theme { get; set; } = string.Empty;

    /// <summary>
    /// 枚举项名称
    /// </summary>
    public string Name { get; set; } = string.Empty;
}
