// Stand-in for NStandard's XType (the NStandard package is not served here).
namespace NStandard;

/// <summary>
/// Type helpers.
/// </summary>
public static class XType
{
    /// <summary>
    /// Creates an instance of <paramref name="type"/> through its parameterless constructor.
    /// </summary>
    public static object CreateInstance(Type type) => Activator.CreateInstance(type);
}
