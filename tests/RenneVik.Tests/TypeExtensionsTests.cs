/*
 * Checks the Type helper extensions: which types count as simple or numeric, interface and
 * open-generic matching, the choice of a primary interface, and empty values per type. The lib
 * alias reaches the library's System.Reflection.TypeExtensions by its full name, because the
 * framework has a class with the same full name.
 */
extern alias lib;

using System.Reflection;
using RenneVik.Client;
using RenneVik.Response;

namespace RenneVik.Tests;

public class TypeExtensionsTests
{
    /// <summary>
    /// Plain has no Empty member and WithEmpty has one, which decides what GetEmptyValue returns
    /// for each.
    /// </summary>
    private enum Plain { A }

    private enum WithEmpty { Empty = -1024, A = 1 }

    private interface IWidget;

    private interface IThing;

    /// <summary>
    /// Widget lists IThing first, so a primary interface chosen by name has to skip it.
    /// </summary>
    private class Widget : IThing, IWidget;

    private class OrderService : IDisposable, RenneVik.IService
    {
        public void Dispose() { }
    }

    private class Gadget : IThing, Furion.DependencyInjection.IPrivateDependency;

    [Fact]
    public void SimpleAndNumericTypes()
    {
        // Simple types are primitives, their nullable forms, string, enums and Guid.
        Assert.True(typeof(int).IsSimpleType());
        Assert.True(typeof(int?).IsSimpleType());
        Assert.True(typeof(string).IsSimpleType());
        Assert.True(typeof(Plain).IsSimpleType());
        Assert.True(typeof(Guid).IsSimpleType());
        Assert.False(typeof(object).IsSimpleType());
        Assert.False(typeof(List<int>).IsSimpleType());

        Assert.True(typeof(decimal).IsNumericType());
        Assert.True(typeof(Plain).IsNumericType());
        // The numeric check does not unwrap Nullable, unlike the simple check.
        Assert.False(typeof(int?).IsNumericType());
        // The value overload tests the runtime type, and null gives false.
        Assert.True(5L.IsNumericType());
        Assert.False("5".IsNumericType());
        Assert.False(((object)null).IsNumericType());
        Assert.True(typeof(int).IsType<int>());
        Assert.False(typeof(int).IsType<long>());
    }

    [Fact]
    public void ImplementedAndRawGenerics()
    {
        Assert.True(typeof(IdName).Implemented<IEntity>());
        Assert.False(typeof(object).Implemented<IEntity>());
        // Implemented matches closed types only. An open generic needs HasImplementedRawGeneric.
        Assert.False(typeof(List<int>).Implemented(typeof(IList<>)));
        Assert.False(((Type)null).Implemented(typeof(IEntity)));

        Assert.True(typeof(List<int>).HasImplementedRawGeneric(typeof(IEnumerable<>)));
        Assert.True(typeof(ListResult<int>).HasImplementedRawGeneric(typeof(IEnumerableResult<>)));
        // Raw-generic matching also follows base classes, not only interfaces.
        Assert.True(typeof(BaseRemoteClient).HasImplementedRawGeneric(typeof(BaseSimpleClient)));
        Assert.False(typeof(string).HasImplementedRawGeneric(typeof(List<>)));
    }

    [Fact]
    public void PrimaryInterfaceFollowsTheClassName()
    {
        Assert.Equal(typeof(IWidget), typeof(Widget).GetPrimaryInterface());
        // With no name match, IService is chosen over IDisposable, and IThing over the dependency
        // marker on Gadget.
        Assert.Equal(typeof(RenneVik.IService), typeof(OrderService).GetPrimaryInterface());
        Assert.Equal(typeof(IThing), typeof(Gadget).GetPrimaryInterface());
        Assert.Null(typeof(object).GetPrimaryInterface());
        Assert.Null(((Type)null).GetPrimaryInterface());
    }

    [Fact]
    public void EmptyValuesByType()
    {
        // int and decimal give -1024, while uint gives 0.
        Assert.Equal(-1024, typeof(int).GetEmptyValue());
        Assert.Equal(-1024M, typeof(decimal).GetEmptyValue());
        Assert.Equal(0u, typeof(uint).GetEmptyValue());
        Assert.Equal(string.Empty, typeof(string).GetEmptyValue());
        Assert.Equal(System.Data.SqlTypes.SqlDateTime.MinValue.Value, typeof(DateTime).GetEmptyValue());
        Assert.Equal(WithEmpty.Empty, typeof(WithEmpty).GetEmptyValue());
        // An enum with no Empty member, and Guid, give null through the Type overload.
        Assert.Null(typeof(Plain).GetEmptyValue());
        Assert.Null(typeof(Guid).GetEmptyValue());
        // The generic overload gives Guid.Empty, and for DateTimeOffset it gives
        // SqlDateTime.MinValue at zero offset.
        Assert.Equal(Guid.Empty, lib::System.Reflection.TypeExtensions.GetEmptyValue<Guid>());
        Assert.Equal(new DateTimeOffset(System.Data.SqlTypes.SqlDateTime.MinValue.Value, TimeSpan.Zero), lib::System.Reflection.TypeExtensions.GetEmptyValue<DateTimeOffset>());
        Assert.Null(((Type)null).GetEmptyValue());
    }
}
