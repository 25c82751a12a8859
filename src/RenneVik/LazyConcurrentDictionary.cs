/*
 * Wraps a ConcurrentDictionary of Lazy values. When threads race in GetOrAdd on one key, only the
 * stored Lazy is ever evaluated, so the factory runs once per key.
 */
using System.Collections.Concurrent;

namespace RenneVik;

/// <summary>
/// 懒加载并发字典，确保线程安全的同时支持惰性初始化。
/// </summary>
public class LazyConcurrentDictionary<TKey, TValue> : IEntity
{
    /// <summary>
    /// 获取内部存储的键值对字典。
    /// </summary>
    public ConcurrentDictionary<TKey, Lazy<TValue>> Items { get; private set; }

    /// <summary>
    /// 初始化一个新的懒加载并发字典实例。
    /// </summary>
    public LazyConcurrentDictionary()
    {
        Items = [];
    }

    /// <summary>
    /// 获取指定键的值，如果不存在则使用工厂方法创建并添加。
    /// </summary>
    public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory)
    {
        // With ExecutionAndPublication a factory exception is cached, so later reads of that key
        // rethrow it until Clear removes the entry.
        return Items.GetOrAdd(key, k => new Lazy<TValue>(() => valueFactory(k), LazyThreadSafetyMode.ExecutionAndPublication)).Value;
    }

    /// <summary>
    /// 尝试获取指定键对应的值。
    /// </summary>
    public bool TryGetValue(TKey key, out TValue value)
    {
        value = default;
        bool found = Items.TryGetValue(key, out var lazyValue);
        if (found)
        {
            value = lazyValue.Value;
        }

        return found;
    }

    /// <summary>
    /// 清除字典中的所有键值对。
    /// </summary>
    public void Clear()
    {
        Items.Clear();
    }
}
