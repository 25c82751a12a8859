using System.ComponentModel;
using DisplayAttribute = System.ComponentModel.DataAnnotations.DisplayAttribute;

namespace RenneVik;

/// <inheritdoc />
public class Hierarchy : IdName, IHierarchy<Hierarchy>
{
    /// <inheritdoc />
    [Display(Name = "父Id")]
    [DisplayName("父Id")]
    public virtual long ParentId { get; set; }

    /// <inheritdoc />
    [Display(Name = "子项列表")]
    [DisplayName("子项列表")]
    public virtual List<Hierarchy> Children { get; set; }

    /// <inheritdoc />
    [Display(Name = "是否有子项")]
    [DisplayName("是否有子项")]
    public virtual bool HasChildren => Children is not null && Children.HasVal();
}
