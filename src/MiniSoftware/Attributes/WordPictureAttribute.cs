using DocumentFormat.OpenXml;
using System;

namespace MiniSoftware.Attributes
{
    /// <summary>
    /// WordPictureAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class WordPictureAttribute
        : WordAttribute
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        public WordPictureAttribute(string name = null)
            : base()
        {
            // The picture defaults to 400 by 400 pixels. A null Extension is treated as png.
            this.Name = name;
        }
        /// <summary>
        ///  宽度
        /// </summary>
        /// <value></value>
        public long Width { get; set; } = 400L;
        /// <summary>
        /// 高度
        /// </summary>
        /// <value></value>
        public long Height { get; set; } = 400L;
        public bool BehindDoc { get; set; }
        public bool AllowOverlap { get; set; }
        public long HorizontalPositionOffset { get; set; }
        public long VerticalPositionOffset { get; set; }
        public MiniWordPictureWrappingType WrappingType { get; set; }
        /// <summary>
        /// 图片的扩展名，jpg语器png
        /// <para>不是文件的扩展名，而是图片的扩展名</para>
        /// <para>如果为null，默认就是png</para>
        /// </summary>
        /// <value></value>
        public string? Extension { get; set; }
    }
}
