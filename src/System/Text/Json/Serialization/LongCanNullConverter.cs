/*
 * Converts long? for System.Text.Json, reading JSON numbers, decimal strings or hexadecimal
 * strings, and writing every non-null value as a JSON string. Null tokens and blank strings read
 * as null.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace System.Text.Json.Serialization
{
    /// <summary>
    /// LongCanNullConverter
    /// </summary>
    public class LongCanNullConverter
        : JsonConverter<long?>
    {
        /// <summary>
        /// REGEX_NUMBERIC
        /// </summary>
        private const string REGEX_NUMBERIC = @"^[+-]?[0-9]+(\.[0-9]+)?$";
        /// <summary>
        /// Read
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public override long? Read(ref Utf8JsonReader reader, 
            Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Null)
            {
                return null;
            }
            if (reader.TokenType == JsonTokenType.Number)
            {
                // GetInt64 throws for a number with a fraction or outside the long range.
                return reader.GetInt64();
            }
            var val = reader.GetString();
            if (string.IsNullOrWhiteSpace(val))
            {
                return null;
            }
            // Strings matching REGEX_NUMBERIC are parsed as decimal and any other as base 16: "42"
            // gives 42, "1F" gives 31, and text that is not hexadecimal throws FormatException.
            return IsNumeric(val) ? Convert.ToInt64(val) : Convert.ToInt64(val, 16);
        }
        /// <summary>
        /// Write
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="value"></param>
        /// <param name="options"></param>
        public override void Write(Utf8JsonWriter writer, long? value, JsonSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else
            {
                // The value is written quoted, for example 42 becomes "42", which Read's string
                // path reads back.
                writer.WriteStringValue(value.ToString());
            }
        }
        /// <summary>
        /// IsNumeric
        /// </summary>
        /// <param name="helper"></param>
        /// <returns></returns>
        private bool IsNumeric(string helper)
            => new Regex(REGEX_NUMBERIC).IsMatch(helper);
    }
}
