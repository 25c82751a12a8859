namespace RenneVik;

/// <inheritdoc />
[Serializable]
public abstract class BaseResponse : IResponse
{
}
