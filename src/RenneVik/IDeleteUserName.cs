namespace RenneVik;





/// <summary>
/// 删除人姓名
/// </summary>
public interface IDeleteUserName : IEntity
{
    /// <summary>
    /// 删除人姓名
    /// </summary>
    [DisplayName("删除人姓名")]
    [Display(Name = "删除人姓名")]
    string DeleteUserName { get; set; }
}
