using RenneVik.Enums;

namespace RenneVik;






/// <summary>
/// 文化程度
/// </summary>
public interface ICultureLevel : IEntity
{
    /// <summary>
    /// 文化程度
    /// </summary>
    [DisplayName("文化程度")]
    [Display(Name = "文化程度")]
    CultureLevel CultureLevel { get; set; }
}
