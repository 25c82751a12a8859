// Plain stand-in for Aspose.Words' font settings (Aspose.Words is a paid renderer, not rebuilt).
namespace Aspose.Words.Fonts;

/// <summary>
/// Where fonts are found.
/// </summary>
public class FontSettings
{
    /// <summary>
    /// The settings every document uses.
    /// </summary>
    public static FontSettings DefaultInstance { get; } = new();

    /// <summary>
    /// Accepts a fonts folder; this stand-in writes PDF's standard Helvetica and reads no fonts.
    /// </summary>
    public void SetFontsFolder(string fontFolder, bool recursive)
    {
    }
}
