/*
 * Walks trees of IHierarchy<T> nodes, each with a long Id and an indexable Children list. It
 * flattens them in several orders and finds nodes, paths, parents and siblings by Id. The
 * flattening methods return lazy sequences from a single root. The lookup methods take a forest of
 * top-level nodes and search each tree in turn until one matches. Path searches underpin the
 * parent and node-with-parent queries, and FindSiblingNodes then looks the parent up again by Id.
 * A null root or forest gives an empty result, zero depth or null.
 */
#nullable enable
using RenneVik.Enums;

namespace RenneVik;

/// <summary>
/// 层级结构扁平化扩展方法
/// </summary>
public static class HierarchyExtensions
{
    /// <summary>
    /// 递归实现 - 直观但栈空间受限
    /// </summary>
    public static IEnumerable<T> FlattenRecursive<T>(this T root) where T : IHierarchy<T>
    {
        // Pre-order: a node, then each child's whole subtree from left to right. Each level of
        // depth adds one nested iterator, so a node at depth d passes through d iterators, and
        // very deep trees nest calls just as deeply.
        if (root is null)
        {
            yield break;
        }

        yield return root;

        if (root.Children is not null)
        {
            foreach (var child in root.Children)
            {
                foreach (var item in FlattenRecursive(child))
                {
                    yield return item;
                }
            }
        }
    }

    /// <summary>
    /// 栈实现 - 深度优先，适合大多数场景
    /// </summary>
    public static IEnumerable<T> FlattenDepthFirst<T>(this T root) where T : IHierarchy<T>
    {
        if (root is null)
        {
            yield break;
        }

        // Gives the same order as FlattenRecursive without nested iterators. For example, A with
        // children B and C, and D under B, yields A, B, D, C.
        var stack = new Stack<T>();
        stack.Push(root);

        while (stack.Count > 0)
        {
            var current = stack.Pop();
            yield return current;

            if (current.Children is not null)
            {
                // 逆序入栈保证正确的遍历顺序
                for (int i = current.Children.Count - 1; i >= 0; i--)
                {
                    // Pushing the children last to first makes the first child the next one
                    // popped.
                    stack.Push(current.Children[i]);
                }
            }
        }
    }

    /// <summary>
    /// 队列实现 - 广度优先，按层级输出
    /// </summary>
    public static IEnumerable<T> FlattenBreadthFirst<T>(this T root) where T : IHierarchy<T>
    {
        if (root is null)
        {
            yield break;
        }

        // Goes level by level, so the same tree yields A, B, C, D.
        var queue = new Queue<T>();
        queue.Enqueue(root);

        while (queue.Count > 0)
        {
            var current = queue.Dequeue();
            yield return current;

            if (current.Children is not null)
            {
                foreach (var child in current.Children)
                {
                    queue.Enqueue(child);
                }
            }
        }
    }

    /// <summary>
    /// LINQ实现 - 函数式风格，可能优化空间较大
    /// </summary>
    public static IEnumerable<T> FlattenLinq<T>(this T root) where T : IHierarchy<T>
    {
        // The null check on the root runs at call time, while children are expanded only as the
        // result is enumerated. The order matches FlattenRecursive.
        if (root == null)
        {
            return Enumerable.Empty<T>();
        }

        // 使用集合表达式简化数组创建
        T[] rootArray = [root];
        
        return rootArray.Concat(
            root.Children?.SelectMany(node => node.FlattenLinq()) ?? Enumerable.Empty<T>()
        );
    }

    /// <summary>
    /// 带层级返回的版本 - 返回(节点, 层级)元组
    /// </summary>
    public static IEnumerable<(T Node, int Level)> FlattenWithLevel<T>(this T root) where T : IHierarchy<T>
    {
        if (root is null)
        {
            yield break;
        }

        // The root is level 0, and each child is one level below its parent. The order is
        // pre-order, for example (A,0), (B,1), (D,2), (C,1).
        var stack = new Stack<(T Node, int Level)>();
        stack.Push((root, 0));

        while (stack.Count > 0)
        {
            var (current, level) = stack.Pop();
            yield return (current, level);

            if (current.Children is not null)
            {
                for (int i = current.Children.Count - 1; i >= 0; i--)
                {
                    stack.Push((current.Children[i], level + 1));
                }
            }
        }
    }

