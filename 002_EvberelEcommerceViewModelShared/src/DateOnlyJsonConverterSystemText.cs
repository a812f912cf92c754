/*
 * Converts nullable DateOnly values for System.Text.Json using the exact yyyy-MM-dd layout in the
 * invariant culture. A JSON null token, for which GetString returns null, reads as null, and an
 * empty value is written as JSON null. Any other string layout makes ParseExact throw a
 * FormatException.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evberel.Ecommerce.ViewModel.Shared
{
    public class DateOnlyJsonConverterSystemText : JsonConverter<DateOnly?>
    {
        private const string Format = "yyyy-MM-dd";

        public override DateOnly? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var str = reader.GetString();
            if (str == null) return null;
            return DateOnly.ParseExact(str, Format, System.Globalization.CultureInfo.InvariantCulture);
        }

        public override void Write(Utf8JsonWriter writer, DateOnly? value, JsonSerializerOptions options)
        {
            if (!value.HasValue)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStringValue(value!.Value.ToString(Format, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

}
