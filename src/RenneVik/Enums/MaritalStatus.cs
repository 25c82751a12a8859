namespace RenneVik.Enums;

/// <summary>
/// 婚姻状况
/// </summary>
public enum MaritalStatus
{
}
