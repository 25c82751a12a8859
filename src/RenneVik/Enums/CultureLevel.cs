namespace RenneVik.Enums;

/// <summary>
/// 文化程度
/// </summary>
public enum CultureLevel
{
}
