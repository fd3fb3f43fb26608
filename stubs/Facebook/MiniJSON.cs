// Stand-in for Facebook.MiniJSON: hands on to Newtonsoft.Json; gives Dictionary<string,object>, List<object>, long, double, string, bool.
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try { return Plain(JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })); }
            catch (JsonException) { return null; }
        }

        public static string Serialize(object obj) { return JsonConvert.SerializeObject(obj); }

        static object Plain(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object: return ((JObject)t).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array: return t.Select(Plain).ToList();
                case JTokenType.Integer: return t.Value<long>();
                case JTokenType.Float: return t.Value<double>();
                case JTokenType.Boolean: return t.Value<bool>();
                case JTokenType.Null: case JTokenType.Undefined: return null;
                default: return t.Value<string>();
            }
        }
    }
}
