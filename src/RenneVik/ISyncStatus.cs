using System.ComponentModel.DataAnnotations;
using RenneVik.Enums;

namespace RenneVik;




/// <summary>
/// 网联状态接口
/// </summary>
public interface ISyncStatus : IEntity
{
    /// <summary>
    /// The value is the SyncStatus enum from RenneVik.Enums.
    /// </summary>
    SyncStatus SyncStatus { get; set; }
}
