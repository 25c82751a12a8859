/*
 * Works out, for each item, which auditors have still to act, which review sequence comes next,
 * and whether the given user is that next reviewer. The entry points turn the items and auditors
 * into arrays and sort the auditors by Sequence once. ProcessSingleItem then runs on every item in
 * parallel: it trims the item's reviewer history and branches on whether any assigned reviewers
 * remain. All workers read the sorted auditor array and the sequence dictionary without changing
 * them, and writes go only to the item being processed. Items are changed in place, and the same
 * objects are returned.
 */
using System.Collections.Concurrent;

namespace RenneVik;

public static class AuditExtensions
{
    /// <summary>
    /// Fewer items than this, or fewer auditors than SmallAuditorThreshold, sends
    /// ProcessItemsInParallel to the plain Parallel.For path. Range partitioning is used only when
    /// both sizes reach their limits.
    /// </summary>
    private const int SmallDatasetThreshold = 1000;
    private const int SmallAuditorThreshold = 50;

    #region 默认未审核人员处理

    /// <summary>
    /// 设置实体项目的待审核人员列表（抽象接口支持，并行处理）
    /// </summary>
    /// <typeparam name="TItem">实现 IUnassignedReviewers 接口的实体类型</typeparam>
    /// <param name="items">要处理的实体集合</param>
    /// <param name="auditors">系统中的审核人员列表</param>
    /// <param name="userId">当前登录用户 ID</param>
    /// <param name="shouldSkipUnassignedReviewers">自定义是否跳过未审核人员的处理逻辑（可为空）</param>
    /// <param name="maxDegreeOfParallelism">并行度配置（默认不限制）</param>
    /// <returns>处理完成的实体集合</returns>
    /// <exception cref="ArgumentNullException">参数为空时抛出</exception>
    public static IEnumerable<TItem> SetUnassignedReviewers<TItem, TUserId>(
        this IEnumerable<TItem> items,
        IEnumerable<Auditor<TUserId>> auditors,
        TUserId userId,
        Func<TItem, bool>? shouldSkipUnassignedReviewers = null,
        int maxDegreeOfParallelism = 0)
        where TItem : IUnassignedReviewers<TUserId>
    {
        ArgumentNullException.ThrowIfNull(items, nameof(items));
        ArgumentNullException.ThrowIfNull(auditors, nameof(auditors));

        // An array argument is used as is, so its own elements are updated and that same array is
        // returned. Any other sequence is enumerated once into a new array.
        TItem[] itemArray = items as TItem[] ?? items.ToArray();
        Auditor<TUserId>[] auditorArray = auditors as Auditor<TUserId>[] ?? auditors.ToArray();

        // With no items or no auditors nothing is touched. Items keep whatever reviewer fields
        // they already had; they are not cleared.
        if (itemArray.Length == 0 || auditorArray.Length == 0)
            return itemArray;

        // Sorting is done once here, so every worker reads the same ordered array.
        var (sortedAuditors, auditorBySequence) = PrepareAuditorData(auditorArray);
        ProcessItemsInParallel(itemArray, sortedAuditors, auditorBySequence, userId,
            shouldSkipUnassignedReviewers, maxDegreeOfParallelism);

        return itemArray;
    }

    /// <summary>
    /// 无泛型包装（专门处理 long 类型的 UserId）
    /// </summary>
    public static IEnumerable<IUnassignedReviewers> SetUnassignedReviewers(
        this IEnumerable<IUnassignedReviewers> items,
        IEnumerable<Auditor> auditors,
        long userId,
        Func<IUnassignedReviewers, bool>? shouldSkipUnassignedReviewers = null,
        int maxDegreeOfParallelism = 0)
    {
        ArgumentNullException.ThrowIfNull(items, nameof(items));
        ArgumentNullException.ThrowIfNull(auditors, nameof(auditors));

        // Both inputs are always copied here, even when they are already arrays. The copied item
        // array holds the same objects, and it is what gets returned.
        var itemArray = items.ToArray();
        var auditorArray = auditors.ToArray();

        if (itemArray.Length == 0 || auditorArray.Length == 0)
            return itemArray;

        // Every item must also implement IUnassignedReviewers<long>, or Cast throws
        // InvalidCastException during ToArray. Casting keeps the object references, so the generic
        // call below updates the caller's items.
        var typedItems = itemArray.Cast<IUnassignedReviewers<long>>().ToArray();

        // Only Id, Name and Sequence are copied, because these are the only auditor members the
        // core processing reads.
        var typedAuditors = auditorArray.Select(a => new Auditor<long>
        {
            Id = a.Id,
            Name = a.Name,
            Sequence = a.Sequence
        }).ToArray();

        // The caller's predicate takes the non-generic interface, so it is wrapped to cast each
        // item back before the call.
        Func<IUnassignedReviewers<long>, bool>? skipFunc = shouldSkipUnassignedReviewers != null
            ? item => shouldSkipUnassignedReviewers((IUnassignedReviewers)item)
            : null;

        // The return value is not needed here, because typedItems is an array and is updated in
        // place.
        SetUnassignedReviewers<IUnassignedReviewers<long>, long>(typedItems, typedAuditors, userId, skipFunc, maxDegreeOfParallelism);

        return itemArray;
    }

