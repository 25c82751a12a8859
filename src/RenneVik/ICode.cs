namespace RenneVik;





/// <summary>
/// 编码类型接口
/// </summary>
public interface ICode : IEntity
{

    /// <summary>
    /// 实体编码
    /// </summary>
    [DisplayName("业务编码")]
    [Display(Name = "业务编码", Description = "实体的业务唯一标识符")]
    [MaxLength(64)]
    string Code { get; set; }
}
