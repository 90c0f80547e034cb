// Stand-in for the JSONObject parser package: parses for real through
// Newtonsoft.Json. GetField gives a field of an object (null when missing);
// ToString gives the value as compact JSON text, so a number prints as the
// plain number, true/false as "true"/"false" and a string with its quotes.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	JToken token;

	public JSONObject(string str)
	{
		try {
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.DateParseHandling = DateParseHandling.None;
			token = JsonConvert.DeserializeObject<JToken>(str ?? string.Empty, settings);
		} catch (JsonException e) {
			UnityEngine.Debug.LogWarning("JSONObject: not JSON: " + e.Message);
			token = null;
		}
	}

	JSONObject(JToken token)
	{
		this.token = token;
	}

	public JSONObject GetField(string name)
	{
		JObject obj = token as JObject;
		if (obj == null) {
			return null;
		}
		JToken field;
		if (!obj.TryGetValue(name, out field)) {
			return null;
		}
		return new JSONObject(field);
	}

	public bool HasField(string name)
	{
		JObject obj = token as JObject;
		return obj != null && obj.ContainsKey(name);
	}

	public override string ToString()
	{
		if (token == null) {
			return "null";
		}
		return token.ToString(Formatting.None);
	}
}
