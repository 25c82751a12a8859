namespace RenneVik;


/// <summary>
/// 主键Id类型接口
/// </summary>
public interface IBaseId : IEntity
{
    /// <summary>
    /// 实体唯一主键
    /// </summary>
    [DisplayName("主键Id")]
    [Display(Name = "主键Id", Description = "雪花算法生成的全局唯一标识")]
    long Id { get; set; }
}
