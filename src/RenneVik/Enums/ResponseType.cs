namespace RenneVik.Enums;

/// <summary>
/// 响应类型
/// </summary>
public enum ResponseType
{
    /// <summary>
    /// 成功结果
    /// </summary>
    SuccessResult,

    /// <summary>
    /// 异常
    /// </summary>
    Exception,
}
