using RenneVik.Enums;

namespace RenneVik;




/// <summary>
/// 性别接口
/// </summary>
public interface IGender : IEntity
{
    /// <summary>
    /// 性别
    /// </summary>
    [DisplayName("性别")]
    [Display(Name = "性别")]
    Gender Gender { get; set; }
}
