using System;

namespace Newtonsoft.Json
{

    /// <summary>
    /// OrderIgnoreAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class OrderIgnoreAttribute
        : Attribute
    {
    }
}
