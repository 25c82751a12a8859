using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using RenneVik.Enums;

namespace RenneVik;






/// <summary>
/// 政治面貌
/// </summary>
public interface IPoliticalStatus : IEntity
{
    /// <summary>
    /// 政治面貌
    /// </summary>
    [DisplayName("政治面貌")]
    [Display(Name = "政治面貌")]
    PoliticalStatus PoliticalStatus { get; set; }
}
