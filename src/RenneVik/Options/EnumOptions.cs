namespace RenneVik.Options;

/// <summary>
/// 枚举参数配置
/// </summary>
public sealed class EnumOptions : IConfigurableOptions
{
    /// <summary>
    /// 扫描实体类程序集，默认扫描 RenneVik. 开头的程序集
    /// </summary>
    public IEnumerable<string> EntityAssemblyNames { get; set; } = new[]
    {
        "RenneVik."
    };
}
