/*
 * String node holding its text unchanged: Value returns it as is, and Write quotes and escapes it
 * through JSON.WriteString, or writes null when it holds a null reference.
 */
using System.Text;

namespace VELMENIX.Util
{
    public class JSONString : JSONNode
    {
        private readonly string m_value;

        public JSONString(string value)
        {
            m_value = value;
        }

        public override string Value
        {
            get { return m_value; }
        }

        internal override void Write(StringBuilder sb)
        {
            if (m_value == null)
            {
                sb.Append("null");
            }
            else
            {
                JSON.WriteString(sb, m_value);
            }
        }
    }
}
