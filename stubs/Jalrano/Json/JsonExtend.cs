// Stands in for the Jalrano framework, which can't be had: JSON text read with System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Jalrano.Json;

public static class JsonExtend
{
    public static JsonNode ToJObject(this string json) => JsonNode.Parse(json)!;

    public static T? ToObject<T>(this string json) => JsonSerializer.Deserialize<T>(json);
}
