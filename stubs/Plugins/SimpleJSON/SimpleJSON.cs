// Stands in for the SimpleJSON script, over Newtonsoft's JToken. As SimpleJSON does, an absent
// key or index gives a node that equals null and casts to null / 0 / false, and may be indexed on.
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return new JSONNode(JToken.Parse(aJSON)); }
    }

    public class JSONNode
    {
        private readonly JToken token; // null: absent

        internal JSONNode(JToken token) { this.token = token; }

        private bool Missing { get { return token == null || token.Type == JTokenType.Null; } }

        /// <summary>
        /// Read-only in this stub, unlike SimpleJSON, where assigning through a node's indexers
        /// sets or adds a key or element.
        /// </summary>
        public JSONNode this[string aKey] { get { return new JSONNode((token as JObject)?[aKey]); } }

        public JSONNode this[int aIndex]
        {
            get { var a = token as JArray; return new JSONNode(a != null && aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null); }
        }

        public int Count { get { return token is JContainer c ? c.Count : 0; } }

        public string Value
        {
            get
            {
                if (Missing) return null;
                var v = token as JValue;
                if (v == null) return token.ToString(Formatting.None);
                if (v.Type == JTokenType.Boolean) return (bool)v.Value ? "true" : "false";
                return Convert.ToString(v.Value, CultureInfo.InvariantCulture);
            }
        }

        public double AsDouble
        {
            get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; }
        }

        public static implicit operator string(JSONNode n) { return n?.Value; }
        public static implicit operator double(JSONNode n) { return n == null ? 0 : n.AsDouble; }
        public static implicit operator float(JSONNode n) { return n == null ? 0 : (float)n.AsDouble; }
        public static implicit operator int(JSONNode n) { return n == null ? 0 : (int)n.AsDouble; }
        public static implicit operator bool(JSONNode n)
        {
            bool b; return n != null && (bool.TryParse(n.Value, out b) ? b : n.AsDouble != 0);
        }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.Missing;
            if (b == null) return aNull;
            var bn = b as JSONNode;
            return !aNull && (bn != null ? JToken.DeepEquals(a.token, bn.token) : a.Value == b.ToString());
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return token == null ? 0 : token.ToString().GetHashCode(); }
        public override string ToString() { return Missing ? "null" : token.ToString(Formatting.None); }
    }
}
