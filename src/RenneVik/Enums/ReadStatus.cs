namespace RenneVik.Enums;

/// <summary>
/// 阅读状态
/// </summary>
public enum ReadStatus
{
}
