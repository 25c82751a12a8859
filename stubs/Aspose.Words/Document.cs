// Plain stand-in for Aspose.Words' Document (Aspose.Words is a paid renderer, not rebuilt): it keeps
// the lines of a .docx's paragraphs and table rows, in order, and saves them as a plain text PDF.
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Aspose.Words.Loading;
using Aspose.Words.Saving;

namespace Aspose.Words;

/// <summary>
/// A loaded document.
/// </summary>
public class Document
{
    private const int LinesPerPage = 52;
    private const int CharactersPerLine = 90;
    private readonly List<string> _lines = [];

    /// <summary>
    /// Loads a .docx from a stream.
    /// </summary>
    public Document(Stream stream, LoadOptions loadOptions)
    {
        using var document = WordprocessingDocument.Open(stream, false);
        Read(document.MainDocumentPart.Document.Body);
    }

    /// <summary>
    /// Loads a .docx file.
    /// </summary>
    public Document(string fileName, LoadOptions loadOptions)
    {
        using var document = WordprocessingDocument.Open(fileName, false);
        Read(document.MainDocumentPart.Document.Body);
    }

    /// <summary>
    /// Writes the document's text as a PDF.
    /// </summary>
    public void Save(Stream stream, PdfSaveOptions saveOptions)
    {
        var pages = _lines.SelectMany(Wrap).Chunk(LinesPerPage).DefaultIfEmpty([]).ToList();
        var objects = new List<string>
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            $"<< /Type /Pages /Kids [{string.Join(' ', pages.Select((_, i) => $"{4 + 2 * i} 0 R"))}] /Count {pages.Count} >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
        };
        for (var i = 0; i < pages.Count; i++)
        {
            var content = $"BT /F1 11 Tf 14 TL 50 792 Td {string.Join(" T* ", pages[i].Select(line => $"({Escape(line)}) Tj"))} ET";
            objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {5 + 2 * i} 0 R >>");
            objects.Add($"<< /Length {content.Length} >>\nstream\n{content}\nendstream");
        }

        var pdf = new StringBuilder("%PDF-1.7\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Count; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
        offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        // One byte per character, so the offsets counted in characters are byte offsets.
        stream.Write(Encoding.Latin1.GetBytes(pdf.ToString()));
    }

    private void Read(OpenXmlElement element)
    {
        foreach (var child in element.ChildElements)
        {
            switch (child)
            {
                case Paragraph paragraph:
                    _lines.AddRange(TextOf(paragraph).Split('\n'));
                    break;
                case TableRow row:
                    _lines.Add(string.Join("  ", row.Elements<TableCell>().Select(cell => string.Join(" ", cell.Elements<Paragraph>().Select(TextOf)))));
                    break;
                default:
                    Read(child);
                    break;
            }
        }
    }

    private static string TextOf(Paragraph paragraph) => string.Concat(paragraph.Descendants().Select(e => e switch
    {
        Text text => text.Text,
        Break => "\n",
        TabChar => "    ",
        _ => string.Empty,
    }));

    private static IEnumerable<string> Wrap(string line) => line.Length == 0 ? [line] : line.Chunk(CharactersPerLine).Select(chunk => new string(chunk));

    /// <summary>
    /// PDF string text: outside Latin-1 becomes '?', and \ ( ) are escaped.
    /// </summary>
    private static string Escape(string text) => string.Concat(text.Select(c => c switch
    {
        '\\' or '(' or ')' => $"\\{c}",
        > 'ÿ' or < ' ' => "?",
        _ => c.ToString(),
    }));
}
