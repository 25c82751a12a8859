using System.ComponentModel;
using DisplayAttribute = System.ComponentModel.DataAnnotations.DisplayAttribute;

namespace RenneVik;

/// <inheritdoc cref="IdName{TId}"/>
public class IdName : IdName<long> { }

/// <inheritdoc />
[Serializable]
public class IdName<TId> : IEntity
{
    /// <summary>
    /// ID
    /// </summary>
    [Display(Name = "对象 ID")]
    [DisplayName("对象 ID")]
    public virtual TId Id { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    [Display(Name = "对象名称")]
    [DisplayName("对象名称")]
    public virtual string Name { get; set; }
}
