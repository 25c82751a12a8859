/*
 * Checks the audit helpers. SetAssignedReviewers turns filled numbered slots (Audit1By…,
 * Audit1UserId…) into reviewers whose Sequence is the slot number. SetUnassignedReviewers compares
 * items against an auditor list to set UnassignedReviewers, NextSequence and IsReviewer for one
 * user. SimpleAuditor equality is checked as well.
 */
namespace RenneVik.Tests;

public class AuditTests
{
    private class Order : BaseAuditBy;

    private class Contract : BaseAuditUserId;

    private class Note : BaseUnassignedReviewers;

    /// <summary>
    /// The auditors are declared out of Sequence order (3, 1, 2). Later results list them as 7, 8,
    /// 9, so the helpers order them by Sequence.
    /// </summary>
    private static readonly Auditor[] Auditors =
    [
        new() { Id = 9, Name = "third", Sequence = 3 },
        new() { Id = 7, Name = "first", Sequence = 1 },
        new() { Id = 8, Name = "second", Sequence = 2 },
    ];

    [Fact]
    public void SetAssignedReviewersTakesTheFilledSlots()
    {
        // Slots 1 and 3 are filled, giving (7, 1) and (9, 3). The gap at slot 2 is skipped, not
        // renumbered.
        var order = new Order { Audit1By = 7, Audit3By = 9 };
        order.SetAssignedReviewers();
        Assert.Equal([(7L, 1), (9L, 3)], order.AssignedReviewers.Select(r => (r.Id, r.Sequence)));

        // A whitespace-only id counts as empty, so only slots 2 and 4 become reviewers.
        var contract = new Contract { Audit1UserId = " ", Audit2UserId = "u2", Audit4UserId = "u4" };
        contract.SetAssignedReviewers();
        Assert.Equal([("u2", 2), ("u4", 4)], contract.AssignedReviewers.Select(r => (r.Id, r.Sequence)));

        var none = new Order();
        none.SetAssignedReviewers();
        // With no filled slot the list stays null rather than becoming empty.
        Assert.Null(none.AssignedReviewers);

        var custom = new Order { Audit1By = 5, Audit2By = 6 };
        // The predicate replaces the default emptiness check. Slot 1 (5) and the unset slots (0)
        // both match, so only slot 2 (6) remains.
        custom.SetAssignedReviewers(id => id is 5 or 0);
        Assert.Equal(2, Assert.Single(custom.AssignedReviewers).Sequence);
    }

    [Fact]
    public void SetUnassignedReviewersListsWhoIsStillToReview()
    {
        var started = new Order { Audit1By = 7 };
        var fresh = new Order();
        var done = new Order { Audit1By = 7, Audit2By = 8, Audit3By = 9 };

        // The user is 8. For started, slot 1 is done, so NextSequence is 2 and auditor 8 holds
        // Sequence 2, making IsReviewer true. For fresh, 8 is unassigned but NextSequence is 1
        // (auditor 7), so IsReviewer is false. For done, nobody is left and NextSequence is 0.
        var items = new[] { started, fresh, done }.SetUnassignedReviewers<Order, long>(Auditors, userId: 8).ToArray();

        // Items come back as the same instances, in input order.
        Assert.Same(started, items[0]);
        Assert.Equal(["second", "third"], started.UnassignedReviewers.Select(r => r.Name));
        Assert.Equal(2, started.NextSequence);
        Assert.True(started.IsReviewer);

        Assert.Equal([7L, 8L, 9L], fresh.UnassignedReviewers.Select(r => r.Id));
        Assert.Equal(1, fresh.NextSequence);
        Assert.False(fresh.IsReviewer);

        Assert.Null(done.UnassignedReviewers);
        Assert.Equal(0, done.NextSequence);
        Assert.False(done.IsReviewer);
    }

