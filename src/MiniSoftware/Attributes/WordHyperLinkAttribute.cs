using System;
using DocumentFormat.OpenXml.Wordprocessing;
using MiniSoftware.Utility;

namespace MiniSoftware.Attributes
{
    /// <summary>
    /// WordHyperLinkAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class WordHyperLinkAttribute
        : WordAttribute
    {
        /// <summary>
        /// 超链地址，非URL的名称
        /// <para>可以为null，为null时，默认使用Name</para>
        /// </summary>
        /// <value></value>
        public string? UrlPropertyName { get; set; }
        /// <summary>
        /// 超链显示名称
        /// <para>注意不是url的名称，而是名称！</para>
        /// <para>可以为null，为null时，默认使用Name</para>
        /// </summary>
        /// <value></value>
        public string? TextPropertyName { get; set; }
        /// <summary>
        /// 下划线
        /// </summary>
        /// <value></value>
        public UnderlineValues UnderLineValue { get; set; } = UnderlineValues.Single;
        /// <summary>
        /// 超文本框架类型
        /// </summary>
        /// <value></value>
        public TargetFrameType TargetFrame { get; set; }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        public WordHyperLinkAttribute(string? name = null)
        {
            // Both property names may be null, and each then falls back to Name. UnderLineValue
            // defaults to a single underline.
            this.Name = name;
        }
    }
}
