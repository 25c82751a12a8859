/*
 * Extends the name-based column attribute with picture settings; the column name and any aliases
 * go unchanged to the base constructor.
 */
using MiniExcelLibs.Attributes;

namespace MiniExcelLibs.Attributes;

public class ExcelPictureColumnNameAttribute : ExcelColumnNameAttribute
{
    public string? PictureType { get; set; }
    public int WidthPx { get; set; } = 80;
    public int HeightPx { get; set; } = 24;
    public string? SheetName { get; set; }

    public ExcelPictureColumnNameAttribute(string excelColumnName, string[]? aliases = null)
        : base(excelColumnName, aliases) { }
}
