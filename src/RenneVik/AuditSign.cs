namespace RenneVik;

/// <summary>
/// 审核签名
/// </summary>
public class AuditSign : IEntity
{
    /// <summary>
    /// 审核顺序
    /// </summary>
    [Display(Name = "审核顺序"), DisplayName("审核顺序")]
    public virtual int Sequence { get; set; }

    /// <summary>
    /// 签名图片
    /// </summary>
    [System.ComponentModel.DisplayName("签名图片"), Attributes.ImageAbsoluteUrl(true)]
    [Display(Name = "签名图片", Description = "签名图片路径 URL")]
    public virtual string? Sign { get; set; }
}
