using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Script.Serialization;

namespace Ortak
{
    /// <summary>
    /// Čitanje i pisanje JSON-a (config.json, pack.json, praznine.jsonl, odgovori servera).
    /// Parsiranje i escape radi JavaScriptSerializer iz .NET Framework-a.
    /// </summary>
    internal static class Json
    {
        /// <summary>
        /// The members of a JSON object, or null when the text is JSON but not an object. Text
        /// that is not JSON at all throws.
        /// </summary>
        public static Dictionary<string, object> ParseObject(string text)
        {
            return new JavaScriptSerializer().DeserializeObject(text) as Dictionary<string, object>;
        }

        private static object Get(Dictionary<string, object> o, string key)
        {
            // A null object, a missing key and a null value all read as absent.
            object v;
            return o != null && o.TryGetValue(key, out v) ? v : null;
        }

        public static string Str(Dictionary<string, object> o, string key, string fallback)
        {
            object v = Get(o, key);
            return v == null ? fallback : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public static double? Num(Dictionary<string, object> o, string key)
        {
            object v = Get(o, key);
            // Only numbers count. A string such as "3" gives null.
            if (v is int || v is long || v is decimal || v is double)
                return Convert.ToDouble(v, CultureInfo.InvariantCulture);
            return null;
        }

        public static bool Bool(Dictionary<string, object> o, string key, bool fallback)
        {
            object v = Get(o, key);
            return v is bool ? (bool)v : fallback;
        }

        /// <summary>"name":"value", with the value escaped. A null value is written as "".</summary>
        public static string Field(string name, string value)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(name) + ":" + js.Serialize(value ?? "");
        }

        /// <summary>"name":raw, for numbers and booleans that are already valid JSON.</summary>
        public static string FieldRaw(string name, string raw)
        {
            return new JavaScriptSerializer().Serialize(name) + ":" + raw;
        }
    }
}
