// Stands in for the game's server (VELMENIX): the small JSON writer and reader its replies and form fields need.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Server
{
    /// <summary>
    /// An ordered JSON object under construction; null values are left out.
    /// </summary>
    public sealed class JsonObj : IEnumerable
    {
        internal readonly List<KeyValuePair<string, object>> Fields = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value)
        {
            if (value != null)
            {
                Fields.Add(new KeyValuePair<string, object>(key, value));
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Fields.GetEnumerator();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            JsonText.Write(sb, this);
            return sb.ToString();
        }
    }

    public static class JsonText
    {
        /// <summary>
        /// Writes strings, numbers, bools, JsonObj, string maps and lists of those.
        /// </summary>
        public static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string)
            {
                WriteString(sb, (string)value);
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is int || value is long)
            {
                sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is JsonObj)
            {
                WriteFields(sb, ((JsonObj)value).Fields);
            }
            else if (value is IDictionary<string, string>)
            {
                List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();
                foreach (KeyValuePair<string, string> pair in (IDictionary<string, string>)value)
                {
                    fields.Add(new KeyValuePair<string, object>(pair.Key, pair.Value));
                }
                WriteFields(sb, fields);
            }
            else
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Write(sb, item);
                }
                sb.Append(']');
            }
        }

        private static void WriteFields(StringBuilder sb, List<KeyValuePair<string, object>> fields)
        {
            sb.Append('{');
            for (int i = 0; i < fields.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteString(sb, fields[i].Key);
                sb.Append(':');
                Write(sb, fields[i].Value);
            }
            sb.Append('}');
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                if (c == '"' || c == '\\')
                {
                    sb.Append('\\').Append(c);
                }
                else if (c < ' ')
                {
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            sb.Append('"');
        }

        private static readonly Regex s_stringPair = new Regex("\"((?:[^\"\\\\]|\\\\.)*)\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"");

        /// <summary>
        /// Reads a flat JSON object of strings, such as the platform_ids form field
        /// ({"facebook":"12","gplus":"g1"}); entries whose value is not a string are skipped.
        /// </summary>
        public static Dictionary<string, string> ReadStringMap(string json)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(json))
            {
                foreach (Match m in s_stringPair.Matches(json))
                {
                    map[Regex.Unescape(m.Groups[1].Value)] = Regex.Unescape(m.Groups[2].Value);
                }
            }
            return map;
        }
    }
}
