/*
 * Declares an integer sort position; its description says smaller values appear first.
 */
using System.ComponentModel.DataAnnotations;

namespace RenneVik;




/// <summary>
/// 排序类型接口
/// </summary>
public interface IOrder : IEntity
{
    [DisplayName("排序序号")]
    [Display(Name = "排序序号", Description = "控制显示顺序的整数值（越小越靠前）")]
    int Order { get; set; }
}
