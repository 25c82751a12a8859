namespace RenneVik;





/// <summary>
/// 分页数据
/// </summary>
public interface IPagedList:IEntity
{
    /// <summary>
    /// 当前页码
    /// </summary>
    int Page { get; set; }
    /// <summary>
    /// Records per page. TotalPages, HasPrevPage and HasNextPage are read-only values derived from
    /// Page, PageSize and Total.
    /// </summary>
    int PageSize { get; set; }
    /// <summary>
    /// 总记录数
    /// </summary>
    int Total { get; set; }

    /// <summary>
    /// 计算总页数
    /// </summary>
    int TotalPages { get;  }

    /// <summary>
    /// 是否有上一页
    /// </summary>
    bool HasPrevPage { get;  }

    /// <summary>
    /// 是否有下一页
    /// </summary>
    bool HasNextPage { get; }
}
