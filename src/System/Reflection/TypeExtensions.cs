/*
 * Reflection helpers on Type: generic ancestry checks, simple and numeric type tests, interface
 * lookups and per-type placeholder values. HasImplementedRawGeneric compares open generic
 * definitions across interfaces and the base chain, IsSimpleType and IsNumericType classify types
 * against fixed lists, and GetPrimaryInterface picks one interface by naming rules. GetEmptyValue
 * maps each numeric, text and date type to a sentinel, and its generic form falls back to default
 * for types it has no entry for.
 */
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Reflection;

namespace System.Reflection
{
    /// <summary>
    /// 类型扩展
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// 简易类型列表
        /// </summary>
        private static readonly IList<Type> _simpleTypes = [
              typeof(byte),
              typeof(sbyte),
              typeof(short),
              typeof(ushort),
              typeof(int),
              typeof(uint),
              typeof(long),
              typeof(ulong),
              typeof(float),
              typeof(double),
              typeof(decimal),
              typeof(bool),
              typeof(string),
              typeof(char),
              typeof(Guid),
              typeof(DateTime),
              typeof(TimeSpan),
              typeof(DateTimeOffset),
              typeof(byte[])];
        /// <summary>
        /// 判断是否具有指定泛型类的父类或者实现类
        /// </summary>
        /// <param name="type"></param>
        /// <param name="generic"></param>
        /// <returns></returns>
        public static bool HasImplementedRawGeneric(this Type type, Type generic)
        {
            // Closed generics are reduced to their definition before comparing, so for List<int>
            // and typeof(IList<>) the interface IList<int> matches.
            bool isSameType(Type t) => generic == (t.IsGenericType ? t.GetGenericTypeDefinition() : t);

            // 检查接口类型
            var interfaceTypes = type.GetInterfaces();
            if (interfaceTypes.Any(it => isSameType(it)))
            {
                return true;
            }
            // 检查类型本身
            for (Type baseType = type; baseType != null && baseType != typeof(object); baseType = baseType.BaseType)
            {
                // The walk starts with the type itself and stops before object, so a class derived
                // from Dictionary<string, int> matches typeof(Dictionary<,>).
                if (isSameType(baseType))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 判断是否为简单类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsSimpleType(this Type type)
        {
            // Nullable wrappers are removed first, so int? counts as simple like int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Primitives cover the built-in numeric, bool and char types; the list adds string,
            // decimal, Guid, the date and time types and byte[]; every enum counts as simple.
            return type.IsPrimitive
                || _simpleTypes.Contains(type)
                || type.IsEnum;
        }
        /// <summary>
        /// 获取接口主类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Type? GetPrimaryInterface(this Type? type)
        {
            if (type == null) return null;
            var interfaces = type.GetInterfaces();
            // A type with no interfaces gives null before any name rule runs.
            if (interfaces == null || interfaces.Length == 0) return null;

            // 优先查找符合 IClassName 规则的接口
            var iType = interfaces.LastOrDefault(t => t.Name.Equals("I" + type.Name, StringComparison.OrdinalIgnoreCase));
            // Example: UserService implementing IUserService matched the rule above;
            // SqlUserRepository implementing IUserRepository is found by the suffix rule below,
            // since its name ends with UserRepository.
            if (iType == null)
            {
                // 其次查找类名以接口名（去掉I前缀）结尾的
                iType = interfaces.LastOrDefault(t => type.Name.EndsWith(t.Name.StartsWith("I") ? t.Name.Substring(1) : t.Name, StringComparison.OrdinalIgnoreCase));
            }
            if (iType == null)
            {
                // 备选：最后一个接口
                iType = interfaces.LastOrDefault();
            }
            // When the chosen interface is named IPrivateDependency, the first interface is taken
            // instead, which can be that same interface if it is the only one.
            if (iType != null && iType.Name == "IPrivateDependency")
            {
                iType = interfaces.FirstOrDefault();
            }
            return iType;
        }
        /// <summary>
        /// 判断是否实现指定接口
        /// </summary>
        /// <param name="type"></param>
        /// <typeparam name="TInterface"></typeparam>
        /// <returns></returns>
        public static bool Implemented<TInterface>(this Type type)
        {
            return type.Implemented(typeof(TInterface));
        }
        /// <summary>
        /// 判断是否实现指定接口
        /// </summary>
        /// <param name="type"></param>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        public static bool Implemented(this Type type, Type interfaceType)
        {
            if (type == null || interfaceType == null) return false;
            // Equality is exact, so typeof(IList<>) is not found on List<int>;
            // HasImplementedRawGeneric handles open definitions.
            return type.GetInterfaces().Contains(interfaceType);
        }
        /// <summary>
        /// 判断是否当前指定类型
        /// </summary>
        /// <param name="type"></param>
        /// <typeparam name="TOtherType"></typeparam>
        /// <returns></returns>
        public static bool IsType<TOtherType>(this Type type)
        {
            return type == typeof(TOtherType);
        }
        /// <summary>
        /// 是否是数字类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsNumericType(this Type type)
        {
            // Nullable types are not unwrapped here, so int? gives false; enums count as numeric.
            return type.IsType<sbyte>() ||
                   type.IsType<byte>() ||
                   type.IsType<short>() ||
                   type.IsType<ushort>() ||
                   type.IsType<int>() ||
                   type.IsType<uint>() ||
                   type.IsType<long>() ||
                   type.IsType<ulong>() ||
                   type.IsType<decimal>() ||
                   type.IsType<double>() ||
                   type.IsType<float>() ||
                   type.IsEnum;
        }
        /// <summary>
        /// 是否是数字类型
        /// </summary>
        /// <param name="value"></param>
        /// <typeparam name="TValue"></typeparam>
        /// <returns></returns>
        public static bool IsNumericType<TValue>(this TValue value)
        {
            if (value == null) return false;
            // The runtime type is used, so a boxed non-null int? is seen as int and gives true.
            return value.GetType().IsNumericType();
        }
        /// <summary>
        /// 获取一个类型的默认空值
        /// <para>值类型：null，数字 则返回 -1024</para>
        /// <para>字符串，返回string.Empty</para>
        /// <para>时间类型，则返回 SqlDateTime.MinValue.Value</para>
        /// <para>否则，返回null</para>
        /// </summary>
        /// <returns></returns>
        public static object GetEmptyValue(this Type type)
        {
            // A null type gives null rather than throwing.
            if (type == null) return null;
            if (type.IsEnum)
            {
                try
                {
                    // The sentinel -1024 is returned only if the enum defines it; for an enum over
                    // uint or byte, ChangeType overflows, the catch swallows it, and null results.
                    if (Enum.IsDefined(type, Convert.ChangeType(-1024, Enum.GetUnderlyingType(type))))
                        return Enum.ToObject(type, -1024);
                }
                catch
                {

                }
                return null;
            }
            if (type.IsType<decimal>())
                return -1024M;
            if (type.IsType<double>())
                return -1024D;
            if (type.IsType<float>())
                return -1024F;
            if (type.IsType<int>())
                return -1024;
            if (type.IsType<long>())
                return -1024L;
            if (type.IsType<short>())
                return (short)-1024;
            // Unsigned and byte-sized types cannot hold -1024, so they use zero.
            if (type.IsType<byte>())
                return (byte)0;
            if (type.IsType<sbyte>())
                return (sbyte)0;
            if (type.IsType<uint>())
                return 0u;
            if (type.IsType<ulong>())
                return 0ul;
            if (type.IsType<ushort>())
                return (ushort)0;
            if (type.IsType<char>())
                return (char)0;
            if (type.IsType<string>())
                return string.Empty;
            // DateTimeOffset gets the same instant as a DateTimeOffset at offset zero.
            if (type.IsType<DateTime>())
                return SqlDateTime.MinValue.Value;
            if (type.IsType<DateTimeOffset>())
                return new DateTimeOffset(SqlDateTime.MinValue.Value, TimeSpan.Zero);
            // Types without an entry, such as Guid, bool or any class, give null.
            return null;
        }
        /// <summary>
        /// 获取值类型默认的空值
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <returns></returns>
        public static TValue GetEmptyValue<TValue>()
        {
            // Types with no entry, such as Guid or bool, get their default value.
            return typeof(TValue).GetEmptyValue() is TValue value ? value : default;
        }
    }
}
