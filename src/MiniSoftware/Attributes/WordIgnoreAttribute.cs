using System;

namespace MiniSoftware.Attributes
{
    /// <summary>
    /// WordIgnoreAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class WordIgnoreAttribute
        : Attribute
    {
    }
}
