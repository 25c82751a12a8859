namespace RenneVik;





/// <summary>
/// 参建公司名称接口
/// </summary>
public interface IOwnerName: IEntity
{

    /// <summary>
    /// 企业名称
    /// </summary>
    [DisplayName("企业名称")]
    [Display(Name = "企业名称")]
    string OwnerName { get; set; }
}
