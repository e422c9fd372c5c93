/*
 * Array node backed by a list: the parser fills it through Add, readers reach members by index or
 * foreach, and Write joins them with commas in list order. An index outside 0 to Count-1 gives the
 * null node instead of throwing, so a[5] on three members reads as null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace VELMENIX.Util
{
    /// <summary>
    /// Values in order; foreach visits them from the first.
    /// </summary>
    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> m_items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return (index >= 0 && index < m_items.Count) ? m_items[index] : JSONNull.Instance; }
        }

        public override void Add(string key, JSONNode item)
        {
            // The cast to object skips JSONNode's ==, which also calls the null node null, so only
            // a real null reference is swapped for the null node and Write never meets a null
            // member.
            m_items.Add(((object)item == null) ? JSONNull.Instance : item);
        }

        public override int Count
        {
            get { return m_items.Count; }
        }

        public override string Value
        {
            get { return ToString(); }
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < m_items.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                m_items[i].Write(sb);
            }
            sb.Append(']');
        }
    }
}
