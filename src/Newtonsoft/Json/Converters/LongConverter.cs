/*
 * Reads and writes long and ulong values, nullable or not, and writes them as JSON strings.
 * Reading accepts signed decimal text, or hexadecimal with an optional 0x prefix. Null, blank or
 * unconvertible input yields 0 for non-nullable targets and null for nullable ones.
 */
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
namespace Newtonsoft.Json.Converters;
public class LongConverter : JsonConverter
{
    private const string REGEX_DECIMAL = "^[+-]?[0-9]+$";
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(long) || objectType == typeof(ulong) || objectType == typeof(long?) || objectType == typeof(ulong?);
    }
    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null || reader.Value == null)
        {
            if (objectType == typeof(long))
                return 0L;
            if (objectType == typeof(ulong))
                return 0UL;
            return null;
        }
        // Non-string tokens, such as JSON integers, are handled through their text form.
        string stringValue = reader.Value.ToString()!;
        if (string.IsNullOrWhiteSpace(stringValue))
        {
            if (objectType == typeof(long))
                return 0L;
            if (objectType == typeof(ulong))
                return 0UL;
            return null;
        }
        try
        {
            bool isUnsigned = objectType == typeof(ulong) || objectType == typeof(ulong?);
            // For example, "255" is parsed as decimal, while "ff" and "0xFF" take the hex branch
            // and also give 255.
            if (IsDecimal(stringValue))
            {
                // A negative string for a ulong target throws an OverflowException, which lands in
                // the catch.
                return isUnsigned ? Convert.ToUInt64(stringValue) : Convert.ToInt64(stringValue);
            }
            else
            {
                if (stringValue.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    stringValue = stringValue.Substring(2);
                }
                // Base-16 parsing reads the full 64 bits as two's complement, so
                // "FFFFFFFFFFFFFFFF" gives -1 for long targets.
                return isUnsigned ? Convert.ToUInt64(stringValue, fromBase: 16) : Convert.ToInt64(stringValue, fromBase: 16);
            }
        }
        catch
        {
            if (objectType == typeof(long))
                return 0L;
            if (objectType == typeof(ulong))
                return 0UL;
            return null;
        }
    }
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }
        writer.WriteValue(value.ToString());
    }
    private bool IsDecimal(string input)
    {
        return Regex.IsMatch(input, REGEX_DECIMAL);
    }
}
