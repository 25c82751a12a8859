namespace RenneVik;



/// <summary>
/// Gps接口
/// </summary>
public interface IGps : IEntity
{
    /// <summary>
    /// 经度
    /// </summary>
    [DisplayName("经度")]
    [Display(Name = "经度", Description = "地理位置东西方向坐标")]
    double Longitude { get; set; }

    /// <summary>
    /// 纬度
    /// </summary>
    [DisplayName("纬度")]
    [Display(Name = "纬度", Description = "地理位置南北方向坐标")]
    double Latitude { get; set; }
}
