namespace RenneVik;

/// <summary>
/// 响应标记接口
/// </summary>
public interface IResponse
{
}
