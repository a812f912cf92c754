/*
 * Converts DateOnly and nullable DateOnly values to and from JSON strings of the form yyyy-MM-dd
 * for Newtonsoft.Json. It uses the invariant culture, so the current culture has no effect. A JSON
 * null reads back as null, and a null value is written as JSON null.
 */
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace Evberel.Ecommerce.ViewModel.Shared
{
    public class DateOnlyJsonConverterNewtonsoft : Newtonsoft.Json.JsonConverter
    {
        private readonly Type[] types = { typeof(DateOnly), typeof(DateOnly?) };

        private const string Format = "yyyy-MM-dd";

        public override bool CanConvert(Type objectType) => types.Contains(objectType);
        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, Newtonsoft.Json.JsonSerializer serializer)
        => reader.Value == null ? null : DateOnly.ParseExact((string)reader.Value, Format, CultureInfo.InvariantCulture);
        public override void WriteJson(JsonWriter writer, object? value, Newtonsoft.Json.JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            // Unboxing to DateOnly? works for both registered types, because a boxed DateOnly
            // unboxes to its nullable form.
            writer.WriteValue(((DateOnly?)value)!.Value.ToString(Format, CultureInfo.InvariantCulture));
        }
    }
}
