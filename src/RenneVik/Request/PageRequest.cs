/*
 * Holds paging and sorting input for list queries. Page and Size each share one backing field with
 * a write-only alias, so callers may send either "page" or "pageNo" and either "size" or
 * "pageSize". Only the readable names come back out when the object is serialized.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace RenneVik.Request;

/// <summary>
/// 分页请求参数
/// </summary>
[Serializable]
public class PageRequest : BaseFilter
{
    /// <summary>
    /// Defaults to page 1 when neither Page nor PageNo is set. Both properties write to this field.
    /// </summary>
    private int _page = 1;
    /// <summary>
    /// Defaults to 20 rows when neither Size nor PageSize is set. Both properties write to this
    /// field.
    /// </summary>
    private int _size = 20;

    /// <summary>
    /// 页码
    /// </summary>
    [DataValidation(ValidationTypes.Numeric)]
    [Required(ErrorMessage = "{0}不能为空")]
    [JsonProperty(PropertyName = "page")]
    [JsonPropertyName("page")]
    [DisplayName("页码")]
    [Display(Name = "页码")]
    public virtual int Page
    {
        get { return this._page; }
        set { this._page = value; }
    }
    /// <summary>
    /// 页码
    /// </summary>
    [JsonProperty(PropertyName = "pageNo")]
    [JsonPropertyName("pageNo")]
    [DisplayName("页码")]
    [Display(Name = "页码")]
    public virtual int PageNo
    {
        // Whichever of Page or PageNo is set last wins. For example, {"page":3,"pageNo":5} leaves
        // Page at 5.
        set { this._page = value; }
    }

    /// <summary>
    /// 页大小
    /// </summary>
    [DataValidation(ValidationTypes.Numeric)]
    [Required(ErrorMessage = "{0}不能为空")]
    [JsonProperty(PropertyName = "size")]
    [JsonPropertyName("size")]
    [DisplayName("页大小")]
    [Display(Name = "页大小")]
    public virtual int Size
    {
        get { return this._size; }
        set { this._size = value; }
    }

    /// <summary>
    /// 页大小
    /// </summary>
    [JsonProperty(PropertyName = "pageSize")]
    [JsonPropertyName("pageSize")]
    [DisplayName("页大小")]
    [Display(Name = "页大小")]
    public virtual int PageSize
    {
        // Overwrites anything Size stored, and the value is kept as given with no clamping, so 0
        // or a negative number passes through.
        set { this._size = value; }
    }

    /// <summary>
    /// 排序字段
    /// </summary>
    [DisplayName("排序字段")]
    [Display(Name = "排序字段")]
    public virtual string Field { get; set; }

    /// <summary>
    /// 排序方向
    /// </summary>
    [DisplayName("排序方向")]
    [Display(Name = "排序方向")]
    public virtual string Order { get; set; }

    /// <summary>
    /// 降序排序标识
    /// </summary>
    [DisplayName("降序排序标识")]
    [Display(Name = "降序排序标识")]
    public virtual string DescStr { get; set; } = "descending";
}
