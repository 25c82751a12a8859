// Stand-in for Furion's options marker (Furion is not served here).
namespace Furion.ConfigurableOptions;

/// <summary>
/// Marks a class bound from configuration.
/// </summary>
public interface IConfigurableOptions
{
}
