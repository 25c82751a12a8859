using AutoFixture;
using System.Security.Claims;
using System.Text.Json.Nodes;

namespace RenneVik;

/// <summary>
/// Per-request view of the signed-in user. IScoped gives one instance per request scope, so
/// longer-lived services should not hold it. GetValue reads any claim by its type, and
/// GetValue&lt;TValue&gt; converts the claim value to TValue.
/// </summary>
public interface IUserManager : IScoped, IPrivateDependency
{
    /// <summary>
    /// 客户端信息
    /// </summary>
    ClientInfo Client { get; }

    /// <summary>
    /// 用户ID
    /// </summary>
    long UserId { get; }

    /// <summary>
    /// 租户ID
    /// </summary>
    long TenantId { get; }

    /// <summary>
    /// 账号
    /// </summary>
    string Account { get; }

    /// <summary>
    /// 用户姓名
    /// </summary>
    string RealName { get; }

    /// <summary>
    /// 是否是超级管理员
    /// </summary>
    bool IsSuperAdmin { get; }

    /// <summary>
    /// 参建单位ID
    /// </summary>
    long OwnerId { get; }

    /// <summary>
    /// 参建单位名称
    /// </summary>
    string OwnerName { get; }

    /// <summary>
    /// 项目ID
    /// </summary>
    long ProjectId { get; }

    /// <summary>
    /// 项目名称
    /// </summary>
    string ProjectName { get; }

    /// <summary>
    /// 公司ID
    /// </summary>
    long CorpId { get; }

    /// <summary>
    /// 公司名称
    /// </summary>
    string CorpName { get; }

    /// <summary>
    /// 班组Id。
    /// </summary>
    long TeamId { get; }

    /// <summary>
    /// 班组名称。
    /// </summary>
    string TeamName { get; }

    /// <summary>
    /// 有权限管理的班组ID集合
    /// </summary>
    IEnumerable<long> ManageTeamIds { get; }

    /// <summary>
    /// 有权限管理的班组名称集合
    /// </summary>
    IEnumerable<string> ManageTeamNames { get; }

    #region 微信Id

    /// <summary>
    /// 授权Id
    /// 微信登录授权时的唯一标识
    /// </summary>
    string OpenId { get; }

    #endregion 微信Id

    /// <summary>
    /// 获取Claim
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="claimType"></param>
    /// <returns></returns>
    TValue GetValue<TValue>(string claimType);

    /// <summary>
    /// 获取Claim
    /// </summary>
    /// <param name="claimType"></param>
    /// <returns></returns>
    string GetValue(string claimType);
}
