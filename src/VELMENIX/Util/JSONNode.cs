using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace VELMENIX.Util
{
    /// <summary>
    /// A JSON value. Reading a key or index that is not there gives the null node, which compares
    /// equal to null, converts to a null string and can itself be indexed, so chains such as
    /// root["error"]["c"].AsInt never throw. Values convert to and from strings and numbers the
    /// way the serializers assign and read them.
    /// </summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            get { return JSONNull.Instance; }
            set { }
        }

        public virtual JSONNode this[int index]
        {
            get { return JSONNull.Instance; }
        }

        /// <summary>
        /// The value as text: a string's own text, a number in invariant form, "true"/"false",
        /// null for the null node, and the JSON text for objects and arrays.
        /// </summary>
        public abstract string Value { get; }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual IEnumerable<string> Keys
        {
            get { return new string[0]; }
        }

        /// <summary>
        /// Adds under the key in an object (replacing an entry with that key) or at the end of an
        /// array, where the key is ignored. Other values ignore it.
        /// </summary>
        public virtual void Add(string key, JSONNode item)
        {
        }

        public int AsInt
        {
            get { return (int)AsDouble; }
        }

        public double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        /// <summary>
        /// "true"/"false" in any case, otherwise a non-zero number.
        /// </summary>
        public bool AsBool
        {
            get
            {
                bool b;
                return bool.TryParse(Value, out b) ? b : AsDouble != 0;
            }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        internal abstract void Write(StringBuilder sb);

        /// <summary>
        /// Compact JSON text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        public static implicit operator JSONNode(string s)
        {
            return (s == null) ? (JSONNode)JSONNull.Instance : new JSONString(s);
        }

        public static implicit operator JSONNode(int n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator JSONNode(float n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator string(JSONNode node)
        {
            return ((object)node == null) ? null : node.Value;
        }

        public static explicit operator int(JSONNode node)
        {
            return ((object)node == null) ? 0 : node.AsInt;
        }

        public static explicit operator float(JSONNode node)
        {
            return ((object)node == null) ? 0 : (float)node.AsDouble;
        }

        /// <summary>
        /// The null node (missing entries and JSON null) equals null; otherwise nodes are equal
        /// only to themselves.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            bool aNull = ((object)a == null) || (a is JSONNull);
            bool bNull = (b == null) || (b is JSONNull);
            return aNull && bNull;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// JSON null, and what is read where nothing is stored.
    /// </summary>
    internal sealed class JSONNull : JSONNode
    {
        internal static readonly JSONNull Instance = new JSONNull();

        public override string Value
        {
            get { return null; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }

    internal sealed class JSONBool : JSONNode
    {
        private readonly bool m_value;

        internal JSONBool(bool value)
        {
            m_value = value;
        }

        public override string Value
        {
            get { return m_value ? "true" : "false"; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(Value);
        }
    }
}
