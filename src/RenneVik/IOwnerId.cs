namespace RenneVik;


/// <summary>
/// 公司Id
/// </summary>
public interface IOwnerId:IEntity
{
    /// <summary>
    /// 企业 Id
    /// </summary>
    [DisplayName("企业 Id")]
    [Display(Name = "企业 Id")]
    long OwnerId { get; set; }
}
