namespace RenneVik;





/// <summary>
/// 创建者姓名
/// </summary>
public interface ICreateUserName : IEntity
{
    /// <summary>
    /// 创建者姓名
    /// </summary>
    [DisplayName("创建者姓名")]
    [Display(Name = "创建者姓名")]
    string CreateUserName { get; set; }

}
