/*
 * Checks the tree helpers over Hierarchy and OptionItem nodes: flattening in each
 * TreeTraversalMode, levels, leaves and depth, and finding nodes, paths, ancestors and siblings by
 * id. It covers both the extension methods that walk a forest on every call and
 * TreeCollectionFinder, which indexes a forest once. It also checks building an OptionItem tree
 * from a flat ParentId list and turning it back into a list.
 */
using RenneVik.Enums;
using RenneVik.Extensions;

namespace RenneVik.Tests;

public class HierarchyTests
{
    // 1 ─┬─ 2 ─┬─ 4
    //    │     └─ 5
    //    └─ 3 ─── 6
    // 10 (a second tree)
    private static Hierarchy Node(long id, long parentId, params Hierarchy[] children)
        => new() { Id = id, ParentId = parentId, Name = $"n{id}", Children = [.. children] };

    private static Hierarchy Tree() => Node(1, 0, Node(2, 1, Node(4, 2), Node(5, 2)), Node(3, 1, Node(6, 3)));

    private static List<Hierarchy> Forest() => [Tree(), Node(10, 0)];

    private static long[] Ids(IEnumerable<Hierarchy> nodes) => nodes.Select(n => n.Id).ToArray();

    /// <summary>
    /// Recursive, stack and Linq walks all give pre-order (1, 2, 4, 5, 3, 6). The queue gives level
    /// order (1, 2, 3, 4, 5, 6).
    /// </summary>
    [Theory]
    [InlineData(TreeTraversalMode.Recursive, new long[] { 1, 2, 4, 5, 3, 6 })]
    [InlineData(TreeTraversalMode.DepthFirstStack, new long[] { 1, 2, 4, 5, 3, 6 })]
    [InlineData(TreeTraversalMode.BreadthFirstQueue, new long[] { 1, 2, 3, 4, 5, 6 })]
    [InlineData(TreeTraversalMode.Linq, new long[] { 1, 2, 4, 5, 3, 6 })]
    public void FlattenVisitsEveryNodeInTheModesOrder(TreeTraversalMode mode, long[] expected)
    {
        Assert.Equal(expected, Ids(Tree().Flatten(mode)));
        // A null root flattens to an empty sequence in every mode.
        Assert.Empty(((Hierarchy)null).Flatten(mode));
    }

    [Fact]
    public void FlattenRefusesAnUnknownMode()
    {
        // An undefined enum value such as 99 throws ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() => Tree().Flatten((TreeTraversalMode)99));
    }

    [Fact]
    public void LevelsLeavesAndDepth()
    {
        // Level indexes start at 0 for the root: level 2 holds 4, 5 and 6.
        var levels = Tree().FlattenByLevel();
        Assert.Equal([1L], Ids(levels[0]));
        Assert.Equal([2L, 3L], Ids(levels[1]));
        Assert.Equal([4L, 5L, 6L], Ids(levels[2]));

        Assert.Equal([4L, 5L, 6L], Ids(Tree().FindLeaves()));
        // Depth counts nodes on the longest path: 1 → 2 → 4 is 3, a lone node is 1 and null is 0.
        Assert.Equal(3, Tree().GetMaxDepth());
        Assert.Equal(1, Node(7, 0).GetMaxDepth());
        Assert.Equal(0, ((Hierarchy)null).GetMaxDepth());
    }

    [Fact]
    public void PathsRunFromTheRootToTheTarget()
    {
        var forest = Forest();
        // Paths run from the root to the target inclusive. Id 10 is the second tree's root, so its
        // path is just [10]. A missing id and a null forest both give empty paths.
        Assert.Equal([1L, 2L, 5L], Ids(forest.FindNodePath(5)));
        Assert.Equal([1L, 2L, 5L], Ids(forest.FindNodePathIterative(5)));
        Assert.Equal([10L], Ids(forest.FindNodePath(10)));
        Assert.Empty(forest.FindNodePath(99));
        Assert.Empty(forest.FindNodePathIterative(99));
        Assert.Empty(((List<Hierarchy>)null).FindNodePath(5));

        // This returns [parent, node], or just [node] when the node is a root.
        Assert.Equal([2L, 5L], Ids(forest.FindNodeWithParent(5)));
        Assert.Equal([1L], Ids(forest.FindNodeWithParent(1)));

        // Ancestors exclude the node itself. includeRoot: false drops the top root 1, and a root
        // has no ancestors at all.
        Assert.Equal([1L, 2L], Ids(forest.FindParentNodes(5)));
        Assert.Equal([2L], Ids(forest.FindParentNodes(5, includeRoot: false)));
        Assert.Empty(forest.FindParentNodes(1));
        Assert.Empty(forest.FindParentNodes(99));
    }

