using System.Collections.Generic;
using VELMENIX.Util;

/// <summary>
/// Flat string codec used by GhostBikeSerializer_LSon: an object is a JSON object whose values are
/// all strings, an array a JSON array of strings. Nested objects and arrays travel as string values
/// and are read back with their own Parse or ParseArray call.
/// </summary>
public static class QuasarixSON
{
	/// <summary>
	/// {"key":"value",...}; every value is written as an escaped string.
	/// </summary>
	public static string Serialize(Dictionary<string, string> dict)
	{
		JSONObject json = new JSONObject();
		foreach (KeyValuePair<string, string> pair in dict)
			json[pair.Key] = pair.Value;
		return json.ToString();
	}

	public static string SerializeArray(List<string> list)
	{
		JSONArray json = new JSONArray();
		foreach (string item in list)
			json.Add(null, item);
		return json.ToString();
	}

	/// <summary>
	/// Wraps a text as one quoted string, so a serialized object kept inside another stays a single
	/// value. Parse and ParseArray also accept their text in this wrapped form.
	/// </summary>
	public static string Encapsulate(string text)
	{
		return new JSONString(text ?? string.Empty).ToString();
	}

	public static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		JSONNode json = Unwrap(text);
		foreach (string key in json.Keys)
			dict[key] = json[key].Value;
		return dict;
	}

	public static List<string> ParseArray(string text)
	{
		List<string> list = new List<string>();
		foreach (JSONNode item in Unwrap(text).AsArray)
			list.Add(item.Value);
		return list;
	}

	// An encapsulated object or array is first read as the string it was wrapped in.
	static JSONNode Unwrap(string text)
	{
		JSONNode json = JSON.Parse(text);
		return json is JSONString ? JSON.Parse(json.Value) : json;
	}
}
