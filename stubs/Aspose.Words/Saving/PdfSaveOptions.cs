// Plain stand-in for Aspose.Words' PDF options (Aspose.Words is a paid renderer, not rebuilt): the
// options are accepted, and this stand-in's plain text PDF has no images, fonts or structure that
// they would change.
namespace Aspose.Words.Saving;

/// <summary>
/// How images are compressed.
/// </summary>
public enum PdfImageCompression
{
    Jpeg,
}

/// <summary>
/// The PDF standard to follow.
/// </summary>
public enum PdfCompliance
{
    Pdf17,
}

/// <summary>
/// Options for saving a PDF.
/// </summary>
public class PdfSaveOptions
{
    public PdfImageCompression ImageCompression { get; set; }
    public int JpegQuality { get; set; }
    public bool InterpolateImages { get; set; }
    public bool EmbedFullFonts { get; set; }
    public bool OptimizeOutput { get; set; }
    public bool MemoryOptimization { get; set; }
    public bool ExportDocumentStructure { get; set; }
    public PdfCompliance Compliance { get; set; }
}
