/*
 * Collects the claim-type strings that account and application claims are keyed by, as
 * compile-time constants, so code that writes claims and code that reads them name the same type
 * without retyping a URI. All but the last two share one schemas.xmlsoap.org prefix and differ
 * only in their final path segments, grouped under account/, manage/ and application/. Most fields
 * carry a Display attribute whose Name is a Chinese label that reflection can read for lists or
 * forms. The class holds no state and no methods.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace RenneVik.Security.Claims
{
    /// <summary>
    /// Because these are const, each value is copied into every calling assembly at compile time,
    /// so a changed string only reaches callers after they are rebuilt. Claims created with the old
    /// string will then no longer match lookups made with the new one.
    /// </summary>
    public static class DefaultClaimTypes
    {
        /// <summary>
        /// The token value and its type are two separate claims, so reading both takes two lookups.
        /// </summary>
        [Display(Name = "访问令牌")]
        public const string AccessToken = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/access_token";

        [Display(Name = "访问令牌类型")]
        public const string AccessTokenType = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/access_token_type";

        [Display(Name = "管理员 ID")]
        public const string AccountManagerId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/managerid";

        /// <summary>
        /// Each organisational level (agent, merchant, enterprise, owner, corp, project, branch,
        /// district, structure, team, group, store, employee) gets one type for the ID and another
        /// for the name, so a lookup by one never returns the other. Keep that pairing when adding
        /// a level.
        /// </summary>
        [Display(Name = "所属代理商 ID")]
        public const string AccountAgentId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/agentid";

        [Display(Name = "所属代理商名称")]
        public const string AccountAgentName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/agentname";

        [Display(Name = "所属商户 ID")]
        public const string AccountMerchantId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/merchantid";

        [Display(Name = "所属商户名称")]
        public const string AccountMerchantName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/merchantname";

        [Display(Name = "所属企业 ID")]
        public const string AccountEnterpriseId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/enterpriseid";

        [Display(Name = "所属企业名称")]
        public const string AccountEnterpriseName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/enterprisename";

        [Display(Name = "所属所有者 ID")]
        public const string AccountOwnerId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/ownerid";

        [Display(Name = "所属所有者名称")]
        public const string AccountOwnerName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/ownername";

        [Display(Name = "所属公司 ID")]
        public const string AccountCorpId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/corpid";

        [Display(Name = "所属公司名称")]
        public const string AccountCorpName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/corpname";

        [Display(Name = "所属项目 ID")]
        public const string AccountProjectId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/projectid";

        [Display(Name = "所属项目名称")]
        public const string AccountProjectName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/projectname";

        [Display(Name = "所属分部 ID")]
        public const string AccountBranchId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/branchid";

        [Display(Name = "所属分部名称")]
        public const string AccountBranchName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/branchname";

        [Display(Name = "所属片区 ID")]
        public const string AccountDistrictId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/districtid";

        [Display(Name = "所属片区名称")]
        public const string AccountDistrictName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/districtname";

        [Display(Name = "所属组织 Id")]
        public const string AccountStructureId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/structureid";

        [Display(Name = "所属组织名称")]
        public const string AccountStructureName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/structurename";

        [Display(Name = "所属团队 Id")]
        public const string AccountTeamId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/teamid";

        [Display(Name = "所属团队名称")]
        public const string AccountTeamName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/teamname";

        /// <summary>
        /// These two sit under manage/ rather than account/ and have no Display attribute, so code
        /// that reads Display Name through reflection finds no label for them. Nothing here fixes
        /// how several team values are stored.
        /// </summary>
        public const string ManageTeamIds = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/manage/teamids";

        public const string ManageTeamNames = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/manage/teamnames";

        [Display(Name = "所属组/集团 Id")]
        public const string AccountGroupId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/groupid";

        [Display(Name = "所属组/集团名称")]
        public const string AccountGroupName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/groupname";

        [Display(Name = "所属门店 ID")]
        public const string AccountStoreId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/storeid";

        [Display(Name = "所属门店名称")]
        public const string AccountStoreName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/storename";

        [Display(Name = "员工 ID")]
        public const string AccountEmployeeId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/employeeid";

        [Display(Name = "员工名称")]
        public const string AccountEmployeeName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/employeename";

        [Display(Name = "帐号类型")]
        public const string AccountType = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/type";

        [Display(Name = "帐号昵称")]
        public const string AccountNickName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/nickname";

        [Display(Name = "帐号姓名")]
        public const string AccountRealName = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/realname";

        [Display(Name = "帐号性别")]
        public const string AccountGender = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/gender";

        [Display(Name = "帐号头像")]
        public const string AccountAvatar = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/avatar";

        [Display(Name = "帐号 OpenID")]
        public const string AccountOpenid = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/openid";

        [Display(Name = "租户Id")]
        public const string AccountTenantId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/TenantId";

        [Display(Name = "用户平台卡 ID")]
        public const string PlatformCardId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/platformcardid";

        [Display(Name = "用户微信卡 ID")]
        public const string WeChatCardId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/wechatcardid";

        [Display(Name = "防伪印章")]
        public const string AccountSecurityStamp = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/securitystamp";

        /// <summary>
        /// Role names and role IDs are separate types, so code that needs both must read two
        /// claims. The labels call each a list, but nothing in this class sets how the items are
        /// joined.
        /// </summary>
        [Display(Name = "角色名称列表")]
        public const string AccountRoleNames = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/rolenames";

        [Display(Name = "权限 Id 列表")]
        public const string AccountRoleIds = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/roleids";

        /// <summary>
        /// This constant and ApplicationScopes sit under application/ instead of account/, which
        /// keeps them apart from the per-account types in any prefix-based grouping.
        /// </summary>
        [Display(Name = "APP ID")]
        public const string ApplicationId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/application/appid";

        [Display(Name = "个推 ClientId")]
        public const string AccountClientId = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/clientid";

        [Display(Name = "IOS DeviceToken")]
        public const string AccountDeviceToken = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/account/devicetoken";

        [Display(Name = "APP 的授权范围")]
        public const string ApplicationScopes = "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/VelraTro/application/scopes";

        /// <summary>
        /// Unlike every other constant, this value is a plain name and not a URI. It therefore fits
        /// as a claim value rather than a claim type, and its label reads as the system default
        /// identity provider.
        /// </summary>
        [Display(Name = "系统默认身份提供者")]
        public const string DefaultIdentityProvider = "ASP.NET Identity";

        /// <summary>
        /// This is the only type outside the shared prefix. It uses the schemas.microsoft.com
        /// access-control-service namespace, so it matches claims issued under that URI rather than
        /// this class's own scheme.
        /// </summary>
        [Display(Name = "身份提供者")]
        public const string IdentityProvider = "http://schemas.microsoft.com/accesscontrolservice/2010/07/claims/identityprovider";
    }
}
