// Stand-in for TinyJSON: Decoder.Decode(json).Make<T>() hands on to Newtonsoft.Json (public fields map alike).
using Newtonsoft.Json;

namespace TinyJSON
{
    public abstract class Variant
    {
        public abstract T Make<T>();
    }

    public class Decoder
    {
        public static Variant Decode(string json) { return new JsonVariant(json); }

        class JsonVariant : Variant
        {
            readonly string json;
            public JsonVariant(string json) { this.json = json; }
            public override T Make<T>() { return JsonConvert.DeserializeObject<T>(json); }
        }
    }
}
