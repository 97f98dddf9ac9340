using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace gs.data
{
    /// <summary>
    /// JSON text to and from plain values: objects become Dictionary&lt;string, object&gt;, arrays
    /// List&lt;object&gt;, whole numbers long, other numbers double; strings stay strings (never
    /// dates).
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Parses leniently: comments and trailing commas are allowed.
        /// </summary>
        public static T LaxParse<T>(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return (T)ToPlain(JToken.ReadFrom(reader));
            }
        }

        public static string Stringify(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = ToPlain(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
