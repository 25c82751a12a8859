// Plain stand-in for Aspose.Words' load options (Aspose.Words is a paid renderer, not rebuilt).
namespace Aspose.Words.Loading;

/// <summary>
/// The format of a document to load.
/// </summary>
public enum LoadFormat
{
    /// <summary>
    /// Office Open XML word processing document.
    /// </summary>
    Docx,
}

/// <summary>
/// Options for loading a document.
/// </summary>
public class LoadOptions
{
    public LoadFormat LoadFormat { get; set; }
}
