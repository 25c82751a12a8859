namespace RenneVik.Request
{
    /// <summary>
    /// 同步请求接口
    /// </summary>
    /// <typeparam name="TData"></typeparam>
    public interface ISyncRequest<TData>:IRequest
    {
        /// <summary>
        /// 记录Id
        /// </summary>
        long Id { get; set; }

        /// <summary>
        /// 表名
        /// </summary>
        string TableName { get; set; }

        /// <summary>
        /// 业务 Id
        /// </summary>
        long BusinessId { get; set; }

        /// <summary>
        /// 请求事件
        /// </summary>
        string ResultEventId { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        TData Data { get; set; }
    }
}