    [Fact]
    public void NodesAndSiblingsAreFoundById()
    {
        var forest = Forest();
        Assert.Equal("n6", forest.FindNodeById(6).Name);
        Assert.Null(forest.FindNodeById(99));

        Assert.Equal([4L], Ids(forest.FindSiblingNodes(5)));
        Assert.Equal([4L, 5L], Ids(forest.FindSiblingNodes(5, includeSelf: true)));
        Assert.Equal([3L], Ids(forest.FindSiblingNodes(2)));
        // Roots count as siblings of the forest's other top-level items, so 1 and 10 are siblings.
        Assert.Equal([10L], Ids(forest.FindSiblingNodes(1)));
        Assert.Equal([1L, 10L], Ids(forest.FindSiblingNodes(10, includeSelf: true)));
        Assert.Empty(forest.FindSiblingNodes(99));
    }

    [Fact]
    public void TreeCollectionFinderIndexesTheForest()
    {
        var finder = new TreeCollectionFinder<Hierarchy>(Forest());

        Assert.Equal([1L, 2L, 5L], Ids(finder.FindPathFast(5)));
        Assert.Equal("n5", finder.FindNodeFast(5).Name);
        Assert.Null(finder.FindNodeFast(99));
        Assert.Empty(finder.FindPathFast(99));
        Assert.Equal([1L, 2L], Ids(finder.FindParentNodesFast(5)));
        Assert.Equal([2L], Ids(finder.FindParentNodesFast(5, includeRoot: false)));
        Assert.Empty(finder.FindParentNodesFast(1));
        Assert.Equal([4L], Ids(finder.FindSiblingNodesFast(5)));
        Assert.Equal([1L, 10L], Ids(finder.FindSiblingNodesFast(1, includeSelf: true)));
        Assert.Empty(finder.FindSiblingNodesFast(99));
        Assert.Equal([4L, 5L], Ids(finder.FindAllChildrenFast(2)));
        Assert.Empty(finder.FindAllChildrenFast(99));
        Assert.Equal([1L, 10L], Ids(finder.GetRoots()));
        // GetAllNodes counts the six nodes of the first tree plus node 10, giving 7.
        Assert.Equal(7, finder.GetAllNodes().Count);
    }

    [Fact]
    public void TreeCollectionFinderTakesOnlyMatchingTopLevelItemsAsRoots()
    {
        // With rootParentId 0, node 20 (ParentId 8) is not a root. Its subtree is still indexed,
        // so the path to 21 starts at 20. Node 20 has no sibling, because it is neither among the
        // roots nor under a known parent.
        var finder = new TreeCollectionFinder<Hierarchy>([Tree(), Node(20, 8, Node(21, 20))], rootParentId: 0);

        Assert.Equal([1L], Ids(finder.GetRoots()));
        Assert.Equal([20L, 21L], Ids(finder.FindPathFast(21)));
        Assert.Empty(finder.FindSiblingNodesFast(20));
        Assert.Throws<ArgumentNullException>(() => new TreeCollectionFinder<Hierarchy>(null));
    }

    // B(1) ─┬─ C(3) ─── D(4)
    //       └─ E(5)
    // A(2)
    private static List<OptionItem> Options() =>
    [
        new() { Id = 1, Name = "B", ParentId = 0 },
        new() { Id = 2, Name = "A", ParentId = 0 },
        new() { Id = 3, Name = "C", ParentId = 1 },
        new() { Id = 4, Name = "D", ParentId = 3 },
        new() { Id = 5, Name = "E", ParentId = 1 },
    ];

