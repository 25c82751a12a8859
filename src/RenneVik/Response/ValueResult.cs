namespace RenneVik.Response;

/// <summary>
/// 单值响应结果
/// </summary>
[Serializable]
public class ValueResult<TValue> : IEntity
{
    /// <summary>
    /// 数据
    /// </summary>
    public TValue Value { get; set; }
}

/// <summary>
/// 单值响应结果
/// </summary>
[Serializable]
public class ValueResult : ValueResult<object>
{
}
