using System.Collections.Generic;
using System.Text;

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
		StringBuilder sb = new StringBuilder("{");
		bool first = true;
		foreach (KeyValuePair<string, string> pair in dict)
		{
			if (!first) sb.Append(',');
			first = false;
			sb.Append(Encapsulate(pair.Key)).Append(':').Append(Encapsulate(pair.Value));
		}
		return sb.Append('}').ToString();
	}

	public static string SerializeArray(List<string> list)
	{
		StringBuilder sb = new StringBuilder("[");
		for (int i = 0; i < list.Count; i++)
		{
			if (i > 0) sb.Append(',');
			sb.Append(Encapsulate(list[i]));
		}
		return sb.Append(']').ToString();
	}

	/// <summary>
	/// Wraps a text as one quoted string, so a serialized object kept inside another stays a single
	/// value. Parse and ParseArray also accept their text in this wrapped form.
	/// </summary>
	public static string Encapsulate(string text)
	{
		StringBuilder sb = new StringBuilder("\"");
		foreach (char c in text ?? string.Empty)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default: sb.Append(c); break;
			}
		}
		return sb.Append('"').ToString();
	}

	public static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		int i = 0;
		text = Unwrap(text);
		Expect(text, ref i, '{');
		SkipSpaces(text, ref i);
		if (i < text.Length && text[i] == '}')
			return dict;
		while (true)
		{
			SkipSpaces(text, ref i);
			string key = ReadString(text, ref i);
			Expect(text, ref i, ':');
			dict[key] = ReadValue(text, ref i);
			SkipSpaces(text, ref i);
			if (i < text.Length && text[i] == ',') { i++; continue; }
			Expect(text, ref i, '}');
			return dict;
		}
	}

	public static List<string> ParseArray(string text)
	{
		List<string> list = new List<string>();
		int i = 0;
		text = Unwrap(text);
		Expect(text, ref i, '[');
		SkipSpaces(text, ref i);
		if (i < text.Length && text[i] == ']')
			return list;
		while (true)
		{
			list.Add(ReadValue(text, ref i));
			SkipSpaces(text, ref i);
			if (i < text.Length && text[i] == ',') { i++; continue; }
			Expect(text, ref i, ']');
			return list;
		}
	}

	// An encapsulated object or array is first read as the string it was wrapped in.
	static string Unwrap(string text)
	{
		int i = 0;
		SkipSpaces(text, ref i);
		if (i < text.Length && text[i] == '"')
			return ReadString(text, ref i);
		return text;
	}

	// A string value is unescaped; a nested object or array, number or word is kept as its text.
	static string ReadValue(string text, ref int i)
	{
		SkipSpaces(text, ref i);
		if (i < text.Length && text[i] == '"')
			return ReadString(text, ref i);
		int start = i;
		int depth = 0;
		bool inString = false;
		for (; i < text.Length; i++)
		{
			char c = text[i];
			if (inString)
			{
				if (c == '\\') i++;
				else if (c == '"') inString = false;
			}
			else if (c == '"') inString = true;
			else if (c == '{' || c == '[') depth++;
			else if (c == '}' || c == ']')
			{
				if (depth == 0) break;
				depth--;
			}
			else if (c == ',' && depth == 0) break;
		}
		return text.Substring(start, i - start).Trim();
	}

	static string ReadString(string text, ref int i)
	{
		Expect(text, ref i, '"');
		StringBuilder sb = new StringBuilder();
		while (i < text.Length && text[i] != '"')
		{
			char c = text[i++];
			if (c == '\\' && i < text.Length)
			{
				c = text[i++];
				switch (c)
				{
					case 'n': c = '\n'; break;
					case 'r': c = '\r'; break;
					case 't': c = '\t'; break;
				}
			}
			sb.Append(c);
		}
		Expect(text, ref i, '"');
		return sb.ToString();
	}

	static void Expect(string text, ref int i, char c)
	{
		SkipSpaces(text, ref i);
		if (i >= text.Length || text[i] != c)
			throw new System.FormatException(string.Format("QuasarixSON: '{0}' expected at {1}", c, i));
		i++;
	}

	static void SkipSpaces(string text, ref int i)
	{
		while (i < text.Length && char.IsWhiteSpace(text[i]))
			i++;
	}
}
