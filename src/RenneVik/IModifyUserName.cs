namespace RenneVik;






/// <summary>
/// 修改者姓名
/// </summary>
public interface IModifyUserName : IEntity
{

    /// <summary>
    /// 修改者姓名
    /// </summary>
    [DisplayName("修改者姓名")]
    [Display(Name = "修改者姓名")]
    string ModifyUserName { get; set; }
}
