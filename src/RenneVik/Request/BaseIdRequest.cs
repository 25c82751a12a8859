namespace RenneVik.Request;

/// <summary>
/// Id标识的请求参数
/// </summary>
[Serializable]
public abstract class BaseIdRequest : IBaseId, IRequest
{
    /// <summary>
    /// 主键Id
    /// </summary>
    [Required(ErrorMessage = "{0} 不能为空")]
    [DataValidation(ValidationTypes.Numeric)]
    [DisplayName("Id")]
    [Display(Name = "Id")]
    public virtual long Id { get; set; }
}
