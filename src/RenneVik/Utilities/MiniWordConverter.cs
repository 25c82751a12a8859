/*
 * Flattens an arbitrary object graph into case-insensitive string-keyed dictionaries for MiniWord
 * templates, in matching synchronous and asynchronous forms. Convert and ConvertAsync route
 * through ConvertPrivate or ConvertPrivateAsync, which dispatch on the value's shape. String-keyed
 * dictionaries and non-string collections are walked element by element, simple values pass
 * through, and any other object goes to a per-type processor that is built once by reflection and
 * then cached. Each processor is a list of per-property steps chosen by attribute. The steps read
 * values through compiled getters cached per property and write picture, hyperlink, colored text,
 * foreach or plain entries into one shared result dictionary. ConvertToDictionary then wraps
 * whatever came back, so the caller always receives a dictionary.
 */
using MiniSoftware;
using MiniSoftware.Attributes;
using NStandard;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;

namespace RenneVik.Utilities;
/// <summary>
/// All state lives in the three static caches, so processors are shared across calls and threads;
/// the caches gain one entry per distinct runtime type or property seen, and nothing in the class
/// removes entries.
/// </summary>
internal static class MiniWordConverter
{
    #region 公共接口

    /// <summary>
    /// Null yields an empty case-insensitive dictionary rather than an exception. A plain object
    /// yields its property map, while a top-level collection or simple value is wrapped by
    /// ConvertToDictionary under Items or Value.
    /// </summary>
    public static Dictionary<string, object> Convert(object source)
    {
        if (source == null)
            return new(StringComparer.OrdinalIgnoreCase);
        return ConvertToDictionary(ConvertPrivate(source));
    }

    /// <summary>
    /// Same routing as Convert but through the asynchronous processors, so picture files are read
    /// without blocking and the token is checked between properties and collection items;
    /// cancellation surfaces as OperationCanceledException.
    /// </summary>
    public static async Task<Dictionary<string, object>> ConvertAsync(object source, CancellationToken cancellationToken = default)
    {
        if (source == null) return new(StringComparer.OrdinalIgnoreCase);
        var obj = await ConvertPrivateAsync(source, cancellationToken).ConfigureAwait(false);
        return ConvertToDictionary(obj);
    }

    #endregion

    /// <summary>
    /// Synchronous processors keyed by runtime type, built lazily by CreateTypeProcessor the first
    /// time a type is seen.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, Func<object, Dictionary<string, object>>> _typeProcessors = new();
    /// <summary>
    /// Kept apart from _typeProcessors because the delegate signatures differ, so a type converted
    /// both ways is analysed once for each cache.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, Func<object, CancellationToken, Task<Dictionary<string, object>>>> _asyncTypeProcessors = new();
    /// <summary>
    /// Compiled getters keyed by PropertyInfo, shared by the sync and async processors and by the
    /// hyperlink partner lookup.
    /// </summary>
    private static readonly ConcurrentDictionary<PropertyInfo, Func<object, object>> _propertyAccessors = new();

    #region 核心转换方法

