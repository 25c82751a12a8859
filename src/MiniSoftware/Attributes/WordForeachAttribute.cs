using System;

namespace MiniSoftware.Attributes
{
    /// <summary>
    /// WordForeachAttribute
    /// </summary>
    public class WordForeachAttribute
        : WordAttribute
    {
        /// <summary>
        /// Separator
        /// </summary>
        public string Separator { get; set; } = Environment.NewLine;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        public WordForeachAttribute(string name = null)
        {
            // Items are joined with the platform newline unless Separator is changed.
            this.Name = name;
        }
    }
}
