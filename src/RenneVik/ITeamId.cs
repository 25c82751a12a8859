namespace RenneVik;





/// <summary>
/// 班组Id接口
/// </summary>
public interface ITeamId : IEntity
{
    /// <summary>
    /// 班组Id
    /// </summary>
    [DisplayName("班组 Id")]
    [Display(Name = "班组 Id")]
    long TeamId { get; set; }
}
