using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using RenneVik.Enums;

namespace RenneVik;






/// <summary>
/// 阅读状态
/// </summary>
public interface IReadStatus : IEntity
{
    /// <summary>
    /// 阅读状态
    /// </summary>
    [DisplayName("阅读状态")]
    [Display(Name = "阅读状态")]
    ReadStatus ReadStatus { get; set; }
}
