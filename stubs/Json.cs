// Part of the stand-ins: reads JSON into the plain values that the Firebase and Facebook SDKs hand
// out: Dictionary<string, object>, List<object>, long, double, string, bool and null.
using System.Linq;
using System.Text.Json;

static class Json {
	public static object Parse (string json){
		return Read (JsonDocument.Parse (json).RootElement);
	}

	// A deep copy, with every whole number as a long.
	public static object Copy (object value){
		return Parse (JsonSerializer.Serialize (value));
	}

	static object Read (JsonElement e){
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			return e.EnumerateObject ().ToDictionary (p => p.Name, p => Read (p.Value));
		case JsonValueKind.Array:
			return e.EnumerateArray ().Select (Read).ToList ();
		case JsonValueKind.Number:
			return e.TryGetInt64 (out long l) ? l : e.GetDouble ();
		case JsonValueKind.String:
			return e.GetString ();
		case JsonValueKind.Null:
			return null;
		default:
			return e.GetBoolean ();
		}
	}
}
