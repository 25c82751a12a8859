using System;

namespace MiniSoftware.Attributes
{
    /// <summary>
    /// WordAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class WordAttribute
        : Attribute
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        public WordAttribute(string name = null)
        {
            // A null name is allowed, so consumers must fall back to some other key when it is
            // absent.
            this.Name = name;
        }
        /// <summary>
        /// 名称
        /// </summary>
        /// <value></value>
        public string Name { get; set; }
    }
}
