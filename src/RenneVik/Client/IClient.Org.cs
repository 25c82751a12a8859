/*
 * Declares a client that asynchronously returns a list of long owner ids.
 */
namespace RenneVik.Client;

public interface IOwnerClient : IClient
{

    Task<List<long>> GetOwnerIdsAsync(CancellationToken cancellationToken = default);
}
