using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace System.Text.Json.Serialization
{
    /// <summary>
    /// NumberToStringConverter
    /// </summary>
    public class NumberToStringConverter
        : JsonConverter<string>
    {
        /// <summary>
        /// A null token reaches Read, which gives an empty string for it.
        /// </summary>
        public override bool HandleNull => true;
        /// <summary>
        /// Read
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public override string? Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options) =>
            reader.TokenType switch
            {
                JsonTokenType.Number => JsonElement.ParseValue(ref reader).GetRawText(),
                JsonTokenType.Null => string.Empty,
                _ => reader.GetString()
            };
        /// <summary>
        /// Write
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="value"></param>
        /// <param name="options"></param>
        public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
        {
            // Any string that parses as a decimal with invariant culture is written as a JSON
            // number. For example, " 12.50 " becomes 12.50, while "abc" stays a string.
            if (decimal.TryParse(value.AsSpan().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out var num))
            {
                writer.WriteNumberValue(num);
            }
            else
            {
                writer.WriteStringValue(value);
            }
        }
    }
}
