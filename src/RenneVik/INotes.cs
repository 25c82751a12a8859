namespace RenneVik;




/// <summary>
/// 备注接口
/// </summary>
public interface INotes : IEntity
{

    /// <summary>
    /// 备注信息
    /// </summary>
    [DisplayName("备注")]
    [Display(Name = "备注", Description = "实体的附加说明和补充信息")]
    [MaxLength(2048)]
    string Notes { get; set; }
}
