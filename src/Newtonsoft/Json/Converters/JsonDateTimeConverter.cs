/*
 * Converts dates to and from JSON as Unix-millisecond strings. ReadJson delegates to ReadDateTime,
 * which accepts null, native date tokens, integer milliseconds, numeric strings or
 * culture-formatted strings. Blank, unparseable or failing input falls back to
 * SqlDateTime.MinValue instead of throwing. WriteJson clamps earlier values to that minimum and
 * writes the milliseconds as a JSON string.
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
namespace Newtonsoft.Json.Converters;
public class JsonDateTimeConverter : DateTimeConverterBase
{
    /// <summary>
    /// An optional sign followed only by digits, with no decimal point or whitespace.
    /// </summary>
    private const string REGEX_NUMBERIC = "^[+-]?[0-9]+$";
    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        var value = ReadDateTime(reader);
        // A DateTimeOffset target gets the same instant as the DateTime that was read.
        return value is DateTime dateTime && (objectType == typeof(DateTimeOffset) || objectType == typeof(DateTimeOffset?))
            ? new DateTimeOffset(dateTime) : value;
    }
    private object? ReadDateTime(JsonReader reader)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }
        if (reader.TokenType == JsonToken.Date)
        {
            DateTime dateValue = (DateTime)reader.Value!;
            // Native date tokens are shifted to local time, so they match the local results of the
            // other branches.
            return dateValue.ToLocalTime();
        }
        try
        {
            if (reader.TokenType == JsonToken.Integer)
            {
                long milliseconds = reader.Value != null ? (long)reader.Value : 0;
                // For example, 0 becomes 1970-01-01 00:00 UTC, expressed in local time.
                return ToDateTime(milliseconds);
            }
            else if (reader.TokenType == JsonToken.String)
            {
                string dateString = reader.Value?.ToString() ?? string.Empty;
                if (string.IsNullOrWhiteSpace(dateString))
                {
                    return SqlDateTime.MinValue.Value;
                }
                if (IsNumeric(dateString))
                {
                    // Values beyond the long range throw an OverflowException here, which the
                    // catch below turns into the minimum date.
                    long numericValue = Convert.ToInt64(dateString);
                    return ToDateTime(numericValue);
                }
                // Text without zone information is assumed to be local, so ToLocalTime leaves it
                // unchanged.
                if (DateTime.TryParse(dateString, CultureInfo.CurrentCulture.DateTimeFormat, DateTimeStyles.AssumeLocal, out var parsedDate))
                {
                    return parsedDate.ToLocalTime();
                }
                return SqlDateTime.MinValue.Value;
            }
        }
        catch (Exception ex)
        {
            // Failures are logged and execution falls through to the minimum-date return.
            Trace.TraceError($"DateTime转换失败: {ex.Message}");
        }
        // Token types not handled above, such as Float or Boolean, also end here.
        return SqlDateTime.MinValue.Value;
    }
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        long milliseconds;
        if (value is DateTime dateTimeValue)
        {
            if (dateTimeValue < SqlDateTime.MinValue.Value)
            {
                dateTimeValue = SqlDateTime.MinValue.Value;
            }
            // For Local or Unspecified kinds, the machine's local offset is applied before
            // conversion to UTC milliseconds.
            milliseconds = new DateTimeOffset(dateTimeValue).ToUnixTimeMilliseconds();
        }
        else if (value is DateTimeOffset dateTimeOffsetValue)
        {
            if (dateTimeOffsetValue.DateTime < SqlDateTime.MinValue.Value)
            {
                // Assigning a DateTime converts it implicitly, using the local offset.
                dateTimeOffsetValue = SqlDateTime.MinValue.Value;
            }
            milliseconds = dateTimeOffsetValue.ToUnixTimeMilliseconds();
        }
        else
        {
            throw new ArgumentException("不支持的日期类型。只支持DateTime和DateTimeOffset。", nameof(value));
        }
        // Writing a string such as "1700000000000" instead of a number still round-trips, because
        // ReadDateTime accepts numeric strings.
        writer.WriteValue(milliseconds.ToString());
    }
    private bool IsNumeric(string input)
    {
        return Regex.IsMatch(input, REGEX_NUMBERIC);
    }
    private DateTime ToDateTime(long milliseconds)
    {
        // Out-of-range milliseconds throw ArgumentOutOfRangeException, which ReadDateTime catches.
        DateTimeOffset offset = DateTimeOffset.FromUnixTimeMilliseconds(milliseconds);
        return offset.ToLocalTime().DateTime;
    }
}
