// Stand-in for MiniWord's hyperlink target frame (MiniWord is not served here).
namespace MiniSoftware.Utility;

/// <summary>
/// Where a hyperlink opens.
/// </summary>
public enum TargetFrameType
{
    /// <summary>
    /// In the same frame; no target frame is written.
    /// </summary>
    Self,
}
