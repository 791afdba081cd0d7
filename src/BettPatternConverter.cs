/*
 * Rebuilds saved betting patterns from JSON. The stored PatternType picks a factory in
 * PatternManager.RegisteredPatterns, which is called with the stored PatternName, and every other
 * JSON property is then copied by reflection onto a writable property of the same name.
 * JsonCreationConverter supplies the generic reading hook, and BettPatternConverter decides how
 * one JObject becomes a pattern. Only reading is supported.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Evolution
{
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jObject);

        public override bool CanConvert(Type objectType)
        {
            // Matches the exact declared type only, so a List<IBettPattern> routes each element
            // through here.
            return typeof(T) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                var jObject = JObject.Load(reader);
                return Create(objectType, jObject);
            }
            catch (JsonReaderException)
            {
                // A malformed element yields null instead of failing the whole list, so callers
                // can receive null entries.
                return null;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    public class BettPatternConverter : JsonCreationConverter<IBettPattern>
    {
        protected override IBettPattern Create(Type objectType, JObject jObject)
        {
            string patternType = jObject["PatternType"].Value<string>();
            string patternName = jObject["PatternName"].Value<string>();

            if (PatternManager.RegisteredPatterns.TryGetValue(patternType, out var factory))
            {
                var pattern = factory(patternName);
                var type = pattern.GetType();
                foreach (var item in jObject)
                {
                    // Every key is tried, including PatternType and PatternName. A value that
                    // fails to convert is skipped, and that property keeps whatever the factory
                    // set.
                    var prop = type.GetProperty(item.Key);
                    if (prop != null && prop.CanWrite)
                    {
                        try
                        {
                            var value = item.Value.ToObject(prop.PropertyType);
                            prop?.SetValue(pattern, value);
                        }
                        catch { }
                    }
                }
                return pattern;
            }

            // An unregistered type still loads, as a BettPatternX999 whose name carries the stored
            // type in parentheses. For example, type "Foo" with name "A" gives "(Foo) A".
            return new BettPatternX999("(" + patternType + ") " + patternName);
        }
    }
}
