namespace RenneVik.Utilities;

/// <summary>
/// Excel 辅助方法
/// </summary>
internal static class ExcelHelper
{
    /// <summary>
    /// 将列号和行号（均从1开始）转换为单元格地址，例如 (1, 1) 为 "A1"，(28, 3) 为 "AB3"
    /// </summary>
    /// <param name="x">列号</param>
    /// <param name="y">行号</param>
    /// <returns>单元格地址</returns>
    public static string ConvertXyToCell(int x, int y)
    {
        var column = string.Empty;
        // Bijective base 26: 26 is "Z" and 27 is "AA".
        for (var dividend = x; dividend > 0; dividend = (dividend - 1) / 26)
        {
            column = (char)('A' + (dividend - 1) % 26) + column;
        }
        return column + y;
    }
}
