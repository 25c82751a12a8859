namespace RenneVik;

/// <inheritdoc />
[Serializable]
public class KeyValue : KeyValue<string, string>
{
}

/// <typeparam name="TValue">值类型</typeparam>
[Serializable]
public class KeyValue<TValue> : KeyValue<string, TValue>
{

}

/// <typeparam name="TKey">键类型</typeparam>
/// <typeparam name="TValue">值类型</typeparam>
[Serializable]
public class KeyValue<TKey, TValue> : IEntity
{
    /// <summary>
    /// 键
    /// </summary>
    public virtual TKey Key { get; set; }

    /// <summary>
    /// 值
    /// </summary>
    public virtual TValue Value { get; set; }
}
