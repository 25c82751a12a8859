/*
 * Covers turning models into Word template values, filling a .docx template, and converting Word
 * to PDF. ToWordParametersAsync builds a dictionary from the model's properties and Word
 * attributes. ToWordAsync fills a template with those values and returns a stream. ToPdfAsync or
 * ToPdf turn that stream or a file into a PDF, whose text PdfLines reads back. xUnit creates a new
 * instance for each test, so each test gets its own temp folder, which Dispose removes.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using MiniSoftware;

namespace RenneVik.Tests;

public sealed class WordAndPdfTests : IDisposable
{
    /// <summary>
    /// Created per test instance, so templates from different tests never collide.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("rennevik-word").FullName;

    /// <summary>
    /// Removes the folder and everything in it after each test.
    /// </summary>
    public void Dispose() => Directory.Delete(_folder, recursive: true);

    [Fact]
    public async Task ToWordParametersAsyncBuildsTheTemplateValues()
    {
        var values = await Report.Sample().ToWordParametersAsync();

        // Ignored properties are absent and Amount appears as Total. SiteUrl and ManualName are
        // used by the hyperlinks but do not appear as keys of their own.
        Assert.Equal(["Logo", "ManualUrl", "Owner", "Rows", "Signers", "Site", "Stamp", "Status", "Title", "Total"], values.Keys.Order());
        // Lookups ignore case, so "title" finds Title. Nested dictionaries do the same, as "name"
        // shows.
        Assert.Equal("Q3 report", values["title"]);
        Assert.Equal(12.5m, values["Total"]);
        // A class property becomes a nested dictionary, and a list of classes becomes a list of
        // dictionaries.
        Assert.Equal("Ann", ((Dictionary<string, object>)values["Owner"])["name"]);
        Assert.Equal(41, ((List<Dictionary<string, object>>)values["Rows"])[1]["Age"]);

        var logo = Assert.IsType<MiniWordPicture>(values["Logo"]);
        Assert.Equal((64, 48), (logo.Width, logo.Height));
        Assert.Equal("png", logo.Extension);
        // The data URI text decodes to the same bytes as the raw Logo.
        Assert.Equal(Convert.FromBase64String(Report.PngBase64), Assert.IsType<MiniWordPicture>(values["Stamp"]).Bytes);

        var site = Assert.IsType<MiniWordHyperLink>(values["Site"]);
        Assert.Equal(("Example", "https://example.com/"), (site.Text, site.Url));
        var manual = Assert.IsType<MiniWordHyperLink>(values["ManualUrl"]);
        Assert.Equal(("Manual", "https://example.com/manual.pdf"), (manual.Text, manual.Url));

        var status = Assert.IsType<MiniWordColorText>(values["Status"]);
        Assert.Equal(("Approved", "FF0000", "FFFF00"), (status.Text, status.FontColor, status.HighlightColor));

        // One MiniWordForeach per signer, each carrying the separator.
        var signers = Assert.IsType<List<MiniWordForeach>>(values["Signers"]);
        Assert.Equal(["Ann", "Bob"], signers.Select(s => s.Value["Name"]));
        Assert.All(signers, s => Assert.Equal("; ", s.Separator));

        // Null gives an empty dictionary rather than an exception.
        Assert.Empty(await ((object)null).ToWordParametersAsync());
    }

    [Fact]
    public async Task ToWordParametersAsyncLeavesOutEmptyValues()
    {
        // Blank strings, empty lists, lists holding only null, and null properties are left out.
        // Value types are kept even at zero, so Total stays, and Owner keeps only Age.
        var values = await new Report { Title = "t", Stamp = "  ", Rows = [], Signers = [null], Owner = new Person() }.ToWordParametersAsync();

        Assert.Equal(["Owner", "Title", "Total"], values.Keys.Order());
        Assert.Equal(["Age"], ((Dictionary<string, object>)values["Owner"]).Keys);
    }

    [Fact]
    public async Task ToWordAsyncFillsTheTemplate()
    {
        var template = Report.CreateTemplate(Path.Combine(_folder, "report.docx"));

        using var typed = await Report.Sample().ToWordAsync(template);
        using var word = WordprocessingDocument.Open(typed, false);
        var main = word.MainDocumentPart;
        // Top-level paragraphs only. Index 3 holds the two pictures and is not checked as text,
        // and the table is checked separately.
        var lines = main.Document.Body.Elements<Paragraph>().Select(p => p.InnerText).ToArray();

        Assert.Equal("Title: Q3 report", lines[0]);
        Assert.Equal("Owner: Ann (30)", lines[1]);
        Assert.Equal("Total: 12.5", lines[2]);
        Assert.Equal("Site: Example Manual: Manual", lines[4]);
        Assert.Equal("Status: Approved", lines[5]);
        Assert.Equal("Signer Ann; Signer Bob", lines[6]);
        // A tag with no value stays as written.
        Assert.Equal("Keep {{Unknown}}", lines[7]);
        // The template row repeats once per item under the header.
        Assert.Equal(["NameAge", "Ann30", "Bob41"], main.Document.Body.Descendants<TableRow>().Select(r => r.InnerText));

        Assert.Equal(2, main.ImageParts.Count());
        var extents = main.Document.Body.Descendants<DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent>().ToList();
        // The size is in EMU at 9525 per pixel: 64 px gives 609600 wide and 48 px gives 457200
        // high.
        Assert.Equal((64 * 9525, 48 * 9525), (extents[0].Cx.Value, extents[0].Cy.Value));
        // Stamp has no size, so it gets a width of 400 pixels.
        Assert.Equal(400 * 9525, extents[1].Cx.Value);
        Assert.Equal(["https://example.com/", "https://example.com/manual.pdf"], main.HyperlinkRelationships.Select(r => r.Uri.ToString()));
        Assert.Equal(["Example", "Manual"], main.Document.Body.Descendants<Hyperlink>().Select(h => h.InnerText));
        // Site gets the attribute's Double underline, and ManualUrl gets Single.
        Assert.Equal([UnderlineValues.Double, UnderlineValues.Single], main.Document.Body.Descendants<Hyperlink>().Select(h => h.Descendants<Underline>().Single().Val.Value));
        var colored = main.Document.Body.Descendants<Run>().Single(r => r.InnerText == "Approved");
        Assert.Equal("FF0000", colored.RunProperties.Color.Val);
        // The highlight colour is written as the run's shading fill.
        Assert.Equal("FFFF00", colored.RunProperties.Shading.Fill);

        // Casting to object selects the untyped overload, which must give the same output.
        using var untyped = await ((object)Report.Sample()).ToWordAsync(template);
        using var second = WordprocessingDocument.Open(untyped, false);
        Assert.Equal("Title: Q3 report", second.MainDocumentPart.Document.Body.Elements<Paragraph>().First().InnerText);
    }

    [Fact]
    public async Task ToWordAsyncRefusesSimpleModelsAndBlankTemplates()
    {
        // Simple values and strings are refused with ArgumentException. ThrowsAsync needs the
        // exact type here.
        await Assert.ThrowsAsync<ArgumentException>(() => 5.ToWordAsync("report.docx"));
        await Assert.ThrowsAsync<ArgumentException>(() => ((object)"text").ToWordAsync("report.docx"));
        // A blank template path and a null model both throw ArgumentNullException.
        await Assert.ThrowsAsync<ArgumentNullException>(() => Report.Sample().ToWordAsync(" "));
        await Assert.ThrowsAsync<ArgumentNullException>(() => ((Report)null).ToWordAsync("report.docx"));
        await Assert.ThrowsAsync<ArgumentException>(() => 5.ToPdfAsync("report.docx"));
        await Assert.ThrowsAsync<ArgumentNullException>(() => ((object)null).ToPdfAsync("report.docx"));
    }

    [Fact]
    public async Task ToPdfAsyncPrintsTheFilledValues()
    {
        var template = Report.CreateTemplate(Path.Combine(_folder, "report.docx"));

        using var typed = await Report.Sample().ToPdfAsync(template);
        var lines = Report.PdfLines(typed);
        Assert.Contains("Title: Q3 report", lines);
        Assert.Contains("Signer Ann; Signer Bob", lines);
        // A table row prints as one PDF line, with two spaces between its cells.
        Assert.Contains("Ann  30", lines);
        // The title must be printed before the last table row.
        Assert.True(Array.IndexOf(lines, "Title: Q3 report") < Array.IndexOf(lines, "Bob  41"));

        using var untyped = await ((object)Report.Sample()).ToPdfAsync(template);
        Assert.Contains("Owner: Ann (30)", Report.PdfLines(untyped));
    }

    [Fact]
    public async Task StreamAndFileToPdf()
    {
        var template = Report.CreateTemplate(Path.Combine(_folder, "report.docx"));
        using var word = await Report.Sample().ToWordAsync(template);
        // A non-zero position checks that ToPdf reads the whole stream and then sets the position
        // back.
        word.Position = 7;

        using var fromStream = word.ToPdf();
        Assert.Equal(7, word.Position);
        Assert.Contains("Total: 12.5", Report.PdfLines(fromStream));

        using var fromFile = template.ToPdf();
        // Converting the template file directly prints the tags unfilled.
        Assert.Contains("Title: {{Title}}", Report.PdfLines(fromFile));

        // A missing file throws FileNotFoundException. An empty path or a null stream throws
        // ArgumentNullException.
        Assert.Throws<FileNotFoundException>(() => Path.Combine(_folder, "missing.docx").ToPdf());
        Assert.Throws<ArgumentNullException>(() => "".ToPdf());
        Assert.Throws<ArgumentNullException>(() => ((Stream)null).ToPdf());
        using var closed = new MemoryStream();
        closed.Dispose();
        // A disposed stream throws ArgumentException.
        Assert.Throws<ArgumentException>(() => closed.ToPdf());
    }
}
