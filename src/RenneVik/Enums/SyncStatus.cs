namespace RenneVik.Enums;

/// <summary>
/// 同步状态
/// </summary>
public enum SyncStatus
{
}
