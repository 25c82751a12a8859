/*
 * Carries a file as a stream together with its size, name and an optional temporary file path, and
 * cleans both up when disposed. Dispose closes the stream first and then deletes the temporary
 * file if it exists. A repeat call does nothing because of the _disposed flag.
 */
using System.ComponentModel;
using DisplayAttribute = System.ComponentModel.DataAnnotations.DisplayAttribute;

namespace RenneVik;

/// <inheritdoc />
[SuppressMessage("Interoperability", "CA1416:验证平台兼容性")]
public class FileStreamInfo : IEntity, IDisposable
{
    private bool _disposed;

    /// <summary>
    /// 文件流
    /// </summary>
    [DisplayName("文件流")]
    [Display(Name = "文件流", Description = "与当前文件流信息关联的Stream对象")]
    public Stream Stream { get; set; }

    /// <summary>
    /// 文件大小
    /// </summary>
    [DisplayName("文件大小")]
    [Display(Name = "文件大小", Description = "文件的大小（字节数）")]
    public long Size { get; set; }

    /// <summary>
    /// 文件名
    /// </summary>
    [DisplayName("文件名")]
    [Display(Name = "文件名", Description = "文件名")]
    public string FileName { get; set; }

    /// <summary>
    /// 临时文件路径
    /// </summary>
    [DisplayName("临时文件路径")]
    [Display(Name = "临时文件路径", Description = "临时文件的完整路径")]
    public string TempFilePath { get; set; }

    /// <inheritdoc />
    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc />
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed && disposing)
        {
            Stream?.Dispose();

            // Access and I/O errors during deletion are swallowed, so Dispose does not throw for a
            // locked or read-only temporary file, which is then left on disk.
            if (!string.IsNullOrWhiteSpace(TempFilePath) && File.Exists(TempFilePath))
            {
                try
                {
                    File.Delete(TempFilePath);
                }
                catch (UnauthorizedAccessException) { }
                catch (IOException) { }
            }

            _disposed = true;
        }
    }
}
