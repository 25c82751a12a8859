/*
 * Checks the ToExcelAsync extension against the MiniExcel reader and against OpenXml, which
 * locates the cells where pictures are anchored. Each test instance works in its own temporary
 * folder, deleted on Dispose. The tests cover sheet names, the optional header row, pictures taken
 * from base64 strings or byte arrays, single enumeration of deferred input, and template filling.
 */
using DocumentFormat.OpenXml.Packaging;
using MiniExcelLibs;
using Xdr = DocumentFormat.OpenXml.Drawing.Spreadsheet;

namespace RenneVik.Tests;

public sealed class ExcelTests : IDisposable
{
    /// <summary>
    /// CreateTempSubdirectory adds a random suffix to the prefix, so parallel instances never share
    /// a folder.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("rennevik-excel").FullName;

    public void Dispose() => Directory.Delete(_folder, recursive: true);

    private static List<StockRow> Stock() => [new() { Name = "Ann", Qty = 2 }, new() { Name = "Bob", Qty = 3 }];

    /// <summary>
    /// The zero-based (column, row) of every picture anchored in the workbook, read with OpenXml: a
    /// sheet has at most one drawing part, and its root is a worksheet drawing.
    /// </summary>
    public static (int Column, int Row)[] PictureCells(Stream workbook)
    {
        var cells = new List<(int, int)>();
        using (var document = SpreadsheetDocument.Open(workbook, false))
        {
            foreach (var sheet in document.WorkbookPart.WorksheetParts)
            {
                var drawings = sheet.GetPartsOfType<DrawingsPart>().ToList();
                // All pictures of a sheet are expected in one drawing part. Two pictures in
                // different columns must not create two parts.
                Assert.True(drawings.Count <= 1, $"{drawings.Count} drawing parts in one sheet");
                // The FromMarker of an anchor gives the zero-based column and row of its top-left
                // cell.
                cells.AddRange(drawings.SelectMany(d => d.WorksheetDrawing.Descendants<Xdr.FromMarker>())
                    .Select(from => (int.Parse(from.ColumnId.Text), int.Parse(from.RowId.Text))));
            }
        }
        // The read-only OpenXml pass moves the stream. Rewinding lets MiniExcel.Query read it from
        // the start afterwards.
        workbook.Position = 0;
        // Tuples sort by column, then row, so the result does not depend on anchor order in the
        // XML.
        return cells.Order().ToArray();
    }

    [Fact]
    public async Task ToExcelAsyncWritesEveryRow()
    {
        using var stream = await Stock().ToExcelAsync(sheetName: "Stock");

        // The returned stream is already rewound to 0.
        Assert.Equal(0, stream.Position);
        Assert.Equal(["Stock"], MiniExcel.GetSheetNames(stream));
        Assert.Equal([("Ann", 2), ("Bob", 3)], MiniExcel.Query<StockRow>(stream).Select(r => (r.Name, r.Qty)));
    }

    [Fact]
    public async Task ToExcelAsyncWithoutAHeaderStartsWithTheData()
    {
        using var stream = await Stock().ToExcelAsync(printHeader: false);

        // Without a header row the reader keys cells by column letter, so "A" holds the first
        // value.
        var rows = MiniExcel.Query(stream, useHeaderRow: false).Cast<IDictionary<string, object>>().ToList();
        Assert.Equal(2, rows.Count);
        Assert.Equal("Ann", rows[0]["A"]);
    }

    [Fact]
    public async Task ToExcelAsyncPlacesPicturesInTheirColumns()
    {
        var png = Convert.FromBase64String(Report.PngBase64);
        // Ann's Photo is a data URI and her Logo raw bytes. Bob has only a Logo. Cid's Photo is
        // neither base64 nor a file, so it must stay text.
        var rows = new List<PhotoRow>
        {
            new() { Name = "Ann", Photo = "data:image/png;base64," + Report.PngBase64, Logo = png },
            new() { Name = "Bob", Logo = png },
            new() { Name = "Cid", Photo = "not base64 and no file" },
        };

        using var stream = await rows.ToExcelAsync();

        // Photo is column B (by name) and Logo column D (index 3); data starts on row 2.
        Assert.Equal([(1, 1), (3, 1), (3, 2)], PictureCells(stream));
        // Ann's picture cells come back empty and her input row's Logo is null afterwards, so the
        // export clears picture members on the items it is given.
        var cells = MiniExcel.Query(stream, useHeaderRow: true).Cast<IDictionary<string, object>>().ToList();
        Assert.Null(cells[0]["Photo"]);
        Assert.Null(cells[0]["Logo"]);
        Assert.Equal("not base64 and no file", cells[2]["Photo"]);
        Assert.Null(rows[0].Logo);

        using var noHeader = await new List<PhotoRow> { new() { Name = "Ann", Logo = png } }.ToExcelAsync(printHeader: false);
        // Without a header the first data row is row 0, so Ann's Logo anchors at (3, 0).
        Assert.Equal([(3, 0)], PictureCells(noHeader));
    }

    [Fact]
    public async Task ToExcelAsyncTakesADeferredSequenceOnce()
    {
        // Select creates new PhotoRow objects on every enumeration. If the sequence were
        // enumerated twice, later rows would still hold the base64 text and the Photo cells would
        // not be empty. A bare base64 string without a data: prefix is also accepted.
        var rows = Enumerable.Range(1, 3).Select(i => new PhotoRow { Name = $"R{i}", Photo = Report.PngBase64 });

        using var stream = await rows.ToExcelAsync();

        Assert.Equal([(1, 1), (1, 2), (1, 3)], PictureCells(stream));
        Assert.All(MiniExcel.Query(stream, useHeaderRow: true).Cast<IDictionary<string, object>>(), row => Assert.Null(row["Photo"]));
    }

    [Fact]
    public async Task ToExcelAsyncFillsATemplate()
    {
        var template = Path.Combine(_folder, "template.xlsx");
        // The template is a sheet whose A1 is "Rows: {{Count}}", saved without a header.
        MiniExcel.SaveAs(template, new[] { new { A = "Rows: {{Count}}" } }, printHeader: false);

        using var stream = await Stock().ToExcelAsync(templatePath: template);

        // With two stock rows, {{Count}} becomes 2.
        Assert.Equal("Rows: 2", MiniExcel.Query(stream, useHeaderRow: false).Cast<IDictionary<string, object>>().Single()["A"]);
    }
}
