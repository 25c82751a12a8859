namespace RenneVik.Enums;

/// <summary>
/// 外键规则
/// </summary>
public enum ForeignKeyRule
{
    /// <summary>
    /// NO ACTION
    /// </summary>
    NoAction,

    /// <summary>
    /// CASCADE
    /// </summary>
    Cascade,
}
