namespace RenneVik;







/// <summary>
/// 班组名称接口
/// </summary>
public interface ITeamName : IEntity
{
    /// <summary>
    /// 班组名称
    /// </summary>
    [DisplayName("班组名称")]
    [Display(Name = "班组名称")]
    string TeamName { get; set; }
}
