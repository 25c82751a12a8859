namespace RenneVik;

/// <inheritdoc />
[Serializable]
public abstract class BaseFilter : IEntity
{
    /// <summary>
    /// 搜索条件（支持跨字段或多字段搜索）
    /// </summary>
    public virtual Search Search { get; set; }

    /// <summary>
    /// 搜索关键字（与列表字段进行模糊匹配）
    /// </summary>
    public virtual string Keyword { get; set; }

    /// <summary>
    /// 过滤条件
    /// </summary>
    public Filter Filter { get; set; }
}