    /// <summary>
    /// 使用 TreeTraversalMode 枚举的扁平化方法
    /// </summary>
    public static IEnumerable<T> Flatten<T>(this T root, TreeTraversalMode mode = TreeTraversalMode.DepthFirstStack)
        where T : IHierarchy<T> => mode switch
        {
            // An unknown mode throws ArgumentOutOfRangeException as soon as Flatten is called,
            // before any enumeration. The selected method's sequence is itself lazy.
            TreeTraversalMode.Recursive => root.FlattenRecursive(),
            TreeTraversalMode.DepthFirstStack => root.FlattenDepthFirst(),
            TreeTraversalMode.BreadthFirstQueue => root.FlattenBreadthFirst(),
            TreeTraversalMode.Linq => root.FlattenLinq(),
            _ => throw new ArgumentOutOfRangeException(nameof(mode), $"不支持的遍历模式: {mode}")
        };

    /// <summary>
    /// 按层级分组的扁平化方法
    /// </summary>
    public static Dictionary<int, List<T>> FlattenByLevel<T>(this T root, TreeTraversalMode mode = TreeTraversalMode.DepthFirstStack)
        where T : IHierarchy<T> =>
        root.FlattenWithLevel()
            .GroupBy(x => x.Level)
            .ToDictionary(g => g.Key, g => g.Select(x => x.Node).ToList());

    /// <summary>
    /// 查找所有叶子节点
    /// </summary>
    public static IEnumerable<T> FindLeaves<T>(this T root) where T : IHierarchy<T>
    {
        if (root is null)
        {
            yield break;
        }

        // A node counts as a leaf when Children is null or empty. Leaves come out from left to
        // right, for example D then C for the tree above.
        var stack = new Stack<T>();
        stack.Push(root);

        while (stack.Count > 0)
        {
            var current = stack.Pop();

            // 检查是否为叶子节点（没有子节点或子节点列表为空）
            if (current.Children is null || current.Children.Count == 0)
            {
                yield return current;
            }
            else
            {
                // 非叶子节点继续遍历
                for (int i = current.Children.Count - 1; i >= 0; i--)
                {
                    stack.Push(current.Children[i]);
                }
            }
        }
    }

    /// <summary>
    /// 获取树的最大深度
    /// </summary>
    public static int GetMaxDepth<T>(this T root) where T : IHierarchy<T>
    {
        if (root is null)
        {
            return 0;
        }

        var stack = new Stack<(T Node, int Level)>();
        // Depth counts nodes, so a single root has depth 1 and a null root 0; the chain A, B, D
        // gives 3.
        stack.Push((root, 1));
        int maxDepth = 0;

        while (stack.Count > 0)
        {
            var (current, level) = stack.Pop();
            maxDepth = Math.Max(maxDepth, level);

            if (current.Children is not null)
            {
                // Children are pushed in forward order, because only the maximum matters here, not
                // the order of visits.
                foreach (var child in current.Children)
                {
                    stack.Push((child, level + 1));
                }
            }
        }

        return maxDepth;
    }

    /// <summary>
    /// 查找从根节点到目标节点的完整路径
    /// </summary>
    /// <typeparam name="T">实现 IHierarchy<T> 的类型</typeparam>
    /// <param name="trees">顶级节点集合（森林）</param>
    /// <param name="targetId">目标节点ID</param>
    /// <returns>从根节点到目标节点的完整路径</returns>
    public static List<T> FindNodePath<T>(this IEnumerable<T> trees, long targetId)
        where T : class, IHierarchy<T>
    {
        // Trees are tried in order, and the first one containing targetId wins; within a tree, the
        // first match in pre-order is used. The path runs from that tree's root down to the
        // target, for example [R, P, X].
        if (trees == null)
        {
            return [];
        }

        foreach (var tree in trees)
        {
            var path = FindPathInTree(tree, targetId);
            if (path.Count > 0)
            {
                return path;
            }
        }

        return [];
    }


    /// <summary>
    /// 迭代版本：使用栈实现非递归查找
    /// 更安全，避免深度树导致栈溢出
    /// </summary>
    public static List<T> FindNodePathIterative<T>(this IEnumerable<T> trees, long targetId)
        where T : class, IHierarchy<T>
    {
        if (trees == null)
        {
            return [];
        }

        foreach (var tree in trees)
        {
            // Returns the same path as FindNodePath, because both search in pre-order with
            // children from left to right.
            var path = FindPathIterative(tree, targetId);
            if (path.Count > 0)
            {
                return path;
            }
        }
        return [];
    }

