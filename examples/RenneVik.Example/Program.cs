/*
 * Starts a web app through Inject() and UseInject(), and registers executors for the xlsx and PDF
 * file results that the export controller returns. It then maps three minimal endpoints before the
 * controllers. Those endpoints read client details, build an image URL and read a file.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using RenneVik;

// An app using the library starts the way a Furion app starts: Inject(), then UseInject().
var builder = WebApplication.CreateBuilder(args).Inject();
builder.Services.AddControllers();
// The executors are registered as singletons against the non-generic result types, while the
// actions return the generic XlsxFileResult<StockRow> and PdfFileResult<StockReport>.
builder.Services.AddSingleton<IActionResultExecutor<XlsxFileResult>, XlsxFileResultExecutor>();
builder.Services.AddSingleton<IActionResultExecutor<PdfFileResult>, PdfFileResultExecutor>();

var app = builder.Build();
app.UseInject();

app.MapGet("/client", (HttpRequest request) =>
{
    var client = new ClientInfo(request);
    // Each value goes through ?. because ClientInfo leaves ClientType, AppType and Version null
    // when neither the headers nor a User-Agent marker supply them.
    return new { ClientType = client.ClientType?.Value, AppType = client.AppType?.Value, Version = client.Version?.ToString(), client.BrowserInfo };
});
app.MapGet("/image", (string path) => path.ToImageAbsoluteUrl());
app.MapGet("/file", async (string path) => Results.Text(await path.ReadAllBytesAsync(), "text/plain"));
app.MapControllers();

app.Run();

public class StockRow
{
    public string Name { get; set; }
    public int Qty { get; set; }
}

public class StockReport
{
    public string Title { get; set; }
    public List<StockRow> Items { get; set; }
}

[ApiController]
public class ExportController : ControllerBase
{
    /// <summary>
    /// A new list is built on every call, so each export gets its own rows.
    /// </summary>
    private static List<StockRow> Rows() => [new() { Name = "Apples", Qty = 12 }, new() { Name = "Pears", Qty = 7 }];

    [HttpGet("/stock.xlsx")]
    public IActionResult Workbook() => new XlsxFileResult<StockRow>(Rows(), "stock.xlsx");

    [HttpGet("/stock.pdf")]
    public IActionResult Pdf(string title = "Stock") =>
        new PdfFileResult<StockReport>(new StockReport { Title = title, Items = Rows() }, "/templates/stock.docx", "stock.pdf");
}
