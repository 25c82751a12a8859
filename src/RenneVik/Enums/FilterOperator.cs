namespace RenneVik.Enums;

/// <summary>
/// 过滤操作符
/// </summary>
public enum FilterOperator
{
}
