/*
 * Shared models and helpers for the Word, PDF and Excel tests. Report has one property for each
 * Word template attribute. Sample fills them all, and CreateTemplate writes a matching .docx with
 * a tag for each. PdfLines reads back the text a generated PDF shows, so tests can compare lines.
 * The attribute arguments here are exactly what the Word tests assert, so changing either side
 * means changing both.
 */
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using MiniSoftware.Attributes;

namespace RenneVik.Tests;

public class Person
{
    public string Name { get; set; }
    public int Age { get; set; }
}

public class Report
{
    /// <summary>
    /// Base64 text for a PNG image. Logo uses the decoded bytes, and Stamp uses the same text as a
    /// data URI.
    /// </summary>
    public const string PngBase64 = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";

    public string Title { get; set; }

    /// <summary>
    /// WordIgnore keeps a property out of the template values. SiteUrl and ManualName are still
    /// read through the hyperlink attributes that name them.
    /// </summary>
    [WordIgnore]
    public string Secret { get; set; }

    /// <summary>
    /// The template key becomes Total instead of Amount.
    /// </summary>
    [Word("Total")]
    public decimal Amount { get; set; }

    public Person Owner { get; set; }

    public List<Person> Rows { get; set; }

    /// <summary>
    /// Width and height in pixels. The Word test checks the drawn extent as 64×9525 by 48×9525 EMU.
    /// </summary>
    [WordPicture(Extension = "png", Width = 64, Height = 48)]
    public byte[] Logo { get; set; }

    /// <summary>
    /// No size is given here, and the Word test expects a width of 400 pixels.
    /// </summary>
    [WordPicture]
    public string Stamp { get; set; }

    /// <summary>
    /// Site supplies the link text and SiteUrl the address, with a double underline.
    /// </summary>
    [WordHyperLink(UrlPropertyName = nameof(SiteUrl), UnderLineValue = UnderlineValues.Double)]
    public string Site { get; set; }

    [WordIgnore]
    public string SiteUrl { get; set; }

    /// <summary>
    /// The reverse pairing: ManualUrl is the address and ManualName the text.
    /// </summary>
    [WordHyperLink(TextPropertyName = nameof(ManualName))]
    public string ManualUrl { get; set; }

    [WordIgnore]
    public string ManualName { get; set; }

    [WordColorText(FontColor = "FF0000", HighlightColor = "FFFF00")]
    public string Status { get; set; }

    /// <summary>
    /// Each signer fills the tagged paragraph once, and the copies are joined by "; ".
    /// </summary>
    [WordForeach(Separator = "; ")]
    public List<Person> Signers { get; set; }

    public static Report Sample() => new()
    {
        Title = "Q3 report",
        Secret = "hidden",
        Amount = 12.5m,
        Owner = new Person { Name = "Ann", Age = 30 },
        Rows = [new Person { Name = "Ann", Age = 30 }, new Person { Name = "Bob", Age = 41 }],
        Logo = Convert.FromBase64String(PngBase64),
        Stamp = "data:image/png;base64," + PngBase64,
        Site = "Example",
        SiteUrl = "https://example.com/",
        ManualUrl = "https://example.com/manual.pdf",
        ManualName = "Manual",
        Status = "Approved",
        Signers = [new Person { Name = "Ann" }, new Person { Name = "Bob" }],
    };

    /// <summary>
    /// Writes a .docx holding a tag for every value of <see cref="Sample"/>, a table row for Rows
    /// and one tag with no value.
    /// </summary>
    public static string CreateTemplate(string path)
    {
        // The using declaration disposes the package when the method returns, which writes it to
        // path.
        using var document = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
        var body = new Body();
        // Each line becomes one paragraph with one run, so no tag is split across runs.
        // {{Unknown}} has no value in Sample.
        foreach (var line in new[]
        {
            "Title: {{Title}}", "Owner: {{Owner.Name}} ({{Owner.Age}})", "Total: {{Total}}", "{{Logo}}{{Stamp}}",
            "Site: {{Site}} Manual: {{ManualUrl}}", "Status: {{Status}}", "Signer {{Signers.Name}}", "Keep {{Unknown}}",
        })
        {
            body.Append(Paragraph(line));
        }
        // A header row and one template row. The Rows tags expand into one row per item.
        body.Append(new Table(Row("Name", "Age"), Row("{{Rows.Name}}", "{{Rows.Age}}")));
        document.AddMainDocumentPart().Document = new Document(body);
        return path;
    }

    /// <summary>
    /// Space Preserve keeps leading and trailing spaces that XML whitespace handling would
    /// otherwise drop.
    /// </summary>
    private static Paragraph Paragraph(string text) => new(new Run(new Text(text) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve }));

    private static TableRow Row(params string[] cells) => new(cells.Select(c => new TableCell(Paragraph(c))));

    /// <summary>
    /// The text shown by a PDF's uncompressed text operators, one string per line.
    /// </summary>
    public static string[] PdfLines(Stream pdf)
    {
        // Latin1 maps every byte to one character, so the binary parts of the PDF read without
        // decoding errors.
        using var reader = new StreamReader(pdf, System.Text.Encoding.Latin1);
        var text = reader.ReadToEnd();
        Assert.StartsWith("%PDF-", text);
        // Matches a literal string followed by Tj, allowing escaped characters such as \) inside
        // it, then turns the escapes back into characters. Text inside compressed streams is not
        // found.
        return Regex.Matches(text, @"\(((?:\\.|[^\\)])*)\)\s*Tj").Select(m => Regex.Unescape(m.Groups[1].Value)).ToArray();
    }
}

public class StockRow
{
    public string Name { get; set; }
    public int Qty { get; set; }
}

public class PhotoRow
{
    public string Name { get; set; }

    /// <summary>
    /// Picture columns are marked by name here and by index on Logo.
    /// </summary>
    [MiniExcelLibs.Attributes.ExcelPictureColumnName("Photo")]
    public string Photo { get; set; }

    [MiniExcelLibs.Attributes.ExcelPictureColumnIndex(3)]
    public byte[] Logo { get; set; }
}
