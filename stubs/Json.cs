// Stand-in for the Json helper (MiniJSON-style Serialize/Deserialize) that the table code calls; hands on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Json
{
    public static string Serialize(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    // Objects become Dictionary<string, object>, arrays List<object>, values their plain .NET value.
    public static object Deserialize(string json)
    {
        return json == null ? null : ToPlain(JToken.Parse(json));
    }

    static object ToPlain(JToken token)
    {
        if (token is JObject o) return o.Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
        if (token is JArray a) return a.Select(ToPlain).ToList();
        return ((JValue)token).Value;
    }
}
