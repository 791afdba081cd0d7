/*
 * Json.NET converter that reads booleans from string values leniently and writes them back as the
 * strings "true" or "false"; Singleton is one shared, stateless instance for converter lists.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Evolution
{
    internal class BooleanParseStringConverter : JsonConverter
    {
        public static readonly BooleanParseStringConverter Singleton = new BooleanParseStringConverter();
        public override bool CanConvert(Type t) => t == typeof(bool) || t == typeof(bool?);
        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            try
            {
                // bool.TryParse ignores case and surrounding whitespace, so "TRUE" and " false "
                // both parse, while any other text, including null, ends in false.
                if (bool.TryParse(value, out bool b))
                {
                    return b;
                }
            }
            catch (Exception)
            {
                if (bool.TryParse(value?.Split(' ')?.FirstOrDefault() ?? "", out bool b2))
                {
                    return b2;
                }
            }
            return false;
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (bool)untypedValue;
            // The value is written as a JSON string, quoted, not as a JSON boolean literal.
            var boolString = value ? "true" : "false";
            serializer.Serialize(writer, boolString);
            return;
        }
    }
}
