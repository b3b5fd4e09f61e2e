/*
 * Supplies the Json.NET converters that read the tour meta: fixed-length number arrays for vectors
 * and rotations, hex strings for colours, strings for addresses, and a "type" key that chooses
 * which subtype a widget or action is read as. All converters only read. Vector3 and Quaternion
 * values pass through ToUnitySpaceConverter after parsing, while Vector2 stays as written. The
 * shared Numbers helper checks the array shape for the three vector converters. The two public
 * tables are also read by TourMetaDataDeserializer to check toggle actions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Core.TourModules.ActionModule;
using Core.TourModules.OverlayModule;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Action = Core.TourModules.ActionModule.Action;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// How the meta writes the engine's types and the polymorphic widgets, actions and popup
    /// buttons.
    /// </summary>
    internal static class MetaJsonConverters
    {
        /// <summary>
        /// Maps a widget's "type" value to the widget subtype ByTypeConverter creates.
        /// TourMetaDataDeserializer also uses its keys to check the widget type a toggle action
        /// names.
        /// </summary>
        public static readonly Dictionary<string, Type> WidgetTypes = new Dictionary<string, Type>
        {
            { "polyline", typeof(Overlay.OverlayPolylineWidget) },
            { "polygon", typeof(Overlay.OverlayPolygonWidget) },
            { "ellipse", typeof(Overlay.OverlayEllipseWidget) },
            { "image", typeof(Overlay.OverlayImageWidget) },
            { "text", typeof(Overlay.OverlayTextWidget) }
        };

        /// <summary>
        /// Maps an action's "type" value to its subtype. A value missing from this table makes
        /// ByTypeConverter throw rather than fall back to the base Action.
        /// </summary>
        public static readonly Dictionary<string, Type> ActionTypes = new Dictionary<string, Type>
        {
            { "popup", typeof(ActionPopup) },
            { "sound", typeof(ActionSound) },
            { "video", typeof(ActionVideo) },
            { "goto", typeof(ActionGoto) },
            { "href", typeof(ActionHref) },
            { "tour", typeof(ActionTour) },
            { "toggle_overlay", typeof(ActionToggleOverlay) }
        };

        /// <summary>
        /// Builds new converter instances on each call. Each one claims a different target type in
        /// CanConvert, so their order in the list never decides which one reads a value.
        /// </summary>
        public static IList<JsonConverter> Create()
        {
            return new List<JsonConverter>
            {
                new Vector3Converter(),
                new Vector2Converter(),
                new QuaternionConverter(),
                new ColorConverter(),
                new UriConverter(),
                new ByTypeConverter(typeof(Overlay.OverlayWidget), WidgetTypes),
                new ByTypeConverter(typeof(Action), ActionTypes),
                new PopupButtonConverter()
            };
        }

        /// <summary>
        /// CanWrite is false, so a serializer writing these types uses its default handling and
        /// never calls WriteJson. WriteJson throws only when it is called directly.
        /// </summary>
        private abstract class ReadOnlyConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// [x, y, z] in the meta's space.
        /// </summary>
        private class Vector3Converter : ReadOnlyConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(Vector3);

            /// <summary>
            /// Requires exactly three numbers, then passes them to ToUnitySpaceConverter instead of
            /// building the Vector3 directly.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                var v = Numbers(reader, 3, "a vector [x, y, z]");
                return ToUnitySpaceConverter.Vector3(v[0], v[1], v[2]);
            }
        }

        /// <summary>
        /// [x, y], a size in a widget's own plane.
        /// </summary>
        private class Vector2Converter : ReadOnlyConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(Vector2);

            /// <summary>
            /// Unlike Vector3, the two numbers become the Vector2 unchanged, with no space
            /// conversion.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                var v = Numbers(reader, 2, "a vector [x, y]");
                return new Vector2(v[0], v[1]);
            }
        }

        /// <summary>
        /// [x, y, z, w] in the meta's space, normalised.
        /// </summary>
        private class QuaternionConverter : ReadOnlyConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(Quaternion);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                var v = Numbers(reader, 4, "a rotation [x, y, z, w]");
                // Divides by the 4D length so the rotation has unit length. For example, [0, 0, 0,
                // 2] has length 2 and becomes [0, 0, 0, 1].
                var length = Mathf.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2] + v[3] * v[3]);
                // A length this close to zero cannot be divided by, so an all-zero rotation is
                // rejected instead of producing NaN components.
                if (length < Quaternion.kEpsilon)
                    throw new JsonSerializationException($"Expected a rotation of length 1 at {reader.Path}");
                return ToUnitySpaceConverter.Quaternion(v[0] / length, v[1] / length, v[2] / length, v[3] / length);
            }
        }

        /// <summary>
        /// "#RRGGBB" or "#RRGGBBAA".
        /// </summary>
        private class ColorConverter : ReadOnlyConverter
        {
            public override bool CanConvert(Type objectType) =>
                objectType == typeof(Color) || objectType == typeof(Color?);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                // A JSON null is accepted only for Color?. For a plain Color, null leaves text
                // null, and the check below throws.
                if (reader.TokenType == JsonToken.Null && objectType == typeof(Color?))
                    return null;
                var text = reader.TokenType == JsonToken.String ? (string)reader.Value : null;
                // The value must be a string starting with "#" followed by 6 or 8 hex digits.
                // AllowHexSpecifier rejects signs and non-hex characters, and 8 digits always fit
                // in a uint.
                if (text == null || !text.StartsWith("#") || (text.Length != 7 && text.Length != 9) ||
                    !uint.TryParse(text.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var value))
                    throw new JsonSerializationException($"Expected a colour \"#RRGGBB\" or \"#RRGGBBAA\" at {reader.Path}");
                // With six digits there is no alpha, so the value shifts up one byte and alpha is
                // set to 0xFF. For example, "#00FF00" becomes 0x00FF00FF, which is opaque green.
                if (text.Length == 7)
                    value = (value << 8) | 0xFF;
                // Each byte is read from the top down as red, green, blue and alpha, then scaled
                // to 0..1. For example, "#FF000080" gives r=1, g=0, b=0 and a=128/255.
                return new Color(
                    ((value >> 24) & 0xFF) / 255f,
                    ((value >> 16) & 0xFF) / 255f,
                    ((value >> 8) & 0xFF) / 255f,
                    (value & 0xFF) / 255f);
            }
        }

        /// <summary>
        /// An address, relative unless it has a scheme; a path from the root ("/a/b") stays relative
        /// too, where the platform would read it as a file.
        /// </summary>
        private class UriConverter : ReadOnlyConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(Uri);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;
                if (reader.TokenType != JsonToken.String)
                    throw new JsonSerializationException($"Expected an address at {reader.Path}");
                var text = (string)reader.Value;
                // Keeps the absolute result only if it is not a file URI or the text itself begins
                // with "file:". For example, "/a/b" can parse as an absolute file path on some
                // platforms, and the check keeps it relative.
                if (Uri.TryCreate(text, UriKind.Absolute, out var absolute) &&
                    (!absolute.IsFile || text.StartsWith(Uri.UriSchemeFile + ":", StringComparison.OrdinalIgnoreCase)))
                    return absolute;
                // Any text that is not kept as absolute, such as "faces/r.jpg", becomes relative.
                // TourMetaDataDeserializer later resolves it against a base address.
                return new Uri(text, UriKind.Relative);
            }
        }

        /// <summary>
        /// Reads a base type as the subtype its "type" key names.
        /// </summary>
        private class ByTypeConverter : ReadOnlyConverter
        {
            private readonly Type baseType;
            private readonly Dictionary<string, Type> types;

            public ByTypeConverter(Type baseType, Dictionary<string, Type> types)
            {
                this.baseType = baseType;
                this.types = types;
            }

            public override bool CanConvert(Type objectType) => objectType == baseType;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;
                // The path is taken before JObject.Load, which moves the reader past the object,
                // so the error message points at the object itself.
                var path = reader.Path;
                var json = JObject.Load(reader);
                var type = json.Value<string>("type");
                // A missing "type" key and an unknown one fail the same way. A missing key reports
                // the type as an empty name.
                if (type == null || !types.TryGetValue(type, out var subtype))
                    throw new JsonSerializationException($"Unknown type \"{type}\" at {path}");
                // Reading as the subtype reuses the same serializer, so the other converters still
                // apply to the fields. This does not loop back here, because CanConvert matches
                // only the exact base type.
                return json.ToObject(subtype, serializer);
            }
        }

        /// <summary>
        /// A button with a tourId opens that tour, any other opens its url.
        /// </summary>
        private class PopupButtonConverter : ReadOnlyConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(IButtonActionPopup);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;
                var json = JObject.Load(reader);
                // Only the presence of a "tourId" key decides the type, even if its value is null.
                // The key lookup is case-sensitive.
                return json.ContainsKey("tourId")
                    ? json.ToObject<ButtonActionPopupTour>(serializer)
                    : (IButtonActionPopup)json.ToObject<ButtonActionPopup>(serializer);
            }
        }

        /// <summary>
        /// Reads a JSON array of exactly count numbers into floats, giving one error message for a
        /// non-array, a wrong length or a non-number element.
        /// </summary>
        private static float[] Numbers(JsonReader reader, int count, string expected)
        {
            // Captured before JArray.Load moves the reader, so every error reports where the array
            // starts.
            var path = reader.Path;
            if (reader.TokenType != JsonToken.StartArray)
                throw new JsonSerializationException($"Expected {expected} at {path}");
            var array = JArray.Load(reader);
            if (array.Count != count)
                throw new JsonSerializationException($"Expected {expected} at {path}");
            var numbers = new float[count];
            for (var i = 0; i < count; i++)
            {
                // Only integer and float tokens pass, so a quoted number such as "1" is rejected
                // instead of converted.
                if (array[i].Type != JTokenType.Integer && array[i].Type != JTokenType.Float)
                    throw new JsonSerializationException($"Expected {expected} at {path}");
                numbers[i] = array[i].Value<float>();
            }
            return numbers;
        }
    }
}
