/*
 * Recursive-descent parser from text to JSONNode trees, plus the string writer the nodes use when
 * serializing. Parse passes one position through the text by ref. ReadValue dispatches on the
 * first non-blank character and calls itself for nested values. ReadString, Word, Expect and
 * SkipWhite each advance that same position, and every failure comes from Error as a
 * FormatException naming the position.
 */
using System;
using System.Globalization;
using System.Text;

namespace VELMENIX.Util
{
    /// <summary>
    /// Reads JSON text into JSONNode trees. Empty text gives the null node (it compares equal to
    /// null and reads as empty); text that is not JSON throws a FormatException.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            // Text of only spaces or line breaks counts as empty too, so ReadValue is never
            // entered with nothing to read.
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            {
                return JSONNull.Instance;
            }

            int pos = 0;
            JSONNode root = ReadValue(text, ref pos);
            SkipWhite(text, ref pos);
            // Whitespace may follow the value, but any other leftover, as in "{} {}" or "1 2",
            // throws.
            if (pos < text.Length)
            {
                throw Error(text, pos);
            }

            return root;
        }

        private static JSONNode ReadValue(string text, ref int pos)
        {
            SkipWhite(text, ref pos);
            if (pos >= text.Length)
            {
                throw Error(text, pos);
            }

            char c = text[pos];
            if (c == '{')
            {
                JSONObject obj = new JSONObject();
                pos++;
                SkipWhite(text, ref pos);
                // An empty object returns here because the loop below demands a quoted key first,
                // so "{}" would fail on the brace.
                if (pos < text.Length && text[pos] == '}')
                {
                    pos++;
                    return obj;
                }

                while (true)
                {
                    SkipWhite(text, ref pos);
                    if (pos >= text.Length || text[pos] != '"')
                    {
                        throw Error(text, pos);
                    }

                    string key = ReadString(text, ref pos);
                    SkipWhite(text, ref pos);
                    Expect(text, ref pos, ':');
                    // A repeated key goes through the object's setter, so the later value wins
                    // while the key keeps its first place.
                    obj[key] = ReadValue(text, ref pos);
                    SkipWhite(text, ref pos);
                    // After a trailing comma the loop demands a quote, so {"a":1,} throws on the
                    // brace.
                    if (pos < text.Length && text[pos] == ',')
                    {
                        pos++;
                        continue;
                    }

                    Expect(text, ref pos, '}');
                    return obj;
                }
            }

            if (c == '[')
            {
                JSONArray array = new JSONArray();
                pos++;
                SkipWhite(text, ref pos);
                // As with objects; a trailing comma as in [1,] sends ']' to ReadValue, which
                // matches nothing and throws.
                if (pos < text.Length && text[pos] == ']')
                {
                    pos++;
                    return array;
                }

                while (true)
                {
                    array.Add(string.Empty, ReadValue(text, ref pos));
                    SkipWhite(text, ref pos);
                    if (pos < text.Length && text[pos] == ',')
                    {
                        pos++;
                        continue;
                    }

                    Expect(text, ref pos, ']');
                    return array;
                }
            }

            if (c == '"')
            {
                return new JSONString(ReadString(text, ref pos));
            }

            if (Word(text, ref pos, "true"))
            {
                return new JSONBool(true);
            }

            if (Word(text, ref pos, "false"))
            {
                return new JSONBool(false);
            }

            if (Word(text, ref pos, "null"))
            {
                return JSONNull.Instance;
            }

            int start = pos;
            // Any run of sign, digit, dot and exponent characters is taken and double.TryParse
            // decides, so 1.5e3 passes while 1..2 or a lone minus throws; "1.50" is later written
            // back as 1.5.
            while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
            {
                pos++;
            }

            double number;
            // pos == start means the first character begins no value, such as a letter or a stray
            // brace, and the error points there.
            if (pos == start || !double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                throw Error(text, start);
            }

            return new JSONNumber(text.Substring(start, pos - start));
        }

        private static string ReadString(string text, ref int pos)
        {
            // pos is on the opening quote.
            StringBuilder sb = new StringBuilder();
            pos++;
            while (pos < text.Length)
            {
                char c = text[pos++];
                if (c == '"')
                {
                    return sb.ToString();
                }

                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }

                // A backslash as the last character leaves the string unclosed and ends at the
                // throw below.
                if (pos >= text.Length)
                {
                    break;
                }

                char e = text[pos++];
                switch (e)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        // Each escape gives one UTF-16 unit, so a surrogate pair written as two
                        // escapes comes back as one character; non-hex digits make int.Parse throw
                        // its own FormatException.
                        if (pos + 4 > text.Length)
                        {
                            throw Error(text, pos);
                        }

                        sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    // An unknown escape keeps the escaped character, so \" and \\ and \/ give the
                    // quote, backslash and slash.
                    default: sb.Append(e); break;
                }
            }

            throw Error(text, pos);
        }

        private static bool Word(string text, ref int pos, string word)
        {
            // Only a prefix is compared, so truex reads as true and the x then fails in the
            // caller; tru at the very end compares unequal.
            if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
            {
                return false;
            }

            pos += word.Length;
            return true;
        }

        private static void Expect(string text, ref int pos, char c)
        {
            if (pos >= text.Length || text[pos] != c)
            {
                throw Error(text, pos);
            }

            pos++;
        }

        private static void SkipWhite(string text, ref int pos)
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            {
                pos++;
            }
        }

        private static FormatException Error(string text, int pos)
        {
            return new FormatException("Invalid JSON at position " + pos + ": " + text.Substring(0, Math.Min(text.Length, 80)));
        }

        /// <summary>
        /// Writes a string as a quoted JSON string, escaping quotes, backslashes and control
        /// characters.
        /// </summary>
        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
