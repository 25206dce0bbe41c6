// Stand-in for SimpleJSON (namespace SimpleJSON): JSON.Parse and the JSONNode tree (JSONObject, JSONArray,
// JSONString, JSONNumber, JSONBool, JSONNull) with SimpleJSON's forgiving reads: a missing key or index gives
// a node whose Value is "" and whose AsInt/AsFloat/AsDouble are 0 and AsArray is an empty array; a value that
// isn't a number reads as 0. The text itself is parsed by Newtonsoft.Json; this file only builds the tree
// from its tokens and writes it back out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }

    public abstract class JSONNode : IEnumerable
    {
        public abstract JSONNodeType Tag { get; }

        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string Value { get { return string.Empty; } set { } }
        public virtual int Count { get { return 0; } }

        public virtual bool IsNumber { get { return false; } }
        public virtual bool IsString { get { return false; } }
        public virtual bool IsBoolean { get { return false; } }
        public virtual bool IsNull { get { return false; } }
        public virtual bool IsArray { get { return false; } }
        public virtual bool IsObject { get { return false; } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) { Add(string.Empty, aItem); }
        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual JSONNode Remove(int aIndex) { return null; }
        public virtual bool HasKey(string aKey) { return false; }

        public virtual IEnumerable<JSONNode> Children { get { yield break; } }
        public virtual IEnumerable<string> Keys { get { yield break; } }

        public virtual double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual int AsInt
        {
            get { return (int)AsDouble; }
            set { AsDouble = value; }
        }

        public virtual float AsFloat
        {
            get { return (float)AsDouble; }
            set { AsDouble = value; }
        }

        public virtual long AsLong
        {
            get
            {
                long v;
                return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (long)AsDouble;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
            }
            set { Value = value ? "true" : "false"; }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONObject AsObject { get { return this as JSONObject; } }

        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode n in Children) yield return n;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal abstract void WriteTo(StringBuilder sb);

        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)new JSONNull() : new JSONString(s); }
        public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }
        public static implicit operator JSONNode(double n) { return new JSONNumber(n); }
        public static implicit operator double(JSONNode d) { return ReferenceEquals(d, null) ? 0 : d.AsDouble; }
        public static implicit operator JSONNode(float n) { return new JSONNumber(n); }
        public static implicit operator float(JSONNode d) { return ReferenceEquals(d, null) ? 0 : d.AsFloat; }
        public static implicit operator JSONNode(int n) { return new JSONNumber(n); }
        public static implicit operator int(JSONNode d) { return ReferenceEquals(d, null) ? 0 : d.AsInt; }
        public static implicit operator JSONNode(bool b) { return new JSONBool(b); }
        public static implicit operator bool(JSONNode d) { return !ReferenceEquals(d, null) && d.AsBool; }

        // As in SimpleJSON: a JSON null and a missing key compare equal to null.
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aIsNull = a is JSONNull || ReferenceEquals(a, null) || a is JSONLazyCreator;
            bool bIsNull = b is JSONNull || ReferenceEquals(b, null) || b is JSONLazyCreator;
            if (aIsNull && bIsNull) return true;
            return !aIsNull && a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append(JsonConvert.ToString(s ?? string.Empty));
        }

        /// <summary>Parses JSON text (null for empty text); throws on malformed text.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            JToken token;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(aJSON)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    token = JToken.ReadFrom(reader, new JsonLoadSettings { DuplicatePropertyNameHandling = DuplicatePropertyNameHandling.Replace });
                    while (reader.Read())
                    {
                        if (reader.TokenType != JsonToken.Comment)
                            throw new JsonReaderException("unexpected content after the JSON value at position " + reader.LinePosition);
                    }
                }
            }
            catch (JsonException e)
            {
                throw new Exception("JSON Parse: " + e.Message, e);
            }
            return FromToken(token);
        }

        private static JSONNode FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var obj = new JSONObject();
                    foreach (JProperty p in ((JObject)token).Properties())
                        obj.Add(p.Name, FromToken(p.Value));
                    return obj;
                case JTokenType.Array:
                    var arr = new JSONArray();
                    foreach (JToken t in (JArray)token)
                        arr.Add(FromToken(t));
                    return arr;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return new JSONNumber(double.Parse(token.ToString(Formatting.None), NumberStyles.Float, CultureInfo.InvariantCulture));
                case JTokenType.Boolean:
                    return new JSONBool((bool)token);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return new JSONNull();
                case JTokenType.String:
                    return new JSONString((string)token);
                default:
                    return new JSONString(((JValue)token).ToString(CultureInfo.InvariantCulture));
            }
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNodeType Tag { get { return JSONNodeType.Array; } }
        public override bool IsArray { get { return true; } }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= list.Count) return new JSONLazyCreator(this);
                return list[aIndex];
            }
            set
            {
                if (value == null) value = new JSONNull();
                if (aIndex < 0 || aIndex >= list.Count) list.Add(value);
                else list[aIndex] = value;
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { Add(value); }
        }

        public override int Count { get { return list.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            list.Add(aItem ?? new JSONNull());
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= list.Count) return null;
            JSONNode n = list[aIndex];
            list.RemoveAt(aIndex);
            return n;
        }

        /// <summary>
        /// Children is a copy of the list, so the array can be changed while a caller loops over
        /// it. SimpleJSON yields straight from its list, where adding or removing during the loop
        /// throws.
        /// </summary>
        public override IEnumerable<JSONNode> Children { get { return list.ToList(); } }

        IEnumerator<JSONNode> IEnumerable<JSONNode>.GetEnumerator() { return list.ToList().GetEnumerator(); }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                list[i].WriteTo(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONObject : JSONNode
    {
        private readonly List<string> order = new List<string>();
        private readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

        public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
        public override bool IsObject { get { return true; } }

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode n;
                if (aKey != null && dict.TryGetValue(aKey, out n)) return n;
                return new JSONLazyCreator(this, aKey);
            }
            set { Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= order.Count) return null;
                return dict[order[aIndex]];
            }
            set
            {
                if (value == null) value = new JSONNull();
                if (aIndex < 0 || aIndex >= order.Count) return;
                dict[order[aIndex]] = value;
            }
        }

        public override int Count { get { return order.Count; } }

        public override bool HasKey(string aKey) { return aKey != null && dict.ContainsKey(aKey); }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null) aItem = new JSONNull();
            if (string.IsNullOrEmpty(aKey)) aKey = Guid.NewGuid().ToString();
            if (!dict.ContainsKey(aKey)) order.Add(aKey);
            dict[aKey] = aItem;
        }

        public override JSONNode Remove(string aKey)
        {
            JSONNode n;
            if (aKey == null || !dict.TryGetValue(aKey, out n)) return null;
            dict.Remove(aKey);
            order.Remove(aKey);
            return n;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= order.Count) return null;
            return Remove(order[aIndex]);
        }

        public override IEnumerable<JSONNode> Children { get { return order.Select(k => dict[k]).ToList(); } }
        public override IEnumerable<string> Keys { get { return order.ToList(); } }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < order.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, order[i]);
                sb.Append(':');
                dict[order[i]].WriteTo(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONString : JSONNode
    {
        private string data;

        public JSONString(string aData) { data = aData ?? string.Empty; }

        public override JSONNodeType Tag { get { return JSONNodeType.String; } }
        public override bool IsString { get { return true; } }
        public override string Value { get { return data; } set { data = value ?? string.Empty; } }

        internal override void WriteTo(StringBuilder sb) { WriteString(sb, data); }
    }

    public class JSONNumber : JSONNode
    {
        private double data;

        public JSONNumber(double aData) { data = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.Number; } }
        public override bool IsNumber { get { return true; } }

        public override string Value
        {
            get { return data.ToString("R", CultureInfo.InvariantCulture); }
            set
            {
                double v;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) data = v;
            }
        }

        public override double AsDouble { get { return data; } set { data = value; } }
        public override long AsLong { get { return (long)data; } set { data = value; } }

        internal override void WriteTo(StringBuilder sb) { sb.Append(Value); }
    }

    public class JSONBool : JSONNode
    {
        private bool data;

        public JSONBool(bool aData) { data = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }
        public override bool IsBoolean { get { return true; } }
        public override string Value { get { return data ? "true" : "false"; } set { bool v; if (bool.TryParse(value, out v)) data = v; } }
        public override bool AsBool { get { return data; } set { data = value; } }

        internal override void WriteTo(StringBuilder sb) { sb.Append(Value); }
    }

    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }
        public override bool IsNull { get { return true; } }
        public override string Value { get { return "null"; } set { } }
        public override bool AsBool { get { return false; } set { } }

        internal override void WriteTo(StringBuilder sb) { sb.Append("null"); }
    }

    /// <summary>What a missing key or index reads as: empty, zero, or an empty array or object that joins
    /// its parent when something is written into it.</summary>
    internal class JSONLazyCreator : JSONNode
    {
        private JSONNode node;
        private readonly string key;

        public JSONLazyCreator(JSONNode aNode) { node = aNode; key = null; }
        public JSONLazyCreator(JSONNode aNode, string aKey) { node = aNode; key = aKey; }

        public override JSONNodeType Tag { get { return JSONNodeType.None; } }

        private T Set<T>(T aVal) where T : JSONNode
        {
            if (node != null)
            {
                if (key == null) node.Add(aVal);
                else node.Add(key, aVal);
                node = null;
            }
            return aVal;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set { Set(new JSONArray()).Add(value); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Set(new JSONObject()).Add(aKey, value); }
        }

        public override void Add(JSONNode aItem)
        {
            Set(new JSONArray()).Add(aItem);
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            Set(new JSONObject()).Add(aKey, aItem);
        }

        /// <summary>
        /// Reading a number or bool from a missing key gives 0 or false here and leaves the parent
        /// unchanged. SimpleJSON's JSONLazyCreator getters also insert that default node into the
        /// parent, so after a read the key exists and is written out. Here only the setters and
        /// AsArray/AsObject insert.
        /// </summary>
        public override int AsInt { get { return 0; } set { Set(new JSONNumber(value)); } }
        public override float AsFloat { get { return 0f; } set { Set(new JSONNumber(value)); } }
        public override double AsDouble { get { return 0.0; } set { Set(new JSONNumber(value)); } }
        public override long AsLong { get { return 0L; } set { Set(new JSONNumber(value)); } }
        public override bool AsBool { get { return false; } set { Set(new JSONBool(value)); } }
        public override JSONArray AsArray { get { return Set(new JSONArray()); } }
        public override JSONObject AsObject { get { return Set(new JSONObject()); } }

        internal override void WriteTo(StringBuilder sb) { sb.Append("null"); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
