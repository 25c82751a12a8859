namespace RenneVik.Request;

/// <summary>
/// 请求参数标记接口
/// </summary>
public interface IRequest
{
}
