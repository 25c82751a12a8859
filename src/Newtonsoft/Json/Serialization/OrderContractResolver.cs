/*
 * Orders Json.NET properties and hides those marked with OrderIgnoreAttribute, naming them in
 * camel case. CreateProperties sorts the base resolver's properties by name and then by their
 * Order value, and marks as ignored every property whose resolved name is in the list built by
 * GetOrderIgnorePropertyNames. That list's names come from GetPropertyName with GetDataMemberName,
 * so they go through the same naming strategy as the resolved properties and can match them.
 */
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Newtonsoft.Json.Serialization;

/// <summary>
/// OrderContractResolver
/// </summary>
public class OrderContractResolver : DefaultContractResolver
{
    /// <summary>
    /// A shared instance that callers can reuse instead of building a new resolver.
    /// </summary>
    public static IContractResolver Instance { get; } = new OrderContractResolver();
    /// <summary>
    /// 构造
    /// </summary>
    public OrderContractResolver() : base()
    {
        base.NamingStrategy = new CamelCaseNamingStrategy();
    }
    /// <summary>
    /// CreateProperties
    /// </summary>
    /// <param name="type"></param>
    /// <param name="memberSerialization"></param>
    /// <returns></returns>
    protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
    {
        var orderIgnorePropertyNames = GetOrderIgnorePropertyNames(type);
        // Sorting by name first means properties sharing an Order value stay alphabetical, since
        // OrderBy is stable.
        List<JsonProperty> list = base.CreateProperties(type, memberSerialization).OrderBy(p => p.PropertyName).ToList();
        var count = list.Count;
        // Properties without Order get the property count as key and so follow ordered ones.
        // Example with b, a (Order 1) and z (Order 0): keys b=3, a=1, z=0 give z, a, b.
        list = list.OrderBy(p => p.Order ?? count).ToList();
        if (orderIgnorePropertyNames != null && orderIgnorePropertyNames.Count > 0)
        {
            list.ForEach(delegate (JsonProperty p)
            {
                // Properties already ignored stay ignored; the rest are ignored only when their
                // name is in the list.
                if (!p.Ignored)
                {
                    p.Ignored = orderIgnorePropertyNames.Contains(p.PropertyName);
                }
            });
        }
        return list;
    }
    /// <summary>
    /// GetOrderIgnorePropertyNames
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    /// <exception cref="JsonSerializationException"></exception>
    private IList<string> GetOrderIgnorePropertyNames(Type type)
    {
        IList<string>? orderIgnorePropertyNames = null;
        List<MemberInfo> serializableMembers = GetSerializableMembers(type) ?? throw new JsonSerializationException("无法获取类型的可序列化成员列表。");
        DataContractAttribute? dataContractAttribute = type.GetCustomAttribute<DataContractAttribute>(inherit: true);
        foreach (MemberInfo item in serializableMembers)
        {
            if (item != null && item.GetCustomAttribute<OrderIgnoreAttribute>(inherit: true) != null)
            {
                orderIgnorePropertyNames ??= new List<string>();
                string? dataMemberName = GetDataMemberName(dataContractAttribute, item);
                orderIgnorePropertyNames.Add(GetPropertyName(type, item, dataMemberName));
            }
        }
        // Null, not an empty list, when no member carries the attribute, which CreateProperties
        // checks for.
        return orderIgnorePropertyNames;
    }
    /// <summary>
    /// GetPropertyName
    /// </summary>
    /// <param name="type"></param>
    /// <param name="member"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    private string GetPropertyName(Type? type, MemberInfo member, string? name)
    {
        JsonPropertyAttribute? customAttribute = member.GetCustomAttribute<JsonPropertyAttribute>(inherit: true);
        // The precedence is JsonProperty name, then DataMember name, then the member name. The
        // result goes through the naming strategy as the resolver sends it, a specified name
        // included, so it compares equal with the resolved PropertyName.
        string? specifiedName = customAttribute != null && !string.IsNullOrWhiteSpace(customAttribute.PropertyName) ? customAttribute.PropertyName : name;
        bool hasSpecifiedName = !string.IsNullOrWhiteSpace(specifiedName);
        string propertyName = hasSpecifiedName ? specifiedName! : member.Name;
        // Example: a member UserName with no JsonProperty or DataMember name becomes userName.
        return NamingStrategy?.GetPropertyName(propertyName, hasSpecifiedName) ?? ResolvePropertyName(propertyName);
    }
    /// <summary>
    /// GetDataMemberName
    /// </summary>
    /// <param name="dataContractAttribute"></param>
    /// <param name="member"></param>
    /// <returns></returns>
    private string? GetDataMemberName(DataContractAttribute? dataContractAttribute, MemberInfo member)
    {
        string? memberName = null;
        if (dataContractAttribute != null)
        {
            DataMemberAttribute? dataMemberAttribute = member.GetCustomAttribute<DataMemberAttribute>(inherit: true);
            // A DataMember name is used only when the type carries DataContract, and a blank name
            // is skipped.
            if (dataMemberAttribute?.Name is { } name && !string.IsNullOrWhiteSpace(name))
            {
                memberName = name;
            }
        }
        return memberName;
    }
}
