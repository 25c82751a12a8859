namespace RenneVik.Request;

using RenneVik.Response;

/// <summary>
/// 基础同步请求参数
/// </summary>
[Serializable]
public class SyncRequest<TData> : ISyncRequest<TData>
{
    /// <summary>
    /// Id主键
    /// </summary>
    public virtual long Id { get; set; }

    /// <summary>
    /// 同步库表名
    /// </summary>
    public virtual string TableName { get; set; }

    /// <summary>
    /// 对象Id
    /// </summary>
    public virtual long BusinessId { get; set; }

    /// <summary>
    /// 结果消息Id
    /// </summary>
    public virtual string ResultEventId { get; set; }

    /// <summary>
    /// 是否已删除
    /// </summary>
    public virtual bool IsDeleted { get; set; }

    /// <summary>
    /// 对象数据
    /// </summary>
    public virtual TData Data { get; set; }
}
