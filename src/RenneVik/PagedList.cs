/*
 * Holds one page of items with its page number, page size and total count, and derives the page
 * count and the previous/next flags from them. The full constructor normalizes its inputs: a
 * negative size becomes 0, a page below 1 becomes 1, and a page past the last one is pulled back
 * to it.
 */
using System.ComponentModel;
using DisplayAttribute = System.ComponentModel.DataAnnotations.DisplayAttribute;

namespace RenneVik;

/// <inheritdoc />
[Serializable]
public class PagedList<TItem> : IPagedList<TItem>
{
    /// <inheritdoc />
    public PagedList()
    {
        Items = [];
    }

    /// <inheritdoc />
    public PagedList(IEnumerable<TItem> items, int total, int page, int size)
    {
        // A List argument is kept as it is rather than copied. Other sequences are materialized,
        // and null throws.
        Items = items as List<TItem> ?? items?.ToList() ?? throw new ArgumentNullException(nameof(items));
        Total = total;
        PageSize = Math.Max(size, 0);
        Page = page < 1 ? 1 : page;

        // 当前页大于总页数，强制设置为最后一页
        var totalPages = TotalPages == 0 ? 1 : TotalPages;
        // For example, a total of 25 with size 10 gives 3 pages, so page 5 becomes 3. With size 0
        // or total 0 there are 0 pages, and the page clamps to 1.
        if (Page > totalPages)
        {
            Page = totalPages;
        }
    }

    /// <inheritdoc />
    [DisplayName("页码")]
    [Display(Name = "页码")]
    public virtual int Page { get; set; } = 1;

    /// <inheritdoc />
    [DisplayName("页容量")]
    [Display(Name = "页容量")]
    public virtual int PageSize { get; set; }

    /// <inheritdoc />
    [DisplayName("总条数")]
    [Display(Name = "总条数")]
    public virtual int Total { get; set; }

    /// <inheritdoc />
    [DisplayName("总页数")]
    [Display(Name = "总页数")]
    public virtual int TotalPages => PageSize <= 0 ? 0 : (int)Math.Ceiling((double)Total / PageSize);

    /// <inheritdoc />
    [DisplayName("是否有上一页")]
    [Display(Name = "是否有上一页")]
    public virtual bool HasPrevPage => Page > 1 && TotalPages > 0;

    /// <inheritdoc />
    [DisplayName("是否有下一页")]
    [Display(Name = "是否有下一页")]
    public virtual bool HasNextPage => Page < TotalPages && TotalPages > 0;

    /// <inheritdoc />
    [DisplayName("当前页集合")]
    [Display(Name = "当前页集合")]
    public virtual List<TItem> Items { get; set; }

    /// <summary>
    /// 根据页容量获取空的分页数据集
    /// </summary>
    /// <param name="size">页容量，默认为0</param>
    /// <returns></returns>
    public static PagedList<TItem> Empty(int size = 0)
    {
        return new PagedList<TItem>([], 0, 1, size);
    }
}