    [Fact]
    public void SetUnassignedReviewersSkipsAndCountsOnlyApprovalsAfterTheLastRejection()
    {
        var now = DateTime.Now;
        // Auditors 7 and 8 approved, then 9 rejected at Sequence 3, then 7 approved again. Only
        // the approval after the last rejection by AuditTime survives, so one reviewer at Sequence
        // 1 remains and NextSequence is 2.
        var rejected = new Note
        {
            AssignedReviewers =
            [
                new() { Id = 7, Sequence = 1, AuditTime = now.AddHours(-3) },
                new() { Id = 8, Sequence = 2, AuditTime = now.AddHours(-2) },
                new() { Id = 9, Sequence = 3, AuditTime = now.AddHours(-1), IsRejected = true },
                new() { Id = 7, Sequence = 1, AuditTime = now },
            ],
        };
        var skipped = new Note();
        // A null entry among the assigned reviewers is ignored. The one approval at Sequence 1
        // gives NextSequence 2.
        var withNull = new Note { AssignedReviewers = [null, new() { Id = 7, Sequence = 1, AuditTime = now }] };

        // The skip predicate matches only skipped. Its UnassignedReviewers stays null and
        // IsReviewer false, yet NextSequence is still set to 1.
        new[] { rejected, skipped, withNull }.SetUnassignedReviewers<Note, long>(Auditors, userId: 7, shouldSkipUnassignedReviewers: n => n == skipped);

        Assert.Equal([1], rejected.AssignedReviewers.Select(r => r.Sequence));
        Assert.Equal(2, rejected.NextSequence);
        Assert.Null(skipped.UnassignedReviewers);
        Assert.Equal(1, skipped.NextSequence);
        Assert.False(skipped.IsReviewer);
        Assert.Equal(2, withNull.NextSequence);
    }

    [Fact]
    public void NonGenericSetUnassignedReviewersWorksOverLongIds()
    {
        var note = new Note();
        IEnumerable<IUnassignedReviewers> items = [note];

        // The non-generic overload takes long ids. A fresh note with user 7 (Sequence 1) is the
        // next reviewer.
        var result = items.SetUnassignedReviewers(Auditors, 7);

        Assert.Same(note, Assert.Single(result));
        Assert.True(note.IsReviewer);
        Assert.Equal(1, note.NextSequence);
        Assert.Equal(3, note.UnassignedReviewers.Count);
    }

    [Fact]
    public void SetUnassignedReviewersLeavesItemsAloneWithoutAuditorsAndRefusesNull()
    {
        var note = new Note { NextSequence = 4 };
        // An empty auditor list leaves the item untouched, so the NextSequence of 4 set beforehand
        // survives.
        new[] { note }.SetUnassignedReviewers<Note, long>([], 7);
        Assert.Equal(4, note.NextSequence);

        Assert.Throws<ArgumentNullException>(() => ((Note[])null).SetUnassignedReviewers<Note, long>(Auditors, 7));
        Assert.Throws<ArgumentNullException>(() => ((IEnumerable<IUnassignedReviewers>)[note]).SetUnassignedReviewers(null, 7));
    }

    [Fact]
    public void SimpleAuditorsAreEqualByIdAndSequence()
    {
        var a = new SimpleAuditor { Id = 1, Sequence = 2, Name = "a" };
        var b = new SimpleAuditor { Id = 1, Sequence = 2, Name = "b" };
        var c = new SimpleAuditor { Id = 1, Sequence = 3 };

        // Name is ignored: a and b share Id 1 and Sequence 2 and are equal, while c differs only
        // in Sequence and is not.
        Assert.True(a == b);
        Assert.Equal(a.GetHashCode(), b.GetHashCode());
        Assert.True(a != c);
        Assert.False(a.Equals(null));
        // The comparer members treat two nulls as equal and hash null to 0, so an auditor can
        // serve as a HashSet comparer that collapses a and b into one entry.
        Assert.True(a.Equals(null, null));
        Assert.Equal(0, a.GetHashCode(null));
        Assert.Single(new HashSet<SimpleAuditor<long>>([a, b], a));
        Assert.True(new SimpleAuditor<string>() == new SimpleAuditor<string>());
    }
}
