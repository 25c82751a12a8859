/*
 * Declares a long tenant id; unlike most interfaces here, it does not extend IEntity.
 */
namespace RenneVik;

/// <summary>
/// 租户Id
/// </summary>
public interface ITenantId
{
    [DisplayName("租户Id")]
    [Display(Name = "租户Id")]
    long TenantId { get; set; }
}
