namespace RenneVik;



/// <summary>
/// 同步标记接口
/// </summary>
public interface ISynchronousItem : IEntity
{
    /// <summary>
    /// 是否为从外部同步过来的数据
    /// </summary>
    [DisplayName("是否为从外部同步过来的数据")]
    [Display(Name = "是否为从外部同步过来的数据")]
    bool IsSynchronous { get; set; }
}
