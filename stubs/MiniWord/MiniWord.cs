// Stand-in for MiniWord's template filling (MiniWord is not served here).
using DocumentFormat.OpenXml.Packaging;

namespace MiniSoftware;

/// <summary>
/// Fills .docx templates.
/// </summary>
public static class MiniWord
{
    /// <summary>
    /// Writes a copy of the template at <paramref name="path"/> into <paramref name="stream"/>
    /// with its {{Key}} tags filled from <paramref name="value"/>; keys compare case-insensitively
    /// and a tag with no value is left as it is.
    /// </summary>
    public static async Task SaveAsByTemplateAsync(Stream stream, string path, Dictionary<string, object> value, CancellationToken cancellationToken = default)
    {
        using var document = new MemoryStream();
        await using (var template = File.OpenRead(path))
        {
            await template.CopyToAsync(document, cancellationToken).ConfigureAwait(false);
        }
        using (var word = WordprocessingDocument.Open(document, true))
        {
            new TemplateFiller(word.MainDocumentPart, value).Fill();
        }
        document.Position = 0;
        await document.CopyToAsync(stream, cancellationToken).ConfigureAwait(false);
    }
}
