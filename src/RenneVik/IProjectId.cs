namespace RenneVik;






/// <summary>
/// 项目Id
/// </summary>
public interface IProjectId:IEntity
{
    /// <summary>
    /// 项目Id
    /// </summary>
    [DisplayName("项目Id")]
    [Display(Name = "项目Id")]
    long ProjectId { get; set; }
}
