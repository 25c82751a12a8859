// Stand-in for Furion's dependency markers (Furion is not served here).
namespace Furion.DependencyInjection;

/// <summary>
/// Marks a service with a transient lifetime.
/// </summary>
public interface ITransient
{
}

/// <summary>
/// Marks a service with a scoped lifetime.
/// </summary>
public interface IScoped
{
}

/// <summary>
/// Marks a service interface that is registered only under itself.
/// </summary>
public interface IPrivateDependency
{
}
