namespace RenneVik.Client;

/// <summary>
/// 菜单服务客户端
/// </summary>
public interface IMenuClient : IClient
{
    /// <summary>
    /// 获取按钮权限集合
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [DisplayName("获取按钮权限集合")]
    Task<List<string>> GetOwnBtnPermsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// 获取系统所有按钮权限集合
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [DisplayName("获取系统所有按钮权限集合")]
    Task<List<string>> GetAllBtnPermsAsync(CancellationToken cancellationToken = default);
}
