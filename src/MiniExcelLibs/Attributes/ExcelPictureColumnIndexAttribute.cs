/*
 * Extends the index-based column attribute with picture settings; the column index is passed
 * unchanged to the base constructor.
 */
using MiniExcelLibs.Attributes;

namespace MiniExcelLibs.Attributes;

public class ExcelPictureColumnIndexAttribute : ExcelColumnIndexAttribute
{
    public string? PictureType { get; set; }
    public int WidthPx { get; set; } = 80;
    public int HeightPx { get; set; } = 24;
    public string? SheetName { get; set; }

    public ExcelPictureColumnIndexAttribute(int columnIndex)
        : base(columnIndex) { }
}
