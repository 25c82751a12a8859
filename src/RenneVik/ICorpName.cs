namespace RenneVik;





/// <summary>
/// 参建公司名称接口
/// </summary>
public interface ICorpName: IEntity
{
    /// <summary>
    /// 企业名称
    /// </summary>
    [DisplayName("参建公司名称")]
    [Display(Name = "参建公司名称")]
    string CorpName { get; set; }
}