    #endregion

    #region 核心逻辑实现

    /// <summary>
    /// 预处理审核人员数据，按序列排序并创建快速查找字典
    /// </summary>
    /// <typeparam name="TUserId">用户ID类型</typeparam>
    /// <param name="auditors">审核人员数组</param>
    /// <returns>排序后的人员数组和按序列查找的字典</returns>
    private static (Auditor<TUserId>[] Sorted, Dictionary<int, Auditor<TUserId>> BySequence) PrepareAuditorData<TUserId>(Auditor<TUserId>[] auditors)
    {
        // OrderBy is stable, so auditors that share a Sequence keep their input order in the
        // sorted array.
        var sortedArray = auditors.OrderBy(a => a.Sequence).ToArray();
        var dictionary = new Dictionary<int, Auditor<TUserId>>(sortedArray.Length);

        foreach (var auditor in sortedArray)
        {
            // On duplicate Sequence values the later auditor in sorted order overwrites the
            // earlier one. The dictionary keeps only the last of them, while the array keeps them
            // all.
            dictionary[auditor.Sequence] = auditor;
        }

        return (sortedArray, dictionary);
    }

    /// <summary>
    /// 为实体设置未审核人员（根据数据规模自动选择并行策略）
    /// </summary>
    /// <typeparam name="TItem">实体类型</typeparam>
    /// <param name="items">实体数组</param>
    /// <param name="sortedAuditors">排序后的审核人员数组</param>
    /// <param name="auditorBySequence">按序列查找的字典</param>
    /// <param name="userId">当前用户ID</param>
    /// <param name="shouldSkipUnassignedReviewers">是否跳过未审核人员的判断函数</param>
    /// <param name="maxDegreeOfParallelism">最大并行度</param>
    private static void ProcessItemsInParallel<TItem, TUserId>(
        TItem[] items,
        Auditor<TUserId>[] sortedAuditors,
        Dictionary<int, Auditor<TUserId>> auditorBySequence,
        TUserId userId,
        Func<TItem, bool>? shouldSkipUnassignedReviewers,
        int maxDegreeOfParallelism)
        where TItem : IUnassignedReviewers<TUserId>
    {
        var parallelOptions = CreateParallelOptions(maxDegreeOfParallelism);
        // Resolved once and shared by every worker, rather than looked up on each comparison.
        var userIdEqualityComparer = EqualityComparer<TUserId>.Default;

        // 选择处理策略
        if (items.Length < SmallDatasetThreshold || sortedAuditors.Length < SmallAuditorThreshold)
        {
            // 小数据量使用简单并行
            Parallel.For(0, items.Length, parallelOptions, i =>
            {
                // This branch is taken when there are fewer than 1000 items or fewer than 50
                // auditors. For example, 5000 items with 40 auditors come here, while 5000 items
                // with 60 auditors are partitioned below.
                ProcessSingleItem(items[i], sortedAuditors, auditorBySequence, userId, userIdEqualityComparer, shouldSkipUnassignedReviewers);
            });
        }
        else
        {
            // 大数据量使用分区并行
            var partitionSize = Math.Max(items.Length / Environment.ProcessorCount, 100);
            // Ranges hold at least 100 items. For example, 8000 items on 8 processors give ranges
            // of 1000, while 2000 items on 32 processors give 62, raised to 100. One worker
            // handles each range in sequence, so there are fewer delegate calls than in the
            // Parallel.For branch.
            var partitioner = Partitioner.Create(0, items.Length, partitionSize);

            Parallel.ForEach(partitioner, parallelOptions, range =>
            {
                // Item2 is exclusive, which matches the range tuples that Partitioner.Create
                // produces.
                for (int i = range.Item1; i < range.Item2; i++)
                {
                    ProcessSingleItem(items[i], sortedAuditors, auditorBySequence, userId, userIdEqualityComparer, shouldSkipUnassignedReviewers);
                }
            });
        }
    }

