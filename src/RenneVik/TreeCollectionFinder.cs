/*
 * Indexes a forest of nodes once, in the constructor, then answers id lookups for a node, its
 * path, its ancestors, its siblings and its descendants. Parents come only from walking Children
 * links; ParentId is read only on top-level items, to pick the roots. The index is a snapshot, so
 * later changes to the trees are not seen, except that sibling results read the parent's current
 * Children.
 */
namespace RenneVik;

/// <summary>
/// 树状结构集合根据ID查找所有前置节点.
/// </summary>
/// <typeparam name="T"></typeparam>
[Serializable]
public class TreeCollectionFinder<T> where T : class, IHierarchy<T>
{
    /// <summary>
    /// A repeated id keeps the last node visited.
    /// </summary>
    private readonly Dictionary<long, T> _idToNodeMap = new Dictionary<long, T>();
    /// <summary>
    /// Top-level items get no entry here, which is what ends the upward walk.
    /// </summary>
    private readonly Dictionary<long, long> _parentIdMap = new Dictionary<long, long>(); // child -> parent
    private readonly List<T> _roots = new List<T>();

    /// <summary>
    /// 构造函数：初始化并构建索引
    /// </summary>
    /// <param name="trees">顶层节点集合（根节点）</param>
    /// <param name="rootParentId">根节点的父ID标识（默认为0）</param>
    public TreeCollectionFinder(IEnumerable<T> trees, long rootParentId = 0)
    {
        if (trees == null)
            throw new ArgumentNullException(nameof(trees));

        Initialize(trees, rootParentId);
    }

    /// <summary>
    /// O(h) 查找从根到节点的完整路径
    /// </summary>
    public List<T> FindPathFast(long targetId)
    {
        if (!_idToNodeMap.TryGetValue(targetId, out T target))
            return new List<T>();

        var path = new List<T> { target };
        long currentId = targetId;

        // 向上回溯直到找不到父级
        while (_parentIdMap.TryGetValue(currentId, out long parentId))
        {
            if (!_idToNodeMap.TryGetValue(parentId, out T parent))
                break;

            // Inserting at the front keeps the path root-first: for 1 → 5 → 9, target 9 gives [1,
            // 5, 9].
            path.Insert(0, parent); // 插入到路径开头
            currentId = parentId;
        }

        return path;
    }

    /// <summary>
    /// O(1) 根据 ID 快速查找节点
    /// </summary>
    public T FindNodeFast(long targetId)
    {
        return _idToNodeMap.TryGetValue(targetId, out T node) ? node : null;
    }

    /// <summary>
    /// O(h) 查找所有父级节点（不含自身）
    /// </summary>
    public List<T> FindParentNodesFast(long targetId, bool includeRoot = true)
    {
        List<T> path = FindPathFast(targetId);
        // One element means the target is a top-level item; zero means the id is unknown.
        if (path.Count <= 1) return new List<T>(); // 没有父节点或就是根

        path.RemoveAt(path.Count - 1); // 去掉自身
        // With path [1, 5, 9], dropping self gives [1, 5]; includeRoot false then drops 1, leaving
        // [5].
        if (!includeRoot && path.Count > 0)
            path.RemoveAt(0); // 如果不包含根，移除第一个
        return path;
    }

    /// <summary>
    /// O(1) 查找同级节点（不含自身）
    /// </summary>
    public List<T> FindSiblingNodesFast(long targetId, bool includeSelf = false)
    {
        if (!_idToNodeMap.TryGetValue(targetId, out _))
            return new List<T>();

        // 判断是否为根节点
        if (_roots.Any(r => r.Id == targetId))
        {
            // A top-level item whose ParentId differs is not in _roots and has no parent entry, so
            // it falls through to an empty list.
            return includeSelf
                                ? _roots.ToList()
                                : _roots.Where(r => r.Id != targetId).ToList();
        }

        // 查找父节点
        if (!_parentIdMap.TryGetValue(targetId, out long parentId) ||
                !_idToNodeMap.TryGetValue(parentId, out T parent))
            return new List<T>();

        // 返回父节点的所有子节点
        return includeSelf
                        ? parent.Children?.ToList() ?? new List<T>()
                        : parent.Children?.Where(c => c?.Id != targetId).ToList() ?? new List<T>();
    }

    /// <summary>
    /// O(总后代数) 获取节点的所有后代
    /// </summary>
    public List<T> FindAllChildrenFast(long targetId)
    {
        if (!_idToNodeMap.TryGetValue(targetId, out T root))
            return new List<T>();

        var result = new List<T>();
        // Results come in depth-first preorder, exclude the target and skip null children.
        CollectChildrenRecursive(root, result);
        return result;
    }

    /// <summary>
    /// 获取所有根节点
    /// </summary>
    public List<T> GetRoots() => _roots.ToList();

    /// <summary>
    /// 获取所有节点
    /// </summary>
    public List<T> GetAllNodes() => _idToNodeMap.Values.ToList();

    #region 私有辅助方法

    private void Initialize(IEnumerable<T> trees, long rootParentId)
    {
        foreach (var node in trees)
        {
            if (node.ParentId == rootParentId)
                _roots.Add(node);

            // Every top-level item is indexed, root or not, and starts with no parent.
            BuildMaps(node, null);
        }
    }

    /// <summary>
    /// Recursion depth equals tree height, and Children links must not form a cycle, or this never
    /// ends.
    /// </summary>
    private void BuildMaps(T node, T parent)
    {
        if (node is null) return;

        var id = node.Id;
        _idToNodeMap[id] = node;

        if (parent is not null)
        {
            _parentIdMap[id] = parent.Id;
        }

        if (node.Children is not null)
        {
            foreach (var child in node.Children)
            {
                BuildMaps(child, node);
            }
        }
    }

    private void CollectChildrenRecursive(T node, List<T> result)
    {
        if (node.Children == null) return;

        foreach (var child in node.Children)
        {
            if (child is null) continue;
            result.Add(child);
            CollectChildrenRecursive(child, result);
        }
    }

    #endregion
}
