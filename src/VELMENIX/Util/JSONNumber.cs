using System.Globalization;
using System.Text;

namespace VELMENIX.Util
{
    /// <summary>
    /// A number, kept as a double. A float keeps its own shortest form, so 0.1f is written as 0.1.
    /// </summary>
    public class JSONNumber : JSONNode
    {
        private readonly double m_value;

        public JSONNumber(int value)
        {
            m_value = value;
        }

        public JSONNumber(float value)
        {
            m_value = double.Parse(value.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Text in invariant form, such as "12" or "-3.5"; anything else throws a FormatException.
        /// </summary>
        public JSONNumber(string value)
        {
            m_value = double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public override string Value
        {
            get { return m_value.ToString("R", CultureInfo.InvariantCulture); }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(Value);
        }
    }
}
