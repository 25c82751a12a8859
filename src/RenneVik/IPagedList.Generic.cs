namespace RenneVik;

/// <summary>
/// 分页数据
/// </summary>
public interface IPagedList<TItem>:IPagedList, IEntity
{
    /// <summary>
    /// Item 集合
    /// </summary>
    List<TItem> Items { get; set; }
}
