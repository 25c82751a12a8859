namespace RenneVik.Enums;

/// <summary>
/// 多个过滤条件关联符
/// </summary>
public enum FilterLogic
{
    /// <summary>
    /// 并且
    /// </summary>
    And,

    /// <summary>
    /// 或者
    /// </summary>
    Or,
}
