namespace RenneVik;






/// <summary>
/// 层级结构模型
/// </summary>
public interface IHierarchy : IName, IEntity,IBaseId 
{
    /// <summary>
    /// 父级标识
    /// </summary>
    [DisplayName("父Id")]
    [Display(Name = "父Id")]
    long ParentId { get; set; }
}

/// <summary>
/// 层级结构模型
/// </summary>
public interface IHierarchy<T> : IHierarchy, IName, IEntity,IBaseId
    where T : IHierarchy<T>
{
    /// <summary>
    /// 子项
    /// </summary>
    [DisplayName("子项列表")]
    [Display(Name = "子项列表")]
    List<T> Children { get; set; }

    /// <summary>
    /// 是否有子项
    /// </summary>
    [DisplayName("是否有子项")]
    [Display(Name = "是否有子项")]
    bool HasChildren { get; }
}
