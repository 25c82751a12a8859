namespace RenneVik.Enums;

/// <summary>
/// 性别
/// </summary>
public enum Gender
{
}