    /// <summary>
    /// Analyses the type once and returns a closure that replays the prepared steps for each
    /// instance. Attribute checks run in a fixed order, so a property carrying several of them is
    /// handled only by the first match. For example, WordPicture together with WordHyperLink is
    /// treated as a picture, and WordIgnore beats everything. Properties with none of the special
    /// attributes fall to the default processor with a possibly null WordAttribute.
    /// </summary>
    private static Func<object, Dictionary<string, object>> CreateTypeProcessor(Type type)
    {
        var properties = type.GetProperties();
        var processors = new List<Func<object, Dictionary<string, object>, Dictionary<string, object>>>();

        foreach (var prop in properties)
        {
            if (prop.GetCustomAttribute<WordIgnoreAttribute>() != null)
                continue;

            var pictureAttr = prop.GetCustomAttribute<WordPictureAttribute>();
            if (pictureAttr != null)
            {
                processors.Add(CreatePictureProcessor(prop, pictureAttr));
                continue;
            }

            var hyperLinkAttr = prop.GetCustomAttribute<WordHyperLinkAttribute>();
            if (hyperLinkAttr != null)
            {
                processors.Add(CreateHyperLinkProcessor(prop, hyperLinkAttr, properties));
                continue;
            }

            var colorTextAttr = prop.GetCustomAttribute<WordColorTextAttribute>();
            if (colorTextAttr != null)
            {
                processors.Add(CreateColorTextProcessor(prop, colorTextAttr));
                continue;
            }

            var foreachAttr = prop.GetCustomAttribute<WordForeachAttribute>();
            if (foreachAttr != null)
            {
                processors.Add(CreateForeachProcessor(prop, foreachAttr));
                continue;
            }

            var wordAttr = prop.GetCustomAttribute<WordAttribute>();
            processors.Add(CreateDefaultProcessor(prop, wordAttr));
        }

        // A fresh dictionary is created per call, and the steps run in the order GetProperties
        // returned them. A later step writing the same key, compared case-insensitively,
        // overwrites an earlier one.
        return obj =>
        {
            var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var processor in processors)
            {
                processor(obj, result);
            }
            return result;
        };
    }

    /// <summary>
    /// Mirrors CreateTypeProcessor with the same attribute precedence. Hyperlink and color text do
    /// no I/O, so they are wrapped as completed tasks around the synchronous processors.
    /// </summary>
    private static Func<object, CancellationToken, Task<Dictionary<string, object>>> CreateAsyncTypeProcessor(Type type)
    {
        var properties = type.GetProperties();
        var processors = new List<Func<object, Dictionary<string, object>, CancellationToken, Task<Dictionary<string, object>>>>();

        foreach (var prop in properties)
        {
            if (prop.GetCustomAttribute<WordIgnoreAttribute>() != null)
                continue;

            var pictureAttr = prop.GetCustomAttribute<WordPictureAttribute>();
            if (pictureAttr != null)
            {
                processors.Add(CreateAsyncPictureProcessor(prop, pictureAttr));
                continue;
            }

            var hyperLinkAttr = prop.GetCustomAttribute<WordHyperLinkAttribute>();
            if (hyperLinkAttr != null)
            {
                processors.Add((obj, dict, ct) =>
                    Task.FromResult(CreateHyperLinkProcessor(prop, hyperLinkAttr, properties)(obj, dict)));
                continue;
            }

            var colorTextAttr = prop.GetCustomAttribute<WordColorTextAttribute>();
            if (colorTextAttr != null)
            {
                processors.Add((obj, dict, ct) =>
                    Task.FromResult(CreateColorTextProcessor(prop, colorTextAttr)(obj, dict)));
                continue;
            }

            var foreachAttr = prop.GetCustomAttribute<WordForeachAttribute>();
            if (foreachAttr != null)
            {
                processors.Add(CreateAsyncForeachProcessor(prop, foreachAttr));
                continue;
            }

            var wordAttr = prop.GetCustomAttribute<WordAttribute>();
            processors.Add(CreateAsyncDefaultProcessor(prop, wordAttr));
        }

        // The dictionary is threaded through each step and reassigned from its result. Every step
        // returns the same instance it received, so the reassignment keeps one shared map.
        // Cancellation is checked before each property.
        return async (obj, cancellationToken) =>
        {
            var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            foreach (var processor in processors)
            {
                cancellationToken.ThrowIfCancellationRequested();
                result = await processor(obj, result, cancellationToken).ConfigureAwait(false);
            }

            return result;
        };
    }

    #endregion

    #region 属性处理器创建

    /// <summary>
    /// Accepts a byte array or a string; a value of any other type leaves bytes null and adds no
    /// entry.
    /// </summary>
    private static Func<object, Dictionary<string, object>, Dictionary<string, object>> CreatePictureProcessor(
        PropertyInfo prop, WordPictureAttribute attr)
    {
        var accessor = GetPropertyAccessor(prop);

        return (obj, dict) =>
        {
            var value = accessor(obj);
            if (value == null) return dict;

            byte[] bytes = null;

            if (value is byte[] b)
            {
                bytes = b;
            }
            else if (value is string path)
            {
                // Base64 takes precedence over file paths: a string that decodes successfully is
                // used as the image bytes, and only strings that fail decoding are read from disk.
                if (TryConvertFromBase64(path, out var fromBase64))
                {
                    bytes = fromBase64;
                }
                else
                {
                    // Blocks the calling thread until the asynchronous read finishes;
                    // GetAwaiter().GetResult() rethrows the read's exception directly rather than
                    // wrapped in an AggregateException.
                    bytes = path.ReadAllBytesAsync().GetAwaiter().GetResult();
                }
            }

            // Empty or unrecognised input adds nothing, so the template key stays absent rather
            // than mapping to an empty picture.
            if (bytes == null || bytes.Length == 0) return dict;

            // Layout settings come straight from the attribute, and a blank or whitespace
            // Extension becomes null.
            var picture = new MiniWordPicture
            {
                Bytes = bytes,
                Width = attr.Width,
                Height = attr.Height,
                BehindDoc = attr.BehindDoc,
                VerticalPositionOffset = attr.VerticalPositionOffset,
                HorizontalPositionOffset = attr.HorizontalPositionOffset,
                AllowOverlap = attr.AllowOverlap,
                WrappingType = attr.WrappingType,
                Extension = !string.IsNullOrWhiteSpace(attr.Extension) ? attr.Extension : null
            };

            // The attribute's Name, when set, replaces the property name as the template key.
            dict[attr.Name ?? prop.Name] = picture;
            return dict;
        };
    }

    /// <summary>
    /// Same rules as CreatePictureProcessor, but the file read awaits with the token, and
    /// cancellation is checked just before it.
    /// </summary>
    private static Func<object, Dictionary<string, object>, CancellationToken, Task<Dictionary<string, object>>>
        CreateAsyncPictureProcessor(PropertyInfo prop, WordPictureAttribute attr)
    {
        var accessor = GetPropertyAccessor(prop);

        return async (obj, dict, cancellationToken) =>
        {
            var value = accessor(obj);
            if (value == null) return dict;

            byte[] bytes = null;

            if (value is byte[] b)
            {
                bytes = b;
            }
            else if (value is string path)
            {
                if (TryConvertFromBase64(path, out var fromBase64))
                {
                    bytes = fromBase64;
                }
                else
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    bytes = await path.ReadAllBytesAsync(cancellationToken).ConfigureAwait(false);
                }
            }

            if (bytes == null || bytes.Length == 0) return dict;

            var picture = new MiniWordPicture
            {
                Bytes = bytes,
                Width = attr.Width,
                Height = attr.Height,
                BehindDoc = attr.BehindDoc,
                VerticalPositionOffset = attr.VerticalPositionOffset,
                HorizontalPositionOffset = attr.HorizontalPositionOffset,
                AllowOverlap = attr.AllowOverlap,
                WrappingType = attr.WrappingType,
                Extension = !string.IsNullOrWhiteSpace(attr.Extension) ? attr.Extension : null
            };

            dict[attr.Name ?? prop.Name] = picture;
            return dict;
        };
    }

    /// <summary>
    /// Pairs this property with an optional partner property, found by a trimmed, case-insensitive
    /// name match among the type's properties. UrlPropertyName is checked first, so when both names
    /// are set TextPropertyName is ignored. A name that matches no property leaves the partner
    /// value null.
    /// </summary>
    private static Func<object, Dictionary<string, object>, Dictionary<string, object>> CreateHyperLinkProcessor(
        PropertyInfo prop, WordHyperLinkAttribute attr, IEnumerable<PropertyInfo> allProperties)
    {
        var accessor = GetPropertyAccessor(prop);
        PropertyInfo otherProp = null;
        Func<object, object> otherAccessor = null;

        if (!string.IsNullOrWhiteSpace(attr.UrlPropertyName))
        {
            otherProp = allProperties.FirstOrDefault(p =>
                string.Equals(p.Name, attr.UrlPropertyName.Trim(), StringComparison.OrdinalIgnoreCase));
        }
        else if (!string.IsNullOrWhiteSpace(attr.TextPropertyName))
        {
            otherProp = allProperties.FirstOrDefault(p =>
                string.Equals(p.Name, attr.TextPropertyName.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        if (otherProp != null)
        {
            otherAccessor = GetPropertyAccessor(otherProp);
        }

        return (obj, dict) =>
        {
            var currentValue = accessor(obj);
            var otherValue = otherAccessor?.Invoke(obj);

            // Skips only when both sides are null; if just one side is null, a link is still built
            // with a null text or URL.
            if (currentValue == null && otherValue == null) return dict;

            string text, url;

            // Example: if Title is marked with UrlPropertyName "Link", Text comes from Title and
            // Url from Link. With TextPropertyName instead, this property supplies the URL and the
            // partner supplies the text.
            if (!string.IsNullOrWhiteSpace(attr.UrlPropertyName))
            {
                text = currentValue?.ToString();
                url = otherValue?.ToString();
            }
            else if (!string.IsNullOrWhiteSpace(attr.TextPropertyName))
            {
                text = otherValue?.ToString();
                url = currentValue?.ToString();
            }
            else
            {
                // With no partner configured, the value serves as both the visible text and the
                // target.
                url = text = currentValue?.ToString();
            }

            // Whitespace-only values on both sides also produce no entry.
            if (string.IsNullOrWhiteSpace(text) && string.IsNullOrWhiteSpace(url))
                return dict;

            var hyperLink = new MiniWordHyperLink
            {
                Text = text,
                Url = url,
                UnderLineValue = attr.UnderLineValue,
                TargetFrame = attr.TargetFrame
            };

            // The partner property is not consumed here; unless it is ignored, it still gets its
            // own entry through its own processor.
            dict[attr.Name ?? prop.Name] = hyperLink;
            return dict;
        };
    }

    /// <summary>
    /// Any non-null value is rendered through ToString with the attribute's font and highlight
    /// colors; null yields no entry.
    /// </summary>
    private static Func<object, Dictionary<string, object>, Dictionary<string, object>> CreateColorTextProcessor(
        PropertyInfo prop, WordColorTextAttribute attr)
    {
        var accessor = GetPropertyAccessor(prop);

        return (obj, dict) =>
        {
            var value = accessor(obj);
            if (value == null) return dict;

            var colorText = new MiniWordColorText
            {
                Text = value.ToString(),
                FontColor = attr.FontColor,
                HighlightColor = attr.HighlightColor
            };

            dict[attr.Name ?? prop.Name] = colorText;
            return dict;
        };
    }

    /// <summary>
    /// A non-string collection becomes a list of MiniWordForeach, one per element that converts to
    /// a non-empty dictionary; a single object becomes one MiniWordForeach. Null elements, simple
    /// values and objects with no usable properties are dropped, and if nothing survives, no key is
    /// written.
    /// </summary>
    private static Func<object, Dictionary<string, object>, Dictionary<string, object>> CreateForeachProcessor(
        PropertyInfo prop, WordForeachAttribute attr)
    {
        var accessor = GetPropertyAccessor(prop);

        return (obj, dict) =>
        {
            var value = accessor(obj);
            if (value == null) return dict;

            // String is excluded because it would otherwise enumerate as characters.
            if (value is IEnumerable enumerable and not string)
            {
                var items = new List<MiniWordForeach>();
                foreach (var item in enumerable)
                {
                    if (item == null) continue;

                    // Elements are converted recursively; a nested collection element comes back
                    // as a list, fails the dictionary test and is skipped.
                    var processedItem = ConvertPrivate(item);
                    if (processedItem is Dictionary<string, object> itemDict && itemDict.Count > 0)
                    {
                        items.Add(new MiniWordForeach
                        {
                            Value = itemDict,
                            Separator = attr.Separator
                        });
                    }
                }

                if (items.Count > 0)
                {
                    dict[attr.Name ?? prop.Name] = items;
                }
            }
            else
            {
                var processed = ConvertPrivate(value);
                if (processed is Dictionary<string, object> itemDict && itemDict.Count > 0)
                {
                    dict[attr.Name ?? prop.Name] = new MiniWordForeach
                    {
                        Value = itemDict,
                        Separator = attr.Separator
                    };
                }
            }

            return dict;
        };
    }

    /// <summary>
    /// Async twin of CreateForeachProcessor; cancellation is checked for each element and before
    /// converting a single object.
    /// </summary>
    private static Func<object, Dictionary<string, object>, CancellationToken, Task<Dictionary<string, object>>>
        CreateAsyncForeachProcessor(PropertyInfo prop, WordForeachAttribute attr)
    {
        var accessor = GetPropertyAccessor(prop);

        return async (obj, dict, cancellationToken) =>
        {
            var value = accessor(obj);
            if (value == null) return dict;

            if (value is IEnumerable enumerable and not string)
            {
                var items = new List<MiniWordForeach>();
                foreach (var item in enumerable)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (item == null) continue;

                    var processedItem = await ConvertPrivateAsync(item, cancellationToken).ConfigureAwait(false);
                    if (processedItem is Dictionary<string, object> itemDict && itemDict.Count > 0)
                    {
                        items.Add(new MiniWordForeach
                        {
                            Value = itemDict,
                            Separator = attr.Separator
                        });
                    }
                }

                if (items.Count > 0)
                {
                    dict[attr.Name ?? prop.Name] = items;
                }
            }
            else
            {
                cancellationToken.ThrowIfCancellationRequested();
                var processed = await ConvertPrivateAsync(value, cancellationToken).ConfigureAwait(false);
                if (processed is Dictionary<string, object> itemDict && itemDict.Count > 0)
                {
                    dict[attr.Name ?? prop.Name] = new MiniWordForeach
                    {
                        Value = itemDict,
                        Separator = attr.Separator
                    };
                }
            }

            return dict;
        };
    }

    /// <summary>
    /// Handles properties that are unattributed or carry only a plain WordAttribute; attr may be
    /// null, hence attr?.Name. Branch order matters: string-keyed dictionaries are tested before
    /// IEnumerable because they also enumerate, as key-value pairs.
    /// </summary>
    private static Func<object, Dictionary<string, object>, Dictionary<string, object>> CreateDefaultProcessor(
        PropertyInfo prop, WordAttribute attr)
    {
        var accessor = GetPropertyAccessor(prop);

        return (obj, dict) =>
        {
            var value = accessor(obj);
            if (value == null) return dict;

            // 处理字典类型
            if (value is IDictionary<string, object> dictValue)
            {
                // Empty nested maps are dropped at this level, even though ProcessDictionary
                // itself keeps empty children.
                var nested = ProcessDictionary(dictValue);
                if (nested.Count > 0)
                {
                    dict[attr?.Name ?? prop.Name] = nested;
                }
                return dict;
            }

            // 处理集合类型
            if (value is IEnumerable enumerable and not string)
            {
                // Only elements that convert to non-empty dictionaries are kept. Example: for a
                // List<int> {1, 2}, ConvertPrivate returns the ints, which fail the dictionary
                // test, so no key is written. ProcessEnumerable, by contrast, keeps simple items.
                var items = new List<Dictionary<string, object>>();
                foreach (var item in enumerable)
                {
                    if (item == null) continue;

                    var processed = ConvertPrivate(item);
                    if (processed is Dictionary<string, object> itemDict && itemDict.Count > 0)
                    {
                        items.Add(itemDict);
                    }
                }

                if (items.Count > 0)
                {
                    dict[attr?.Name ?? prop.Name] = items;
                }
                return dict;
            }

            // 简单类型直接赋值
            if (value.GetType().IsSimpleType())
            {
                // Simple values are stored as they are, boxed and not passed through ToString, so
                // formatting is left to the template engine.
                dict[attr?.Name ?? prop.Name] = value;
                return dict;
            }

            // 复杂对象递归处理
            var processedValue = ConvertPrivate(value);
            // An object whose conversion yields an empty dictionary, for example one whose
            // properties are all null, produces no key.
            if (processedValue is Dictionary<string, object> processedDict && processedDict.Count > 0)
            {
                dict[attr?.Name ?? prop.Name] = processedDict;
            }

            return dict;
        };
    }

    /// <summary>
    /// Async twin of CreateDefaultProcessor with the same branch order. Cancellation is checked for
    /// each collection element and before recursing into a complex object.
    /// </summary>
    private static Func<object, Dictionary<string, object>, CancellationToken, Task<Dictionary<string, object>>>
        CreateAsyncDefaultProcessor(PropertyInfo prop, WordAttribute attr)
    {
        var accessor = GetPropertyAccessor(prop);

        return async (obj, dict, cancellationToken) =>
        {
            var value = accessor(obj);
            if (value == null) return dict;

            // 处理字典类型
            if (value is IDictionary<string, object> dictValue)
            {
                var nested = await ProcessDictionaryAsync(dictValue, cancellationToken).ConfigureAwait(false);
                if (nested.Count > 0)
                {
                    dict[attr?.Name ?? prop.Name] = nested;
                }
                return dict;
            }

            // 处理集合类型
            if (value is IEnumerable enumerable and not string)
            {
                var items = new List<Dictionary<string, object>>();
                foreach (var item in enumerable)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (item == null) continue;

                    var processed = await ConvertPrivateAsync(item, cancellationToken).ConfigureAwait(false);
                    if (processed is Dictionary<string, object> itemDict && itemDict.Count > 0)
                    {
                        items.Add(itemDict);
                    }
                }

                if (items.Count > 0)
                {
                    dict[attr?.Name ?? prop.Name] = items;
                }
                return dict;
            }

            // 简单类型直接赋值
            if (value.GetType().IsSimpleType())
            {
                dict[attr?.Name ?? prop.Name] = value;
                return dict;
            }

            // 复杂对象递归处理
            cancellationToken.ThrowIfCancellationRequested();
            var processedValue = await ConvertPrivateAsync(value, cancellationToken).ConfigureAwait(false);
            if (processedValue is Dictionary<string, object> processedDict && processedDict.Count > 0)
            {
                dict[attr?.Name ?? prop.Name] = processedDict;
            }

            return dict;
        };
    }

    #endregion

    #region 辅助方法

    /// <summary>
    /// Builds a getter equivalent to ((DeclaringType)obj).Property, boxed to object, and compiles
    /// it once per PropertyInfo. Casting to DeclaringType lets inherited properties work on derived
    /// instances, while an instance of an unrelated type throws InvalidCastException. Under a race
    /// GetOrAdd may compile the getter twice, but only one delegate is stored.
    /// </summary>
    private static Func<object, object> GetPropertyAccessor(PropertyInfo prop)
    {
        return _propertyAccessors.GetOrAdd(prop, p =>
        {
            var objParam = Expression.Parameter(typeof(object));
            var castObj = Expression.Convert(objParam, p.DeclaringType);
            var propAccess = Expression.Property(castObj, p);
            var convertResult = Expression.Convert(propAccess, typeof(object));
            return Expression.Lambda<Func<object, object>>(convertResult, objParam).Compile();
        });
    }

    /// <summary>
    /// Returns false instead of throwing for blank or undecodable input. Example:
    /// "data:image/png;base64," followed by 8 base64 characters decodes the part after the first
    /// comma into 6 bytes. A data: string with no comma keeps its prefix, whose colon is not a
    /// base64 character, so decoding fails and false is returned.
    /// </summary>
    private static bool TryConvertFromBase64(string input, out byte[] result)
    {
        result = null;
        if (string.IsNullOrWhiteSpace(input)) return false;

        try
        {
            string base64Content = input;

            // 处理 Data URI 格式：data:image/png;base64,xxxxx
            if (input.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
            {
                var commaIndex = input.IndexOf(',');
                if (commaIndex > 0)
                    base64Content = input[(commaIndex + 1)..];
            }

            // 去除空白字符
            var cleanBase64 = new string(base64Content.Where(c => !char.IsWhiteSpace(c)).ToArray());

            // Whitespace is stripped first so that line-wrapped base64 still decodes. A bad length
            // or invalid characters throw FormatException, which the catch turns into false.
            result = System.Convert.FromBase64String(cleanBase64);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Copies a string-keyed dictionary, dropping null values and recursively converting non-simple
    /// ones. Unlike the property processors, it keeps empty nested results and simple list items.
    /// The result is case-insensitive, so source keys that differ only by case collapse into one,
    /// and the one enumerated later wins.
    /// </summary>
    private static Dictionary<string, object> ProcessDictionary(IDictionary<string, object> dictionary)
    {
        var result = new Dictionary<string, object>(dictionary.Count, StringComparer.OrdinalIgnoreCase);

        foreach (var kv in dictionary)
        {
            if (kv.Value == null) continue;

            if (kv.Value.GetType().IsSimpleType())
                result[kv.Key] = kv.Value;
            else if (kv.Value is IDictionary<string, object> childDict)
                result[kv.Key] = ProcessDictionary(childDict);
            else if (kv.Value is IEnumerable enumerable and not string)
                result[kv.Key] = ProcessEnumerable(enumerable);
            else
                result[kv.Key] = ConvertPrivate(kv.Value);
        }

        return result;
    }

    /// <summary>
    /// Async twin of ProcessDictionary, awaiting each nested conversion in sequence.
    /// </summary>
    private static async Task<Dictionary<string, object>> ProcessDictionaryAsync(
        IDictionary<string, object> dictionary, CancellationToken cancellationToken = default)
    {
        var result = new Dictionary<string, object>(dictionary.Count, StringComparer.OrdinalIgnoreCase);

        foreach (var kv in dictionary)
        {
            if (kv.Value == null) continue;

            if (kv.Value.GetType().IsSimpleType())
                result[kv.Key] = kv.Value;
            else if (kv.Value is IDictionary<string, object> childDict)
                result[kv.Key] = await ProcessDictionaryAsync(childDict, cancellationToken).ConfigureAwait(false);
            else if (kv.Value is IEnumerable enumerable and not string)
                result[kv.Key] = await ProcessEnumerableAsync(enumerable, cancellationToken).ConfigureAwait(false);
            else
                result[kv.Key] = await ConvertPrivateAsync(kv.Value, cancellationToken).ConfigureAwait(false);
        }

        return result;
    }

    /// <summary>
    /// Converts each non-null element by the same shape rules as ConvertPrivate and keeps all of
    /// them in their original order, including simple values and empty dictionaries.
    /// </summary>
    private static IEnumerable<object> ProcessEnumerable(IEnumerable enumerable)
    {
        var items = new List<object>();
        foreach (var item in enumerable)
        {
            if (item == null) continue;

            if (item.GetType().IsSimpleType())
                items.Add(item);
            else if (item is IDictionary<string, object> dict)
                items.Add(ProcessDictionary(dict));
            else if (item is IEnumerable childEnumerable and not string)
                items.Add(ProcessEnumerable(childEnumerable));
            else
                items.Add(ConvertPrivate(item));
        }
        return items;
    }

    /// <summary>
    /// Async twin of ProcessEnumerable; cancellation is checked before each element.
    /// </summary>
    private static async Task<IEnumerable<object>> ProcessEnumerableAsync(
        IEnumerable enumerable, CancellationToken cancellationToken = default)
    {
        var items = new List<object>();
        foreach (var item in enumerable)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (item == null) continue;

            if (item.GetType().IsSimpleType())
                items.Add(item);
            else if (item is IDictionary<string, object> dict)
                items.Add(await ProcessDictionaryAsync(dict, cancellationToken).ConfigureAwait(false));
            else if (item is IEnumerable childEnumerable and not string)
                items.Add(await ProcessEnumerableAsync(childEnumerable, cancellationToken).ConfigureAwait(false));
            else
                items.Add(await ConvertPrivateAsync(item, cancellationToken).ConfigureAwait(false));
        }
        return items;
    }

    /// <summary>
    /// Central dispatch: null gives an empty dictionary, then come dictionaries, non-string
    /// collections, simple values and finally the cached per-type processor. The return type is
    /// object because the collection and simple branches do not yield dictionaries, so callers test
    /// the result type.
    /// </summary>
    private static object ConvertPrivate(object source)
    {
        if (source == null)
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        if (source is IDictionary<string, object> dictionary)
            return ProcessDictionary(dictionary);

        if (source is IEnumerable enumerable and not string)
            return ProcessEnumerable(enumerable);

        if (source.GetType().IsSimpleType())
            return source;

        // The type processor is built the first time a runtime type is converted; later
        // conversions of that type reuse it.
        var processor = _typeProcessors.GetOrAdd(source.GetType(), CreateTypeProcessor);
        return processor(source);
    }

    /// <summary>
    /// Same dispatch as ConvertPrivate, but it draws on the separate asynchronous processor cache.
    /// </summary>
    private static async Task<object> ConvertPrivateAsync(object source, CancellationToken cancellationToken = default)
    {
        if (source == null)
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        if (source is IDictionary<string, object> dictionary)
            return await ProcessDictionaryAsync(dictionary, cancellationToken).ConfigureAwait(false);

        if (source is IEnumerable enumerable and not string)
            return await ProcessEnumerableAsync(enumerable, cancellationToken).ConfigureAwait(false);

        if (source.GetType().IsSimpleType())
            return source;


        var processor = _asyncTypeProcessors.GetOrAdd(source.GetType(), CreateAsyncTypeProcessor);
        return await processor(source, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Normalises the top-level result. Example: converting a List&lt;Order&gt; returns a
    /// List&lt;object&gt; from ProcessEnumerable, which lands under the key Items, and converting
    /// 42 gives Value mapped to 42 unless IsEmpty reports it empty. Anything else, or anything
    /// IsEmpty reports empty, becomes an empty dictionary.
    /// </summary>
    private static Dictionary<string, object> ConvertToDictionary(object source)
    {
        if (source == null || source.IsEmpty())
            return new(StringComparer.OrdinalIgnoreCase);

        // Returned directly, not copied, so the caller receives the very dictionary built during
        // conversion.
        if (source is Dictionary<string, object> dict)
            return dict;

        if (source is IEnumerable enumerable and not string)
            return new(StringComparer.OrdinalIgnoreCase) { { "Items", enumerable } };

        if (source.GetType().IsSimpleType())
            return new(StringComparer.OrdinalIgnoreCase) { { "Value", source } };

        return new(StringComparer.OrdinalIgnoreCase);
    }

    #endregion
}
