namespace RenneVik.Response;

/// <summary>
/// 验证码编码响应结构
/// </summary>
[Serializable]
public class CaptchaResponse : IResponse
{
    /// <summary>
    /// 主键Id
    /// </summary>
    public virtual string Id { get; set; }

    /// <summary>
    /// 验证码Base64文本
    /// </summary>
    public virtual string Image { get; set; }
}
