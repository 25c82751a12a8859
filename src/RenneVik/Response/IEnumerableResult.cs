namespace RenneVik.Response;

/// <summary>
/// 枚举类型数据响应结果
/// </summary>
/// <typeparam name="TEnumerable"></typeparam>
[Serializable]
public class IEnumerableResult<TEnumerable> : IEntity
{
    /// <summary>
    /// 数据
    /// </summary>
    public virtual TEnumerable Items { get; set; }
}
