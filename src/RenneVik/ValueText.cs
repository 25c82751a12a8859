using System;

namespace RenneVik;

/// <summary>
/// 值_文本
/// </summary>
[Serializable()]
public class ValueText<TValue, TText> : IEntity
{
    public virtual TValue Value { get; set; }
    public virtual TText Text { get; set; }
}

/// <summary>
/// 值_文本
/// </summary>
public class ValueText<TValue>
{
    /// <summary>
    /// Unlike the two-argument form, this is not an IEntity and not marked Serializable.
    /// </summary>
    public virtual TValue Value { get; set; }
    public virtual string Text { get; set; }
}

/// <summary>
/// 值_文本(默认Int类型)
/// </summary>
public class ValueText : ValueText<int> { }
