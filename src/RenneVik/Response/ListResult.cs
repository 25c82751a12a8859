namespace RenneVik.Response;

/// <summary>
/// 列表响应结果
/// </summary>
/// <typeparam name="TItem"></typeparam>
[Serializable]
public class ListResult<TItem> : IEnumerableResult<List<TItem>>
{
    /// <summary>
    /// 初始化响应结果
    /// </summary>
    public ListResult()
    {
    }

    /// <summary>
    /// 初始化响应结果
    /// </summary>
    /// <param name="items"></param>
    public ListResult(IEnumerable<TItem> items)
    {
        // A List argument is kept as the same instance rather than copied. A null argument leaves
        // Items null.
        Items = items as List<TItem> ?? items?.ToList();
    }
}
