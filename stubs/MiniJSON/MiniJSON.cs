// Stand-in for the MiniJSON helper: JSON text to and from Hashtable, ArrayList, string, double, bool and null, handed on to Newtonsoft.Json.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
    public static string jsonEncode(object json)
    {
        return JsonConvert.SerializeObject(json);
    }

    public static object jsonDecode(string json)
    {
        // Strings stay strings: dates are not parsed.
        return ToPlain(JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None }));
    }

    private static object ToPlain(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                Hashtable table = new Hashtable();
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    table[property.Name] = ToPlain(property.Value);
                }
                return table;
            case JTokenType.Array:
                ArrayList list = new ArrayList();
                foreach (JToken item in (JArray)token)
                {
                    list.Add(ToPlain(item));
                }
                return list;
            case JTokenType.Integer:
            case JTokenType.Float:
                return token.Value<double>();
            default:
                return ((JValue)token).Value;
        }
    }
}
