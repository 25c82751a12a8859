/*
 * Declares an entity that carries a string retrieval code.
 */
namespace RenneVik;

public interface IRetrieval : IEntity
{
    string RetrievalCode { get; set; }
}