    /// <summary>
    /// 创建并行配置选项
    /// </summary>
    /// <param name="maxDegreeOfParallelism">最大并行度配置</param>
    /// <returns>并行处理选项</returns>
    private static ParallelOptions CreateParallelOptions(int maxDegreeOfParallelism)
    {
        // Zero or a negative value means no limit and reuses one shared default ParallelOptions
        // instance. A positive value caps the number of concurrent workers; for example, 4 allows
        // at most four.
        return maxDegreeOfParallelism <= 0 ? ParallelOptionsDefault : new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism };
    }

    /// <summary>
    /// 处理单个实体项目
    /// </summary>
    /// <typeparam name="TItem">实体类型</typeparam>
    /// <param name="item">要处理的实体</param>
    /// <param name="sortedAuditors">排序后的审核人员数组</param>
    /// <param name="auditorBySequence">按序列查找的字典</param>
    /// <param name="userId">当前用户ID</param>
    /// <param name="userIdEqualityComparer">用户ID比较器</param>
    /// <param name="shouldSkipUnassignedReviewers">是否跳过未审核人员的判断函数</param>
    private static void ProcessSingleItem<TItem, TUserId>(
        TItem item,
        Auditor<TUserId>[] sortedAuditors,
        Dictionary<int, Auditor<TUserId>> auditorBySequence,
        TUserId userId,
        IEqualityComparer<TUserId> userIdEqualityComparer,
        Func<TItem, bool>? shouldSkipUnassignedReviewers)
        where TItem : IUnassignedReviewers<TUserId>
    {
        // Null elements are skipped, and their reviewer state is not changed.
        if (item == null) return;
        // This must run before AssignedReviewers is read, because it either rebuilds that list
        // from the audit slots or trims it to the records after the latest rejection.
        EnsureAssignedReviewersLoaded(item);
        // ToList takes a snapshot. A null list and an empty list both mean no reviewer has acted
        // yet.
        var assignedReviewers = item.AssignedReviewers?.ToList();

        if ((assignedReviewers?.Count ?? 0) == 0)
        {
            ProcessItemWithoutAssignedReviewers(item, sortedAuditors, userId, userIdEqualityComparer, shouldSkipUnassignedReviewers);
        }
        else
        {
            ProcessItemWithAssignedReviewers(item, sortedAuditors, auditorBySequence, assignedReviewers!, userId, userIdEqualityComparer, shouldSkipUnassignedReviewers);
        }
    }

    /// <summary>
    /// 加载已分配的审核人员（只保留最近一次驳回之后的审核记录）
    /// </summary>
    /// <typeparam name="TUserId">用户ID类型</typeparam>
    /// <param name="item">实体对象</param>
    private static void EnsureAssignedReviewersLoaded<TUserId>(IUnassignedReviewers<TUserId> item)
    {
        // Items that implement IAuditUserId or IAuditBy rebuild AssignedReviewers from their own
        // fields through SetAssignedReviewers(null). For them the rejection trimming below is
        // skipped.
        if (item is IAuditUserId<TUserId> auditUserId) { auditUserId.SetAssignedReviewers(null); return; }
        if (item is IAuditBy<TUserId> auditBy) { auditBy.SetAssignedReviewers(null); return; }

        var assignedReviewers = new List<SimpleAuditorProcess<TUserId>>();
        // When HasVal() is false for the list, AssignedReviewers is left as it was.
        if (item.AssignedReviewers.HasVal())
        {
            // Only the records after the most recent rejection are kept. For example, records at
            // t1 approved, t2 rejected, t3 and t4 approved are read as t4, t3, t2. The loop stops
            // at t2, which is itself dropped, leaving [t4, t3], which is then reversed to [t3,
            // t4].
            foreach (var reviewer in item.AssignedReviewers.OrderByDescending(it => it?.AuditTime))
            {
                if (reviewer.HasVal() && reviewer.IsRejected) break;
                assignedReviewers.Add(reviewer);
            }
            // Reversing puts the kept records back in ascending AuditTime order.
            assignedReviewers.Reverse();
            item.AssignedReviewers = assignedReviewers;
        }
    }

    /// <summary>
    /// 处理没有已分配审核人员的实体（使用抽象接口）
    /// </summary>
    /// <typeparam name="TItem">实体类型</typeparam>
    /// <typeparam name="TUserId">用户ID类型</typeparam>
    /// <param name="item">实体对象</param>
    /// <param name="sortedAuditors">排序后的审核人员</param>
    /// <param name="userId">当前用户ID</param>
    /// <param name="userIdEqualityComparer">用户ID比较器</param>
    /// <param name="shouldSkipUnassignedReviewers">是否跳过未审核人员的判断函数</param>
    private static void ProcessItemWithoutAssignedReviewers<TItem, TUserId>(
        TItem item,
        Auditor<TUserId>[] sortedAuditors,
        TUserId userId,
        IEqualityComparer<TUserId> userIdEqualityComparer,
        Func<TItem, bool>? shouldSkipUnassignedReviewers)
        where TItem : IUnassignedReviewers<TUserId>
    {
        if (sortedAuditors.Length == 0)
        {
            // With no auditors, the item is reset: no pending reviewers, NextSequence 0 and
            // IsReviewer false.
            SetEmptyReviewerState<TItem, TUserId>(item);
            return;
        }

        // The skip predicate is called once per item. A null predicate means the item is never
        // skipped.
        var shouldSkip = shouldSkipUnassignedReviewers?.Invoke(item) ?? false;
        if (!shouldSkip)
        {
            // No one has reviewed yet, so every auditor is still pending, in Sequence order.
            var all = new List<IdName<TUserId>>(sortedAuditors.Length);
            foreach (var auditor in sortedAuditors)
            {
                all.Add(new IdName<TUserId> { Id = auditor.Id, Name = auditor.Name });
            }
            item.UnassignedReviewers = all;
        }
        else
        {
            item.UnassignedReviewers = null;
        }

        // Even for a skipped item, NextSequence still points at the lowest Sequence; only the
        // reviewer list and IsReviewer are suppressed. For example, auditors at Sequence 1 (Id 7)
        // and 2 (Id 9) with userId 7 give NextSequence 1 and IsReviewer true.
        var first = sortedAuditors[0];
        item.NextSequence = first != null ? first.Sequence : 0;
        item.IsReviewer = !shouldSkip && first != null && userIdEqualityComparer.Equals(first.Id, userId);
    }

    private static void ProcessItemWithAssignedReviewers<TItem, TUserId>(
        TItem item,
        Auditor<TUserId>[] sortedAuditors,
        Dictionary<int, Auditor<TUserId>> auditorBySequence,
        IReadOnlyList<SimpleAuditor<TUserId>> assignedReviewers,
        TUserId userId,
        IEqualityComparer<TUserId> userIdEqualityComparer,
        Func<TItem, bool>? shouldSkipUnassignedReviewers)
        where TItem : IUnassignedReviewers<TUserId>
    {
        // Records are matched by Sequence, not by user Id. A record marks its step as done
        // whichever Id it carries.
        var assignedSequences = new HashSet<int>(assignedReviewers.Count);
        foreach (var reviewer in assignedReviewers)
        {
            if (reviewer != null) assignedSequences.Add(reviewer.Sequence);
        }

        Auditor<TUserId>? nextApprover = null;
        var unassigned = new List<IdName<TUserId>>();

        // The first unmatched auditor in sorted order becomes the next approver. For example,
        // auditors at Sequence 1, 2 and 3 with a record for 1 give unassigned [2, 3] and
        // NextSequence 2. Records for all three leave the list empty, so UnassignedReviewers is
        // null, NextSequence 0 and IsReviewer false.
        foreach (var auditor in sortedAuditors)
        {
            if (!assignedSequences.Contains(auditor.Sequence))
            {
                unassigned.Add(new IdName<TUserId> { Id = auditor.Id, Name = auditor.Name });
                if (nextApprover == null) nextApprover = auditor;
            }
        }

        // The predicate is invoked whenever it is non-null, before the count check. A skipped item
        // still gets its NextSequence, but IsReviewer is false.
        var shouldShow = (shouldSkipUnassignedReviewers?.Invoke(item) != true) && unassigned.Count > 0;
        item.UnassignedReviewers = shouldShow ? unassigned : null;
        item.NextSequence = nextApprover?.Sequence ?? 0;
        item.IsReviewer = shouldShow && nextApprover != null && userIdEqualityComparer.Equals(nextApprover.Id, userId);
    }

    private static void SetEmptyReviewerState<TItem, TUserId>(TItem item)
        where TItem : IUnassignedReviewers<TUserId>
    {
        item.UnassignedReviewers = null;
        item.NextSequence = 0;
        item.IsReviewer = false;
    }

    private static readonly ParallelOptions ParallelOptionsDefault = new ParallelOptions();
    #endregion
}