    [Fact]
    public void OptionItemsBecomeATreeAndBack()
    {
        var tree = Options().ToTree();

        // The roots come back as A before B, not in input order.
        Assert.Equal(["A", "B"], tree.Select(n => n.Name));
        Assert.Equal(["C", "E"], tree[1].Children.Select(n => n.Name));
        Assert.Equal("D", tree[1].Children[0].Children.Single().Name);
        Assert.False(tree[0].HasChildren);
        // GetList flattens the tree in pre-order: A (2), then B (1), C (3), D (4), E (5). A null
        // list gives null from ToTree but an empty list from GetList.
        Assert.Equal([2L, 1L, 3L, 4L, 5L], tree.GetList().Select(n => n.Id));
        Assert.Null(((List<OptionItem>)null).ToTree());
        Assert.Empty(((List<OptionItem>)null).GetList());
    }

    [Fact]
    public void OptionItemFindsAgreeOnANode()
    {
        var tree = Options().ToTree();

        Assert.Equal("D", tree.FirstOrDefault(4L).Name);
        Assert.Equal("D", tree.FindNode(4).Name);
        Assert.Equal("D", tree.FindNodeFast(4).Name);
        Assert.Equal("D", tree.FindNodeIterative(4).Name);
        Assert.Equal("D", tree.FindNodeBFS(4).Name);
        Assert.Equal("D", tree.FindNodeWithDepthLimit(4).Name);
        // Depth counts from 0 at the roots. D sits at depth 2 (B → C → D), beyond maxDepth 1, so
        // it is not found.
        Assert.Null(tree.FindNodeWithDepthLimit(4, maxDepth: 1));
        Assert.Null(tree.FindNode(99));
        Assert.Null(tree.FindNodeIterative(99));
        Assert.Null(tree.FindNodeBFS(99));
        Assert.Null(((List<OptionItem>)null).FirstOrDefault(4L));
    }

    [Fact]
    public void OptionItemPathsAndPathStrings()
    {
        var tree = Options().ToTree();

        Assert.Equal(["B", "C", "D"], tree.FindNodeWithPath(4).Path.Select(n => n.Name));
        Assert.Equal(["B", "C", "D"], tree.FindNodeWithPathDFS(4).Path.Select(n => n.Name));
        Assert.Equal(["B", "C", "D"], tree.FindNodeWithPathDFSSafe(4).Path.Select(n => n.Name));
        // Both a depth-limited miss and an unknown id give the (null, null) tuple.
        Assert.Equal((null, null), tree.FindNodeWithPathDFSSafe(4, maxDepth: 1));
        Assert.Equal((null, null), tree.FindNodeWithPath(99));
        Assert.Equal((null, null), tree.FindNodeWithPathDFS(99));

        // The defaults are Name joined by " > ". The selector and separator override both, giving
        // "1/3/4". An unknown id gives an empty string.
        Assert.Equal("B > C > D", tree.GetPathString(4));
        Assert.Equal("1/3/4", tree.GetPathString(4, n => n.Id.ToString(), "/"));
        Assert.Equal(string.Empty, tree.GetPathString(99));
    }

    [Fact]
    public void OptionItemMultiplePaths()
    {
        var tree = Options().ToTree();

        // The duplicate 4 collapses to one key and the unknown 99 is left out, so the keys are 2
        // and 4. An empty id list gives an empty dictionary.
        var paths = tree.FindMultiplePaths([4, 2, 4, 99]);
        Assert.Equal([2L, 4L], paths.Keys.Order());
        Assert.Equal(["B", "C", "D"], paths[4].Select(n => n.Name));
        Assert.Equal(2, tree.FindMultiplePathsSafe([4, 2]).Count);
        Assert.Empty(tree.FindMultiplePaths([]));

        var strings = tree.GetMultiplePathStrings([4, 5]);
        Assert.Equal("B > C > D", strings[4]);
        Assert.Equal("B > E", strings[5]);
        // With maxDepth 1, E at depth 1 keeps its path "B > E". D at depth 2 is dropped.
        var shallow = tree.GetMultiplePathStringsSafe([4, 5], maxDepth: 1);
        Assert.Equal("B > E", Assert.Single(shallow).Value);
    }
}
