namespace RenneVik.Enums;

/// <summary>
/// 政治面貌
/// </summary>
public enum PoliticalStatus
{
}
