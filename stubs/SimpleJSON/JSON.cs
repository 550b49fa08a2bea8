// Stand-in for SimpleJSON (a single-file JSON reader for Unity that NuGet does not serve): the members
// 3D Tune calls, JSON.Parse, node["key"], AsFloat and AsInt, read through System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        // A key that is not there reads as an empty node, whose numbers are 0.
        public JSONNode this[string key]
        {
            get
            {
                JsonElement child;
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode(default(JsonElement));
            }
        }

        public float AsFloat
        {
            get { return (float)AsDouble(); }
        }

        public int AsInt
        {
            get { return (int)AsDouble(); }
        }

        private double AsDouble()
        {
            double value;
            if (element.ValueKind == JsonValueKind.Number)
            {
                return element.GetDouble();
            }
            if (element.ValueKind == JsonValueKind.String && double.TryParse(element.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }
}
