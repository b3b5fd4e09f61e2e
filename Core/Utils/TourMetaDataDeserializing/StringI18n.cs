using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// A text in several languages, read from a JSON object of locale → text.
    /// </summary>
    [JsonConverter(typeof(Converter))]
    public struct StringI18n
    {
        private const string DefaultLocale = "en";

        private readonly Dictionary<string, string> texts;

        public StringI18n(Dictionary<string, string> texts)
        {
            this.texts = texts;
        }

        /// <summary>
        /// The text in the locale, else in English, else the first one; empty when there is none.
        /// </summary>
        public string GetForLocaleOrDefault(string locale)
        {
            if (texts == null || texts.Count == 0) return string.Empty;
            if (locale != null && texts.TryGetValue(locale, out var text)) return text;
            return texts.TryGetValue(DefaultLocale, out var fallback) ? fallback : texts.Values.First();
        }

        /// <summary>
        /// Reads null as no text: null for StringI18n?, an empty text for StringI18n.
        /// </summary>
        private class Converter : JsonConverter
        {
            public override bool CanConvert(Type objectType) =>
                objectType == typeof(StringI18n) || objectType == typeof(StringI18n?);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return objectType == typeof(StringI18n) ? new StringI18n() : (object)null;
                return new StringI18n(serializer.Deserialize<Dictionary<string, string>>(reader));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                serializer.Serialize(writer, ((StringI18n)value).texts);
        }
    }
}
