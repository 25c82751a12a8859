namespace RenneVik;

/// <summary>
/// 参建公司Id接口
/// </summary>
public interface ICorpId : IEntity
{
    /// <summary>
    /// 参建公司 Id
    /// </summary>
    [DisplayName("参建公司 Id")]
    [Display(Name = "参建公司 Id")]
    long CorpId { get; set; }
}
