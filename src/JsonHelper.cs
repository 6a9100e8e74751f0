/*
 * Teaches Json.NET to read and write four Unity value types as flat JSON number arrays, and
 * gathers these converters with type-name and default-value rules into one shared settings object.
 * G installs that object as Json.NET's default settings and builds its serializer from it, so
 * JsonConvert calls without explicit settings, including settings-file loading, use these
 * converters. Each converter claims exactly one type, writes components in a fixed order and reads
 * them back only from an array of matching length.
 */
using System.Runtime.Serialization.Formatters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class Vector2Converter : JsonConverter
{
    public Vector2Converter()
    {
    }

    public override bool CanConvert(System.Type objectType)
    {
        return objectType == typeof (Vector2);
    }

    /// <summary>
    /// The whole token is loaded first, so the reader moves past the value even when it is
    /// rejected; anything but a two-element array, such as an object or [1, 2, 3], yields null.
    /// </summary>
    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
        JToken t = JToken.Load(reader);
        if (t.Type == JTokenType.Array)
        {
            JArray array = (JArray)t;
            if (array.Count == 2)
            {
                // Elements are taken in x, y order, matching WriteJson: [0.5, 2] becomes
                // Vector2(0.5, 2).
                return new Vector2(
                    array[0].Value<float>(),
                    array[1].Value<float>());
            }
        }

        return null;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var v = (Vector2) value;

        writer.WriteStartArray();
        writer.WriteValue(v.x);
        writer.WriteValue(v.y);
        writer.WriteEndArray();
    }
}

public class Vector3Converter : JsonConverter
{
    public Vector3Converter()
    {
    }

    public override bool CanConvert(System.Type objectType)
    {
        return objectType == typeof(Vector3);
    }

    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
        JToken t = JToken.Load(reader);
        if (t.Type == JTokenType.Array)
        {
            JArray array = (JArray) t;
            // Only an array of exactly three numbers is accepted; a two-element array returns null
            // rather than leaving z at zero.
            if (array.Count == 3)
            {
                return new Vector3(
                    array[0].Value<float>(),
                    array[1].Value<float>(),
                    array[2].Value<float>());
            }
        }

        return null;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var v = (Vector3) value;

        writer.WriteStartArray();
        writer.WriteValue(v.x);
        writer.WriteValue(v.y);
        writer.WriteValue(v.z);
        writer.WriteEndArray();
    }
}

public class ColorConverter : JsonConverter
{
    public ColorConverter()
    {
    }

    public override bool CanConvert(System.Type objectType)
    {
        return objectType == typeof(Color);
    }

    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
        JToken t = JToken.Load(reader);
        if (t.Type == JTokenType.Array)
        {
            JArray array = (JArray) t;
            if (array.Count == 4)
            {
                // Components are ordered r, g, b, a, so [1, 0, 0, 1] reads as opaque red, while an
                // array of three without alpha returns null.
                return new Color(
                    array[0].Value<float>(),
                    array[1].Value<float>(),
                    array[2].Value<float>(),
                    array[3].Value<float>());
            }
        }

        return null;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var v = (Color) value;

        writer.WriteStartArray();
        writer.WriteValue(v.r);
        writer.WriteValue(v.g);
        writer.WriteValue(v.b);
        writer.WriteValue(v.a);
        writer.WriteEndArray();
    }
}

public class RectConverter : JsonConverter
{
    public RectConverter()
    {
    }

    public override bool CanConvert(System.Type objectType)
    {
        return objectType == typeof(Rect);
    }

    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
        JToken t = JToken.Load(reader);
        if (t.Type == JTokenType.Array)
        {
            JArray array = (JArray) t;
            if (array.Count == 4)
            {
                // Order is x, y, width, height, as Rect's constructor takes them and WriteJson
                // writes them, so [10, 20, 100, 50] is a 100 by 50 rect at (10, 20).
                return new Rect(
                    array[0].Value<float>(),
                    array[1].Value<float>(),
                    array[2].Value<float>(),
                    array[3].Value<float>());
            }
        }

        return null;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var v = (Rect) value;

        writer.WriteStartArray();
        writer.WriteValue(v.x);
        writer.WriteValue(v.y);
        writer.WriteValue(v.width);
        writer.WriteValue(v.height);
        writer.WriteEndArray();
    }
}

public static class JsonHelper
{
    /// <summary>
    /// Public and assignable; G's default-settings delegate reads this field on every call, so
    /// replacing it changes later JsonConvert calls.
    /// </summary>
    public static JsonSerializerSettings JsonSerializerSettings;

    static JsonHelper()
    {
        // TypeNameHandling.Auto adds a $type entry only when a value's runtime type differs from
        // its declared type, using the short assembly name and resolving names through
        // JsonSerializationBinder; DefaultValueHandling.Ignore leaves fields holding defaults such
        // as 0, false or null out of the output.
        JsonSerializerSettings = new JsonSerializerSettings
        {
            Converters = new System.Collections.Generic.List<JsonConverter>()
            {
                new Vector2Converter(),
                new Vector3Converter(),
                new ColorConverter(),
                new RectConverter()
            },
            TypeNameHandling = TypeNameHandling.Auto,
            TypeNameAssemblyFormat = FormatterAssemblyStyle.Simple,
            Binder = JsonSerializationBinder.Instance,
            DefaultValueHandling = DefaultValueHandling.Ignore
        };
    }
}
