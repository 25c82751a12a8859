namespace RenneVik;






/// <summary>
/// 分类Id类型接口
/// </summary>
public interface ICategoryId : IEntity
{
    /// <summary>
    /// 实体所属分类唯一标识
    /// </summary>
    [DisplayName("分类标识")]
    [Display(Name = "分类标识", Description = "实体所属分类的唯一标识")]
    long CategoryId
    {
        // This is a long, the same width as the Id in IBaseId.
        get;
        set;
    }
}
