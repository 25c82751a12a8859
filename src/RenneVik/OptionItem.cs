using System.ComponentModel;
using DisplayAttribute = System.ComponentModel.DataAnnotations.DisplayAttribute;

namespace RenneVik;

/// <summary>
/// 选项项
/// </summary>
[Serializable]
public class OptionItem : IHierarchy<OptionItem>, ICode
{
    /// <summary>
    /// 选项项ID
    /// </summary>
    [Display(Name = "Id")]
    [DisplayName("机构Id")]
    public virtual long Id { get; set; }

    /// <summary>
    /// 选项项编码
    /// </summary>
    [Display(Name = "编码")]
    [DisplayName("编码")]
    public virtual string Code { get; set; }

    /// <summary>
    /// 选项项名称
    /// </summary>
    [Display(Name = "名称")]
    [DisplayName("名称")]
    public virtual string Name { get; set; }

    /// <summary>
    /// 父级选项项ID
    /// </summary>
    [Display(Name = "父级Id")]
    [DisplayName("父级Id")]
    public virtual long ParentId { get; set; }

    /// <summary>
    /// 子项集合
    /// </summary>
    [Display(Name = "子项集合")]
    [DisplayName("子项集合")]
    public virtual List<OptionItem> Children { get; set; }

    /// <inheritdoc />
    public bool HasChildren => Children.HasVal();
}
