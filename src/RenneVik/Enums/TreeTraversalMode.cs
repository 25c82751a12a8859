namespace RenneVik.Enums;

/// <summary>
/// 树遍历方式
/// </summary>
public enum TreeTraversalMode
{
    /// <summary>
    /// 递归
    /// </summary>
    Recursive,

    /// <summary>
    /// 深度优先（栈）
    /// </summary>
    DepthFirstStack,

    /// <summary>
    /// 广度优先（队列）
    /// </summary>
    BreadthFirstQueue,

    /// <summary>
    /// Linq
    /// </summary>
    Linq,
}
