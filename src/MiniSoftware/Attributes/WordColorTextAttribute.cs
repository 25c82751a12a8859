using System;

namespace MiniSoftware.Attributes
{
    /// <summary>
    /// WordColorTextAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class WordColorTextAttribute
        : WordAttribute
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        public WordColorTextAttribute(string name = null)
        {
            // Both colours are optional. When they are null, no colour is set for the text or its
            // highlight.
            this.Name = name;
        }
        /// <summary>
        /// 文字颜色
        /// <para>16进制字符串</para>
        /// <para>彩色无效</para>
        /// </summary>
        /// <value></value>
        public string? FontColor { get; set; }
        /// <summary>
        /// 背景颜色
        /// <para>16进制字符串</para>
        /// <para>彩色无效</para>
        /// </summary>
        /// <value></value>
        public string? HighlightColor { get; set; }
    }
}
