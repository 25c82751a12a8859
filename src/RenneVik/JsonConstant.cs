/*
 * Builds four shared JSON configurations: Newtonsoft.Json settings and System.Text.Json options,
 * each in a cache form and a Web API form. Each public property reads a static Lazy<T>, whose
 * default mode runs its factory at most once even when the first reads happen at the same time.
 * The two Newtonsoft factories create the same four converter types but take different contract
 * resolvers from the static fields. The two System.Text.Json factories share one converter list
 * and differ in null handling, read-only handling and type-info resolver. Neither library reads
 * the other's configuration, so a rule wanted on both paths must be set in both factories.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NetTopologySuite.IO.Converters;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace RenneVik;

/// <summary>
/// JSON配置常量 
/// </summary>
public static class JsonConstant
{
    // ==================== 共享的ContractResolver（避免重复创建）====================
    /// <summary>
    /// 共享的CamelCase命名策略（线程安全、无状态）
    /// </summary>
    private static readonly IContractResolver SharedContractResolver = new DefaultContractResolver
    {
        NamingStrategy = new CamelCaseNamingStrategy()
    };

    /// <summary>
    /// 共享的图片绝对URL策略
    /// </summary>
    static readonly IContractResolver SharedImageAbsoluteContractResolver = new ImageAbsoluteUrlContractResolver
    {
        NamingStrategy = new CamelCaseNamingStrategy()
    };
    // ==================== Lazy单例缓存 ====================
    /// <summary>
    /// Lazy单例：Cache专用配置
    /// </summary>
    static readonly Lazy<JsonSerializerSettings> _lazyCacheSerializerSettings = new Lazy<JsonSerializerSettings>(CreateCacheSerializerSettings);

    /// <summary>
    /// Lazy单例：WebApi专用配置
    /// </summary>
    static readonly Lazy<JsonSerializerSettings> _lazyWebApiSerializerSettings = new Lazy<JsonSerializerSettings>(CreateWebApiSerializerSettings);

    /// <summary>
    /// Lazy单例：WebApi专用配置
    /// </summary>
    static readonly Lazy<JsonSerializerOptions> _lazyWebApiSerializerOptions = new Lazy<JsonSerializerOptions>(CreateWebApiSerializerOptions);

    /// <summary>
    /// Lazy单例：Cache专用配置
    /// </summary>
    static readonly Lazy<JsonSerializerOptions> _lazyCacheSerializerOptions = new Lazy<JsonSerializerOptions>(CreateCacheSerializerOptions);

    /// <summary>
    /// Cache序列化专用配置（主动缓存性能优先）
    /// </summary>
    public static JsonSerializerSettings CacheSerializerSettings => _lazyCacheSerializerSettings.Value;

    /// <summary>
    /// WebApi序列化专用配置
    /// </summary>
    public static JsonSerializerSettings WebApiSerializerSettings => _lazyWebApiSerializerSettings.Value;

    /// <summary>
    /// WebApi序列化专用Json选项配置
    /// </summary>
    public static JsonSerializerOptions WebApiSerializerOptions => _lazyWebApiSerializerOptions.Value;

    /// <summary>
    /// Cache序列化专用Json选项配置 
    /// </summary>
    public static JsonSerializerOptions CacheSerializerOptions => _lazyCacheSerializerOptions.Value;

    /// <summary>
    /// Cache序列化configure
    /// </summary>
    /// <returns></returns>
    static JsonSerializerSettings CreateCacheSerializerSettings()
    {
        // Each factory runs once, on the first read of its property, and every caller then shares
        // that instance, so changing it affects all users. Cache writes drop nulls and default
        // values. On reading, a member missing from the JSON gets its default value back, and
        // collections replace what the constructor filled. No type names are written, so
        // objects come back as the declared type.
        return new JsonSerializerSettings
        {
            // 核心：复用共享的ContractResolver
            ContractResolver = SharedContractResolver,
            Formatting = Formatting.None,
            TypeNameHandling = TypeNameHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate, // 默认值忽略，读取时还原
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Ignore, // 空值忽略
            DateTimeZoneHandling = DateTimeZoneHandling.Local,
            StringEscapeHandling = StringEscapeHandling.EscapeHtml,
            // 自定义转换器
            Converters = new List<Newtonsoft.Json.JsonConverter>()
            {
                new Newtonsoft.Json.Converters.JsonDateTimeConverter(),
                new Newtonsoft.Json.Converters.LongConverter(),
                new Newtonsoft.Json.Converters.BooleanConverter(),
                new GeometryConverter()
            }
        };
    }

    /// <summary>
    /// WebApi序列化configure
    /// </summary>
    /// <returns></returns>
	static JsonSerializerSettings CreateWebApiSerializerSettings()
    {
        // Unlike the cache settings, this sets no NullValueHandling, DefaultValueHandling or
        // ObjectCreationHandling, so Newtonsoft's defaults apply. Nulls and values such as 0 or
        // false are written, and on reading, a collection the constructor already created is
        // reused and added to. It uses SharedImageAbsoluteContractResolver instead of the plain
        // camel-case resolver, so whatever that resolver changes applies only on this Web API
        // path.
        return new JsonSerializerSettings
        {
            // 核心：复用共享的ContractResolver
            ContractResolver = SharedImageAbsoluteContractResolver,
            Formatting = Formatting.None,
            TypeNameHandling = TypeNameHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            DateTimeZoneHandling = DateTimeZoneHandling.Local,
            StringEscapeHandling = StringEscapeHandling.EscapeHtml,
            // 自定义转换器
            Converters = new List<Newtonsoft.Json.JsonConverter>()
            {
                new Newtonsoft.Json.Converters.JsonDateTimeConverter(),
                new Newtonsoft.Json.Converters.LongConverter(),
                new Newtonsoft.Json.Converters.BooleanConverter(),
                new GeometryConverter()
            }
        };
    }

    /// <summary>
    /// WebApi-Json选项序列化configure
    /// </summary>
    /// <returns></returns>
    static JsonSerializerOptions CreateWebApiSerializerOptions()
    {
        return new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            Encoder = JavaScriptEncoder.Default,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            TypeInfoResolver = new AbsoluteUrlContractResolver(),
            Converters =
            {
                new System.Text.Json.Serialization.JsonDateTimeConverter(),
                new System.Text.Json.Serialization.LongConverter(),
                new System.Text.Json.Serialization.LongCanNullConverter(),
                new System.Text.Json.Serialization.BooleanConverter(),
                new System.Text.Json.Serialization.IPagedListConverter(),
                new System.Text.Json.Serialization.IEnumerableConverter(),
                new GeoJsonConverterFactory()
            }
        };
    }

    /// <summary>
    /// Cache-Json选项序列化configure
    /// </summary>
    /// <returns></returns>
    static JsonSerializerOptions CreateCacheSerializerOptions()
    {
        // Unlike the cache Newtonsoft settings, only nulls are dropped here: a member holding 0,
        // false or an empty string is still written. IgnoreReadOnlyProperties keeps get-only
        // properties out of the output. No TypeInfoResolver is set, so the default reflection
        // resolver applies and the Web API resolver's changes never reach cached data.
        return new JsonSerializerOptions
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            IgnoreReadOnlyProperties = true,
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            Encoder = JavaScriptEncoder.Default,
            Converters =
            {
                new System.Text.Json.Serialization.JsonDateTimeConverter(),
                new System.Text.Json.Serialization.LongConverter(),
                new System.Text.Json.Serialization.LongCanNullConverter(),
                new System.Text.Json.Serialization.BooleanConverter(),
                new System.Text.Json.Serialization.IPagedListConverter(),
                new System.Text.Json.Serialization.IEnumerableConverter(),
                new GeoJsonConverterFactory()
            }
        };
    }
}
