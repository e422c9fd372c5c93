/*
 * Object node that pairs a dictionary for lookup with a key list for order. The indexer setter is
 * the only place that changes them, and Add and the parser go through it, so both always hold the
 * same keys. A missing key reads as the null node, setting an existing key replaces only its
 * value, and a null reference is stored as the null node.
 */
using System.Collections.Generic;
using System.Text;

namespace VELMENIX.Util
{
    /// <summary>
    /// Named values, written in the order their keys were first set.
    /// </summary>
    public class JSONObject : JSONNode
    {
        private readonly List<string> m_keys = new List<string>();
        private readonly Dictionary<string, JSONNode> m_values = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                return m_values.TryGetValue(key, out node) ? node : JSONNull.Instance;
            }
            set
            {
                if (!m_values.ContainsKey(key))
                {
                    m_keys.Add(key);
                }
                m_values[key] = ((object)value == null) ? JSONNull.Instance : value;
            }
        }

        public override void Add(string key, JSONNode item)
        {
            this[key] = item;
        }

        public override int Count
        {
            get { return m_keys.Count; }
        }

        public override IEnumerable<string> Keys
        {
            // A copy, so a caller may set keys while iterating it.
            get { return m_keys.ToArray(); }
        }

        public override string Value
        {
            get { return ToString(); }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < m_keys.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                JSON.WriteString(sb, m_keys[i]);
                sb.Append(':');
                m_values[m_keys[i]].Write(sb);
            }
            sb.Append('}');
        }
    }
}