    /// <summary>
    /// 查找目标节点及其父节点（只包含这两个节点）
    /// 这是 FindNodePath 的简化版本，只返回当前节点和父节点
    /// 如果是顶级节点，则只返回自身
    /// 如果节点不存在，返回空集合
    /// </summary>
    /// <typeparam name="T">实现 IHierarchy<T> 的类型</typeparam>
    /// <param name="trees">顶级节点集合（森林）</param>
    /// <param name="targetId">目标节点ID</param>
    /// <returns>包含当前节点和父节点的列表，最多两个元素</returns>
    public static List<T> FindNodeWithParent<T>(this IEnumerable<T> trees, long targetId) where T : class, IHierarchy<T>
    {
        // For example, a path [R, P, X] becomes [P, X], parent first. Short paths are returned
        // unchanged, so a top-level target gives [X] and a missing one gives [].
        var path = trees.FindNodePath(targetId);

        // 如果路径长度 <= 2，直接返回
        if (path.Count <= 2)
        {
            return path;
        }

        // 路径长度 > 2，只取最后两个节点（自身和父节点）
        return [path[^2], path[^1]];
    }

    /// <summary>
    /// 查找目标节点的上级节点（父节点、祖父节点等，按从直接父到顶级顺序）
    /// </summary>
    /// <typeparam name="T">实现 IHierarchy<T> 的类型</typeparam>
    /// <param name="trees">顶级节点集合（森林）</param>
    /// <param name="targetId">目标节点ID</param>
    /// <param name="includeRoot">是否包含根节点（树的顶端节点）</param>
    /// <returns>包含所有上级节点的列表，从直接父节点开始到（可选）根节点</returns>
    public static List<T> FindParentNodes<T>(this IEnumerable<T> trees, long targetId, bool includeRoot = true)
        where T : class, IHierarchy<T>
    {
        // The result is the path with the target removed, so it runs from the root first to the
        // direct parent last. For example, [R, P, X] gives [R, P], or [P] when includeRoot is
        // false. With includeRoot false, [R, X] gives an empty list, and a top-level target always
        // gives [].
        var pathNodes = trees.FindNodePath(targetId);

        if (pathNodes == null || pathNodes.Count == 0)
        {
            return [];
        }

        // 移除路径中最后一个节点（即目标节点自身）
        pathNodes.RemoveAt(pathNodes.Count - 1);

        // 如果不包含根节点，则移除路径中的第一个节点（根节点）
        if (!includeRoot && pathNodes.Count > 0)
        {
            pathNodes.RemoveAt(0);
        }

        return pathNodes;
    }

    /// <summary>
    /// 查找目标节点
    /// </summary>
    public static T? FindNodeById<T>(this IEnumerable<T> trees, long targetId)
    where T : class, IHierarchy<T>
    {
        if (trees == null)
        {
            return null;
        }

        // Each tree is searched in pre-order, and the first node with targetId is returned.
        foreach (var tree in trees)
        {
            var node = FindNodeInTree(tree, targetId);
            if (node != null)
            {
                return node;
            }
        }

        return null;
    }



    /// <summary>
    /// 查找目标节点的同级节点（可选包含自身）
    /// </summary>
    /// <typeparam name="T">树节点类型</typeparam>
    /// <param name="trees">树形结构集合，支持多根节点</param>
    /// <param name="targetId">目标节点的唯一标识符</param>
    /// <param name="includeSelf">是否包含节点自身，默认为 false</param>
    /// <returns>包含同级节点的列表</returns>
    public static List<T> FindSiblingNodes<T>(this IEnumerable<T> trees, long targetId, bool includeSelf = false)
    where T : class, IHierarchy<T>
    {
        // The last entry is the direct parent; only a top-level target has none.
        var parentNodes = trees.FindParentNodes(targetId);

        // 如果没有父节点，可能添加顶级节点
        if (!parentNodes.Any())
        {
            // 没有任何节点匹配
            if (trees.FindNodeById(targetId) is null)
            {
                // Reached when no tree contains targetId. A null trees argument also ends here,
                // because both lookups treat null as no match.
                return [];
            }

            // 是顶级
            if (trees.Any(t => t.Id == targetId))
            {
                // For a top-level target, the siblings are the other top-level nodes. Trees is
                // enumerated again for each of these checks, so a lazily generated sequence runs
                // again each time.
                return includeSelf ? trees.ToList() : [.. trees.Where(t => t.Id != targetId)];
            }

            return [];
        }

        // The parent is found again by its Id across all trees, and its Children are returned. For
        // example, if P has children X, Y and Z, target X gives [Y, Z], or [X, Y, Z] with
        // includeSelf. The filter compares Ids, so it drops every child that has targetId.
        var lastParentNodeId = parentNodes.Last().Id;

        var parent = trees.FindNodeById(lastParentNodeId);

        // 安全检查：确保找到父节点且 (保险起见)父节点有子节点 Children
        return (parent is null || parent.Children is null)
            ? []
            : includeSelf ? [.. parent.Children] : [.. parent.Children.Where(c => c.Id != targetId)];
    }

