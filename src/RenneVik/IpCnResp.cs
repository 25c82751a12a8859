namespace RenneVik;

/// <inheritdoc />
[Serializable]
public class IpCnResp : IEntity
{
    /// <summary>
    /// IP地址（来自数据源信息接口返回的IP地址，根据不同的平台会有不同值）
    /// </summary>
    public string Ip { get; set; }

    /// <summary>
    /// IP归属地详细地址（详细地址）
    /// </summary>
    public string Address { get; set; }
}
