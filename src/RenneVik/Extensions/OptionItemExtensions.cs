/*
 * Turns a flat list of OptionItem records, linked by ParentId, into a tree, flattens such trees
 * back into a list, and finds nodes by Id. Lookups come in several forms: recursive and
 * stack-based depth-first search, queue-based breadth-first search, a dictionary built from the
 * flattened tree, and variants that also return the root-to-node path or stop below a depth limit.
 * The path finders are the basis for the helpers that turn paths into strings and that collect
 * paths for several Ids in a single walk. All state is local to each call, except that ToTree
 * writes Children on the nodes it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenneVik.Extensions
{
    public static class OptionItemExtensions
    {
        /// <summary>
        /// 列表转树（从根节点开始）
        /// </summary>
        /// <param name="items">OptionItem列表</param>
        /// <param name="parentId">根节点父ID（默认0）</param>
        /// <returns>树形列表</returns>
        public static List<OptionItem>? ToTree(this IEnumerable<OptionItem>? items, long parentId = 0L)
        {
            if (!items.HasVal()) return null;

            // 第一步：筛选当前层级的节点（parentId等于指定值的所有节点）
            var list = items?.Where(x => x.ParentId == parentId).OrderBy(x => x.Name).ToList();

            // 第二步：递归构建每个节点的子节点树
            if (list.HasVal())
            {
                // This assigns Children on the original input objects, so the returned roots share
                // their instances with the caller's collection.
                list.ForEach(node =>
                {
                    // 直接给Children赋值当前节点的树形子列表
                    node.Children = items.ToTree(node.Id);
                });
            }

            return list;
        }

        /// <summary>
        /// 树形列表展开为平铺列表
        /// </summary>
        /// <param name="items">OptionItem树形列表</param>
        /// <returns>平铺列表</returns>
        public static List<OptionItem> GetList(this IEnumerable<OptionItem>? items)
        {
            if (items.HasVal())
            {
                List<OptionItem> returnValue = new List<OptionItem>();

                foreach (var item in items)
                {
                    returnValue.Add(item);

                    if (item.Children.HasVal())
                    {
                        // The recursion depth follows the height of the tree.
                        returnValue.AddRange(item.Children.GetList());
                    }
                }

                return returnValue;
            }

            return new List<OptionItem>();
        }

        /// <summary>
        /// 根据 ID 查找节点（递归无 LINQ，最快）
        /// </summary>
        public static OptionItem? FirstOrDefault(this IEnumerable<OptionItem>? items, long id)
        {
            if (items.HasVal())
            {
                return items.FindNode(id);
            }
            return null;
        }

        /// <summary>
        /// 根据 ID 查找节点（递归无 LINQ，最快）- 性能优化版
        /// </summary>
        public static OptionItem? FindNode(this IEnumerable<OptionItem>? items, long id)
        {
            if (!items.HasVal()) return null;

            foreach (var item in items)
            {
                if (item.Id == id) return item;

                // A match in an earlier sibling's subtree wins over a later sibling with the same
                // Id.
                var res = FindNode(item.Children, id);

                if (res != null) return res;
            }

            return null;
        }

        /// <summary>
        /// 使用字典进行快速查找（适合频繁查询的场景）
        /// </summary>
        public static OptionItem? FindNodeFast(this IEnumerable<OptionItem>? items, long id)
        {
            if (!items.HasVal()) return null;

            // 创建id到节点的映射字典，查询时间为O(1)
            var nodeDict = items.GetList().ToDictionary(x => x.Id);
            return nodeDict.TryGetValue(id, out var node) ? node : null;
        }

        /// <summary>
        /// 迭代式节点查找（避免递归栈溢出风险）
        /// </summary>
        public static OptionItem? FindNodeIterative(this IEnumerable<OptionItem>? items, long id)
        {
            if (!items.HasVal()) return null;
            // The Stack constructor pushes items in sequence, so the reversed roots leave the
            // first root on top and it is popped first.
            var stack = new Stack<OptionItem>(items.Reverse());
            while (stack.Count > 0)
            {
                var current = stack.Pop();
                if (current.Id == id) return current;

                if (current.Children.HasVal())
                {
                    // Children are pushed last-to-first so that the first child is popped next,
                    // which keeps the visit in document order.
                    for (int i = current.Children.Count - 1; i >= 0; i--)
                        stack.Push(current.Children[i]);
                }
            }
            return null;
        }

        /// <summary>
        /// 使用广度优先搜索（BFS）迭代查找节点，避免递归栈溢出风险（按层遍历）。
        /// </summary>
        public static OptionItem? FindNodeBFS(this IEnumerable<OptionItem>? items, long id)
        {
            if (!items.HasVal()) return null;

            // 使用队列进行广度优先搜索（按层遍历）
            var queue = new Queue<OptionItem>(items);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();

                // 找到目标节点
                if (current.Id == id) return current;

                // 将子节点加入队列（保持顺序）
                if (current.Children.HasVal())
                {
                    foreach (var child in current.Children)
                    {
                        queue.Enqueue(child);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 带深度限制的迭代查找（防止栈溢出）
        /// </summary>
        public static OptionItem? FindNodeWithDepthLimit(this IEnumerable<OptionItem>? items, long id, int maxDepth = 1000)
        {
            if (!items.HasVal()) return null;

            // 使用栈进行迭代式深度优先搜索
            var stack = new Stack<(OptionItem Node, int Depth)>();

            // 初始压入所有根节点
            foreach (var item in items.Reverse())
            {
                stack.Push((item, 0));
            }

            while (stack.Count > 0)
            {
                var (currentNode, depth) = stack.Pop();

                // 深度检查
                if (depth > maxDepth)
                {
                    throw new InvalidOperationException($"超出最大深度限制 {maxDepth}");
                }
                if (currentNode.Id == id)
                {
                    return currentNode;
                }
                // 将子节点压入栈中（逆序压入以保持原始顺序）
                if (currentNode.Children.HasVal() && depth < maxDepth)
                {
                    for (int i = currentNode.Children.Count - 1; i >= 0; i--)
                    {
                        stack.Push((currentNode.Children[i], depth + 1));
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 使用广搜算法查找节点路径（同时找到节点和从根节点到该节点的路径）
        /// 使用队列实现广度优先搜索，适合结构层级较浅的大型树
        /// 优势：更早找到最短路径上的节点，适合需要最短路径的场景
        /// </summary>
        /// <param name="items">节点集合</param>
        /// <param name="id">目标节点ID</param>
        /// <returns>
        /// 一个元组，包含：
        /// 1. 找到的目标节点（如果未找到则为null）
        /// 2. 从根节点到目标节点的路径（包括目标节点本身，如果未找到则为null）
        /// </returns>
        public static (OptionItem? Node, List<OptionItem>? Path) FindNodeWithPath(
            this IEnumerable<OptionItem>? items,
            long id)
        {
            if (!items.HasVal()) return (null, null);

            // 使用队列进行广度优先搜索，队列中存储元素为 (当前节点, 到该节点的路径)
            var queue = new Queue<(OptionItem Node, List<OptionItem> Path)>();

            // 初始化：将所有根节点加入队列，每个根节点的路径初始为空列表
            foreach (var item in items)
            {
                // 根节点的路径初始为空列表
                queue.Enqueue((item, new List<OptionItem>()));
            }

            // 广度优先搜索主循环
            while (queue.Count > 0)
            {
                // 从队列头部取出一个节点及其路径
                var (currentNode, currentPath) = queue.Dequeue();

                // 构建当前节点的完整路径 = 父路径 + 当前节点
                var path = new List<OptionItem>(currentPath) { currentNode };

                // 检查当前节点是否为目标节点
                if (currentNode.Id == id)
                {
                    return (currentNode, path);
                }

                // 将子节点加入队列，并传递当前路径
                if (currentNode.Children.HasVal())
                {
                    foreach (var child in currentNode.Children)
                    {
                        queue.Enqueue((child, path));
                    }
                }
            }

            // 未找到目标节点
            return (null, null);
        }

        /// <summary>
        /// 使用栈实现的深度优先搜索（DFS）查找节点路径
        /// </summary>
        /// <param name="items">节点集合</param>
        /// <param name="id">目标节点ID</param>
        /// <returns>
        /// 一个元组，包含：
        /// 1. 找到的目标节点（如果未找到则为null）
        /// 2. 从根节点到目标节点的路径（包括目标节点本身，如果未找到则为null）
        /// </returns>
        /// <remarks>
        /// 适用场景：
        /// - 树结构层级较深、分支较浅的大型树结构
        /// - 需要减少内存使用的场景（栈深度取决于树的高度而非宽度）
        /// - 需要快速判断节点是否存在（找到目标后可立即返回）
        /// - 只需要找到一个满足条件的节点的情况
        /// 算法特点：
        /// - 使用栈（后进先出）进行深度优先遍历
        /// - 内存占用相对较小，适合深度优先访问模式
        /// - 一旦找到目标节点立即终止搜索
        /// </remarks>
        public static (OptionItem? Node, List<OptionItem>? Path) FindNodeWithPathDFS(
            this IEnumerable<OptionItem>? items,
            long id)
        {
            if (!items.HasVal()) return (null, null);
            var stack = new Stack<(OptionItem Node, List<OptionItem> Path)>();

            // 初始化：将所有根节点压入栈中
            foreach (var item in items.Reverse())
            {
                stack.Push((item, new List<OptionItem>()));
            }

            // 深度优先搜索主循环
            while (stack.Count > 0)
            {
                // 弹出栈顶元素（最后压入的节点），使用LIFO（后进先出）原则实现DFS
                var (currentNode, currentPath) = stack.Pop();

                // 构建当前节点的完整路径 = 父路径 + 当前节点
                var path = new List<OptionItem>(currentPath) { currentNode };

                // 检查当前节点是否为目标节点
                if (currentNode.Id == id)
                {
                    // 找到目标，立即返回结果，终止搜索
                    return (currentNode, path);
                }

                // 将子节点压入栈中（逆序压入以保持原始顺序）
                if (currentNode.Children.HasVal())
                {
                    for (int i = currentNode.Children.Count - 1; i >= 0; i--)
                    {
                        // Each child carries the parent's full path. The child appends itself to a
                        // copy when it is popped.
                        stack.Push((currentNode.Children[i], path));
                    }
                }
            }

            // 未找到目标节点，返回null表示节点不存在
            return (null, null);
        }

        /// <summary>
        /// 带深度检查的迭代DFS节点查找（无栈溢出风险）
        /// </summary>
        public static (OptionItem? Node, List<OptionItem>? Path) FindNodeWithPathDFSSafe(
            this IEnumerable<OptionItem>? items,
            long id,
            int maxDepth = 1000)
        {
            if (!items.HasVal()) return (null, null);

            var stack = new Stack<(OptionItem Node, List<OptionItem> Path, int Depth)>();

            // 初始化根节点
            foreach (var item in items.Reverse())
            {
                stack.Push((item, new List<OptionItem>(), 0));
            }

            while (stack.Count > 0)
            {
                var (currentNode, currentPath, depth) = stack.Pop();
                // The path is copied before the depth check, so a throw still costs one
                // allocation.
                var path = new List<OptionItem>(currentPath) { currentNode };

                // 深度检查
                if (depth > maxDepth)
                {
                    throw new InvalidOperationException($"超出最大深度限制 {maxDepth}");
                }

                // 找到目标节点
                if (currentNode.Id == id)
                {
                    return (currentNode, path);
                }

                // 将子节点压入栈中
                if (currentNode.Children.HasVal() && depth < maxDepth)
                {
                    for (int i = currentNode.Children.Count - 1; i >= 0; i--)
                    {
                        stack.Push((currentNode.Children[i], path, depth + 1));
                    }
                }
            }

            return (null, null);
        }

        #region 路径输出
        /// <summary>
        /// 获取节点路径字符串（深度优先搜索，栈实现）
        /// </summary>
        /// <param name="items">节点集合</param>
        /// <param name="id">目标节点ID</param>
        /// <param name="nameSelector">节点名称选择器（默认使用Name属性）</param>
        /// <param name="separator">路径分隔符（默认" > "）</param>
        /// <returns>路径字符串（如"根节点 > 父节点 > 子节点"）</returns>
        public static string GetPathString(
    this IEnumerable<OptionItem>? items,
    long id,
    Func<OptionItem, string>? nameSelector = null,
    string separator = " > ")
        {
            // 默认使用节点的Name属性
            nameSelector ??= node => node.Name;

            // 查找路径
            var result = items.FindNodeWithPathDFS(id);

            // 如果找不到路径，返回空
            if (result.Path == null) return string.Empty;

            // 将路径中的节点转换为名称，用分隔符连接
            return string.Join(separator, result.Path.Select(nameSelector));
        }
        #endregion

        #region 同时查询多个节点
        /// <summary>
        /// 同时查询多个节点及其路径（深度优先搜索，栈实现）
        /// </summary>
        /// <param name="items">节点集合</param>
        /// <param name="ids">要查询的节点ID集合</param>
        /// <returns>包含找到的节点路径的字典（键：节点ID，值：路径）</returns>
        /// <remarks>
        /// 优化策略：
        /// 1. 找到所有目标节点后立即停止搜索
        /// 2. 使用栈（Stack）进行深度优先遍历
        /// 3. 使用HashSet提高查找速度
        /// </remarks>
        public static Dictionary<long, List<OptionItem>> FindMultiplePaths(
            this IEnumerable<OptionItem>? items,
            IEnumerable<long> ids)
        {
            // 初始化结果字典
            var result = new Dictionary<long, List<OptionItem>>();
            // The items check comes before ids is read, so a null ids with empty items returns an
            // empty result. Otherwise the HashSet constructor throws ArgumentNullException.
            if (!items.HasVal()) return result;

            var idSet = new HashSet<long>(ids); // 使用HashSet提高查找速度
            // The target count is the number of distinct Ids. Example: ids {5, 5, 7} give a count
            // of 2, so the walk stops once two matches are recorded.
            var totalTargetCount = idSet.Count;

            // 空集合直接返回
            if (totalTargetCount == 0) return result;

            // 使用栈进行深度优先优化
            // 这样可能更早找到目标节点（尤其是深度较大的树）
            var stack = new Stack<(OptionItem Node, List<OptionItem> Path)>();

            // 初始化：将所有根节点压入栈中
            foreach (var item in items.Reverse())
            {
                stack.Push((item, new List<OptionItem>()));
            }

            var foundCount = 0; // 统计已找到的节点数量

            // 深度优先搜索主循环
            while (stack.Count > 0 && foundCount < totalTargetCount)
            {
                var (currentNode, currentPath) = stack.Pop();

                // 构建当前节点的完整路径
                var path = new List<OptionItem>(currentPath) { currentNode };

                // 检查当前节点是否为目标之一
                if (idSet.Contains(currentNode.Id))
                {
                    // The indexer overwrites an existing key instead of throwing.
                    result[currentNode.Id] = path;
                    foundCount++;

                    // 如果已找到所有目标节点，立即退出循环
                    if (foundCount >= totalTargetCount)
                    {
                        break;
                    }
                }

                // 将子节点压入栈中（逆序压入以保持原始顺序）
                if (currentNode.Children.HasVal())
                {
                    for (int i = currentNode.Children.Count - 1; i >= 0; i--)
                    {
                        stack.Push((currentNode.Children[i], path));
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// 带深度限制的多节点查找（深度优先）
        /// </summary>
        public static Dictionary<long, List<OptionItem>> FindMultiplePathsSafe(
            this IEnumerable<OptionItem>? items,
            IEnumerable<long> ids,
            int maxDepth = 1000)
        {
            // 初始化结果字典
            var result = new Dictionary<long, List<OptionItem>>();
            if (!items.HasVal()) return result;

            var idSet = new HashSet<long>(ids);
            var totalTargetCount = idSet.Count;
            if (totalTargetCount == 0) return result;

            // 使用栈进行深度优先优化
            var stack = new Stack<(OptionItem Node, List<OptionItem> Path, int Depth)>();
            // The roots are reversed so that the first root is popped first, as in the other
            // stack-based searches.
            foreach (var item in items.Reverse())
            {
                stack.Push((item, new List<OptionItem>(), 0));
            }

            // 初始化统计找到的节点数量.
            var foundCount = 0;

            // 深度优先搜索主循环
            while (stack.Count > 0 && foundCount < totalTargetCount)
            {
                var (currentNode, currentPath, depth) = stack.Pop();
                var path = new List<OptionItem>(currentPath) { currentNode };

                // 深度检查
                if (depth > maxDepth)
                {
                    throw new InvalidOperationException($"超出最大深度限制 {maxDepth}");
                }
                // Matching happens after the depth check, so a node that would throw is never
                // recorded.
                if (idSet.Contains(currentNode.Id))
                {
                    result[currentNode.Id] = path;
                    foundCount++;
                    if (foundCount >= totalTargetCount) break;
                }

                // 将子节点压入栈中（逆序压入以保持原始顺序）
                if (currentNode.Children.HasVal() && depth < maxDepth)
                {
                    for (int i = currentNode.Children.Count - 1; i >= 0; i--)
                    {
                        stack.Push((currentNode.Children[i], path, depth + 1));
                    }
                }
            }

            return result;
        }
        #endregion

        #region 同时查询多个节点路径
        /// <summary>
        /// 同时查询多个节点及其路径并输出为字符串
        /// </summary>
        /// <param name="items">节点集合</param>
        /// <param name="ids">要查询的节点ID集合</param>
        /// <param name="nameSelector">节点名称选择器（默认使用Name属性）</param>
        /// <param name="separator">路径分隔符（默认" > "）</param>
        /// <returns>包含路径字符串的字典（键：节点ID，值：路径字符串）</returns>
        public static Dictionary<long, string> GetMultiplePathStrings(
            this IEnumerable<OptionItem>? items,
            IEnumerable<long> ids,
            Func<OptionItem, string>? nameSelector = null,
            string separator = " > ")
        {
            // 默认使用节点的Name属性
            nameSelector ??= node => node.Name;

            // Exceptions from nameSelector, from ids, or from the walk propagate to the caller,
            // unlike in the Safe variant.
            return items.FindMultiplePaths(ids).ToDictionary(kv => kv.Key, kv => string.Join(separator, kv.Value.Select(nameSelector)));
        }

        /// <summary>
        /// 带深度限制的多节点路径查询
        /// </summary>
        public static Dictionary<long, string> GetMultiplePathStringsSafe(
            this IEnumerable<OptionItem>? items,
            IEnumerable<long> ids,
            Func<OptionItem, string>? nameSelector = null,
            string separator = " > ",
            int maxDepth = 1000)
        {
            nameSelector ??= node => node.Name;

            try
            {
                return items.FindMultiplePathsSafe(ids, maxDepth)
                    .ToDictionary(kv => kv.Key, kv => string.Join(separator, kv.Value.Select(nameSelector)));
            }
            catch (InvalidOperationException ex) when (ex.Message.Contains("深度"))
            {
                return new Dictionary<long, string>();
            }
            catch (Exception)
            {
                // This also catches a null ids, a throwing nameSelector and any other failure, so
                // callers cannot tell an error apart from finding nothing.
                return new Dictionary<long, string>();
            }
        }
        #endregion
    }
}