    /// <summary>
    /// 在单个树中查找从根节点到目标节点的路径（递归实现）
    /// </summary>
    /// <typeparam name="T">实现 IHierarchy<T> 的类型</typeparam>
    /// <param name="node">当前节点</param>
    /// <param name="targetId">目标节点ID</param>
    /// <returns>从当前节点到目标节点的路径</returns>
    private static List<T> FindPathInTree<T>(T node, long targetId) where T : class, IHierarchy<T>
    {
        var path = new List<T>();

        // FindPathRecursive fills the list from the target upward, so reversing it gives
        // root-to-target order.
        if (FindPathRecursive(node, targetId, path))
        {
            path.Reverse();
        }
        else
        {
            path.Clear();
        }

        return path;
    }

    /// <summary>
    /// 递归查找路径的辅助方法
    /// </summary>
    /// <typeparam name="T">实现 IHierarchy<T> 的类型</typeparam>
    /// <param name="node">当前节点</param>
    /// <param name="targetId">目标节点ID</param>
    /// <param name="path">路径列表</param>
    /// <returns>是否在当前子树中找到目标节点</returns>
    private static bool FindPathRecursive<T>(T node, long targetId, List<T> path)
        where T : class, IHierarchy<T>
    {
        // A null node is treated as a dead end, which also covers null entries in Children.
        if (node == null)
        {
            return false;
        }

        // 如果找到目标节点，将节点放到路径列表
        if (node.Id == targetId)
        {
            // The target is added first, and each ancestor appends itself as the recursion
            // returns. So [R, P, X] is built as X, P, R.
            path.Add(node);
            return true;
        }

        // 深度优先搜索
        if (node.Children != null)
        {
            foreach (var child in node.Children)
            {
                // The search stops at the first child subtree that contains the target, so later
                // siblings are not visited.
                if (FindPathRecursive(child, targetId, path))
                {
                    // 在递归回溯时添加当前节点，构建从根到目标的路径
                    path.Add(node);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 迭代版本的路径查找（使用栈）
    /// </summary>
    private static List<T> FindPathIterative<T>(T root, long targetId)
        where T : class, IHierarchy<T>
    {
        if (root == null)
        {
            return [];
        }

        // 栈中保存：(当前节点, 当前路径)
        var stack = new Stack<(T Node, List<T> Path)>();
        // Each stack entry carries its own copy of the path from the root, so no two branches
        // share a list. The matching entry's list is returned directly.
        stack.Push((root, [root]));

        while (stack.Count > 0)
        {
            var (currentNode, currentPath) = stack.Pop();

            if (currentNode.Id == targetId)
            {
                return currentPath;
            }

            if (currentNode.Children != null)
            {
                // 逆序入栈，保持深度优先顺序
                for (int i = currentNode.Children.Count - 1; i >= 0; i--)
                {
                    var child = currentNode.Children[i];
                    // Copying the path takes time and memory proportional to its length for every
                    // child pushed.
                    var newPath = new List<T>(currentPath) { child };
                    stack.Push((child, newPath));
                }
            }
        }

        return [];
    }

    /// <summary>
    /// 在单个树中查找指定ID的节点
    /// </summary>
    private static T? FindNodeInTree<T>(T root, long targetId) where T : class, IHierarchy<T>
    {
        if (root == null)
        {
            return null;
        }

        // Pre-order search that returns the first node whose Id matches, or null when the tree has
        // none.
        var stack = new Stack<T>();
        stack.Push(root);

        while (stack.Count > 0)
        {
            var current = stack.Pop();

            if (current.Id == targetId)
            {
                return current;
            }

            if (current.Children != null)
            {
                // 逆序入栈保证正确遍历顺序
                for (int i = current.Children.Count - 1; i >= 0; i--)
                {
                    stack.Push(current.Children[i]);
                }
            }
        }

        return null;
    }
}
