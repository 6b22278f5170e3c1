/*
 * Stand-in for the simple-json library (not its code), which can't be had here: JsonObject and
 * the SimpleJson entry points the game calls. The JSON text is read and written by
 * Newtonsoft.Json. Objects keep their keys in order; numbers come back as long or double.
 * It compiles into the game assembly, beside src/SimpleJson/JsonArray.cs, which belongs to it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJson
{
    /// <summary>
    /// Represents the json object, its keys in the order they were added.
    /// </summary>
    public class JsonObject : OrderedDictionary<string, object>
    {
        /// <summary>The value at a position, in key order.</summary>
        public object this[int index] { get { return GetAt(index).Value; } }

        public string GetString(string key) { return Convert.ToString(this[key], CultureInfo.InvariantCulture); }
        public int GetInt(string key) { return Convert.ToInt32(this[key], CultureInfo.InvariantCulture); }
        public float GetFloat(string key) { return Convert.ToSingle(this[key], CultureInfo.InvariantCulture); }

        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }

    public static class SimpleJson
    {
        /// <summary>A JsonObject or JsonArray, or the value read into T when T is another type.</summary>
        public static T DeserializeObject<T>(string json)
        {
            JToken token = JToken.Parse(json);
            object value = Convert(token);
            return value is T typed ? typed : token.ToObject<T>();
        }

        public static string SerializeObject(object json)
        {
            return JsonConvert.SerializeObject(json);
        }

        static object Convert(JToken token)
        {
            switch (token)
            {
                case JObject o:
                    var obj = new JsonObject();
                    foreach (var p in o.Properties()) obj.Add(p.Name, Convert(p.Value));
                    return obj;
                case JArray a:
                    var array = new JsonArray(a.Count);
                    array.AddRange(a.Select(Convert));
                    return array;
                case JValue v:
                    return v.Type == JTokenType.Integer ? System.Convert.ToInt64(v.Value) : v.Type == JTokenType.Float ? System.Convert.ToDouble(v.Value) : v.Value;
            }
            return null;
        }
    }
}
