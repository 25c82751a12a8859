namespace RenneVik;

/// <inheritdoc />
[Serializable]
public class DiskInfo : IEntity
{
    /// <summary>
    /// 磁盘名称（盘符）
    /// </summary>
    public string DiskName { get; set; }

    /// <summary>
    /// 磁盘类型
    /// </summary>
    public string TypeName { get; set; }

    /// <summary>
    /// 总空闲空间（字节数）
    /// </summary>
    public long TotalFree { get; set; }

    /// <summary>
    /// 总空间大小（字节数）
    /// </summary>
    public long TotalSize { get; set; }

    /// <summary>
    /// 已使用空间（字节数）
    /// </summary>
    public long Used { get; set; }

    /// <summary>
    /// 当前用户可用空闲空间（字节数）
    /// </summary>
    public long AvailableFreeSpace { get; set; }

    /// <summary>
    /// 可用空间百分比（0-100）
    /// </summary>
    public decimal AvailablePercent { get; set; }

    /// <summary>
    /// 更新计算属性（Used、AvailablePercent）
    /// </summary>
    public void UpdateCalculatedProperties()
    {
        // Used is derived from TotalFree. The percentage uses AvailableFreeSpace, which can be
        // smaller for the current user.
        Used = TotalSize - TotalFree;
        // A zero or negative TotalSize gives 0 percent instead of a division by zero. For example,
        // 50 GiB available of 200 GiB gives 25.
        if (TotalSize > 0)
        {
            // 确保使用小数除法，避免整数截断
            AvailablePercent = (decimal)AvailableFreeSpace / TotalSize * 100;
        }
        else
        {
            AvailablePercent = 0;
        }
    }

    /// <summary>
    /// 格式化输出磁盘信息（转换为GB显示）
    /// </summary>
    public string ToFormattedString()
    {
        // 1024^3 = 1,073,741,824 bytes. It is kept as a double so the long sizes divide with
        // fractions.
        const double gb = 1024 * 1024 * 1024;

        return $"{DiskName} ({TypeName}) | " +
               $"总大小: {TotalSize / gb:F2} GB | " +
               $"已用: {Used / gb:F2} GB | " +
               $"可用: {AvailableFreeSpace / gb:F2} GB ({AvailablePercent:F2}%)";
    }
}
