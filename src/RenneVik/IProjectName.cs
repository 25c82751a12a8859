namespace RenneVik;





/// <summary>
/// 项目名称
/// </summary>
public interface IProjectName: IEntity
{
    /// <summary>
    /// 项目名称
    /// </summary>
    [DisplayName("项目名称")]
    [Display(Name = "项目名称")]
    string ProjectName { get; set; }
}
