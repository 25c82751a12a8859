namespace RenneVik;

/// <summary>
/// 标头名称
/// </summary>
public static class DefaultHeaderNames
{
    /// <summary>
    /// 标头源请求地址名称
    /// </summary>
    public const string OriginRequestUrl = "Origin-Request-Url";

    /// <summary>
    /// 标头名称 Area-Code 
    /// </summary>
    public const string AreaCode = "Area-Code";


    /// <summary>
    /// 标头名称 RequestBatchNo
    /// </summary>
    public const string RequestBatchNo = "BatchNo";

    /// <summary>
    /// 标头名称 Token
    /// </summary>
    public const string RequestToken = "Token";

    /// <summary>
    /// 标头名称 Version
    /// </summary>
    public const string ClientVersion = "Version";

    /// <summary>
    /// 标头名称 ClientType
    /// </summary>
    public const string ClientType = "ClientType";

    /// <summary>
    ///  标头名称 AppType
    /// </summary>
    public const string AppType = "AppType";

    /// <summary>
    /// X-Real-IP
    /// </summary>
    public const string RealIP = "X-Real-IP";

    /// <summary>
    /// X-Forwarded-For
    /// </summary>
    public const string ForwardedFor = "X-Forwarded-For";
}
