using RenneVik.Enums;

namespace RenneVik;

/// <inheritdoc />
[Serializable]
public class Filter : IEntity
{
    /// <summary>
    /// 多个过滤条件关联符（包括：and（并且）、or（或者））
    /// </summary>
    public FilterLogic? Logic { get; set; }

    /// <summary>
    /// 子过滤条件
    /// </summary>
    public IEnumerable<Filter> Filters { get; set; }

    /// <summary>
    /// 关联字段的属性名称（必须是类的属性名称）
    /// </summary>
    public string Field { get; set; }

    /// <summary>
    /// 过滤操作符
    /// </summary>
    public FilterOperator? Operator { get; set; }

    /// <summary>
    /// 值，与关联字段的属性类型比较匹配，支持类型强制转换
    /// </summary>
    public object Value { get; set; }
}
