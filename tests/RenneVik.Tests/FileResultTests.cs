/*
 * Runs a test host with controllers and the two file-result executors. It checks that endpoints
 * returning XlsxFileResult and PdfFileResult send the right media type and download name, and that
 * the body reads back as the expected workbook or PDF. It also checks the argument rules and the
 * default names of the result types.
 */
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using MiniExcelLibs;

namespace RenneVik.Tests;

[ApiController]
[Route("files")]
public class FilesController : ControllerBase
{
    [HttpGet("xlsx")]
    public IActionResult Xlsx() => new XlsxFileResult<StockRow>([new() { Name = "Ann", Qty = 2 }, new() { Name = "Bob", Qty = 3 }], "stock.xlsx");

    [HttpGet("pdf")]
    public IActionResult Pdf() => new PdfFileResult<Report>(Report.Sample(), "templates/report.docx", "report.pdf");
}

/// <summary>
/// Tests in the same xUnit collection run one after another, so hosts from this class and others in
/// HostCollection do not start concurrently.
/// </summary>
[Collection(HostCollection.Name)]
public class FileResultTests
{
    private static Task<TestHost> StartAsync() => TestHost.StartAsync(
        app => app.MapControllers(),
        services: services =>
        {
            // AddApplicationPart makes MVC discover FilesController from this test assembly.
            services.AddControllers().AddApplicationPart(typeof(FilesController).Assembly);
            services.AddSingleton<IActionResultExecutor<XlsxFileResult>, XlsxFileResultExecutor>();
            services.AddSingleton<IActionResultExecutor<PdfFileResult>, PdfFileResultExecutor>();
        });

    [Fact]
    public async Task AnEndpointReturnsAWorkbook()
    {
        await using var host = await StartAsync();

        using var response = await host.Client.GetAsync(new Uri(host.Address, "files/xlsx"));

        response.EnsureSuccessStatusCode();
        Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", response.Content.Headers.ContentType.MediaType);
        // The name is read from the filename* parameter of Content-Disposition.
        Assert.Equal("stock.xlsx", response.Content.Headers.ContentDisposition.FileNameStar);
        using var body = new MemoryStream(await response.Content.ReadAsByteArrayAsync());
        Assert.Equal(["Ann", "Bob"], MiniExcel.Query<StockRow>(body).Select(r => r.Name));
    }

    [Fact]
    public async Task AnEndpointReturnsAPdfFromATemplate()
    {
        await using var host = await StartAsync();
        // The template is written under the host's WebRoot, and the action refers to it by the
        // relative path templates/report.docx.
        Directory.CreateDirectory(Path.Combine(host.WebRoot, "templates"));
        Report.CreateTemplate(Path.Combine(host.WebRoot, "templates", "report.docx"));

        using var response = await host.Client.GetAsync(new Uri(host.Address, "files/pdf"));

        response.EnsureSuccessStatusCode();
        Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
        Assert.Equal("report.pdf", response.Content.Headers.ContentDisposition.FileNameStar);
        Assert.Contains("Title: Q3 report", Report.PdfLines(await response.Content.ReadAsStreamAsync()));
    }

    [Fact]
    public void ResultsRefuseMissingDataAndTemplates()
    {
        // Null data throws, and a whitespace-only template path throws ArgumentNullException as
        // well.
        Assert.Throws<ArgumentNullException>(() => new PdfFileResult<Report>(null, "templates/report.docx"));
        Assert.Throws<ArgumentNullException>(() => new PdfFileResult<Report>(Report.Sample(), " "));
        Assert.Throws<ArgumentNullException>(() => new XlsxFileResult<StockRow>(null));
        // Without a download name, a result gets 32 lowercase hex digits plus the extension for
        // its type.
        Assert.Matches("^[0-9a-f]{32}\\.pdf$", new PdfFileResult(new MemoryStream()).FileDownloadName);
        Assert.Matches("^[0-9a-f]{32}\\.xlsx$", new XlsxFileResult<StockRow>([]).FileDownloadName);
    }
}
