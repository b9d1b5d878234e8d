// Replacement for the community SimpleJSON library (outside code no registry serves): the members the
// game calls, written from its callers. Parsing hands on to System.Text.Json; values are kept as
// strings and written quoted, compact, as the game's JSON is.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// No == or != operator is overloaded here, so a missing key's JSONLazyCreator compares unequal
	/// to null. SimpleJSON overloads == so that such a placeholder counts as equal to null.
	/// </summary>
	public abstract class JSONNode
	{
		public virtual JSONNode this[string key] { get { return null; } set { } }
		public virtual JSONNode this[int index] { get { return null; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return ""; } set { } }
		public virtual void Add(string key, JSONNode item) { }
		public void Add(JSONNode item) { Add("", item); }
		public virtual JSONNode Remove(string key) { return null; }

		public virtual JSONArray AsArray { get { return this as JSONArray; } }
		public virtual JSONClass AsObject { get { return this as JSONClass; } }
		public virtual int AsInt
		{
			get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int)AsFloat; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public virtual float AsFloat
		{
			get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}
		public virtual bool AsBool
		{
			get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value) && Value != "0"; }
			set { Value = value ? "true" : "false"; }
		}

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		/// <summary>
		/// A missing key's placeholder converts to "" here. In SimpleJSON it converts to null,
		/// because its overloaded == treats the placeholder as null.
		/// </summary>
		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

		public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }
		internal abstract void Write(StringBuilder sb);

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s ?? "")
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		public static JSONNode Parse(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
				return From(doc.RootElement);
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass o = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject()) o.Add(p.Name, From(p.Value));
					return o;
				case JsonValueKind.Array:
					JSONArray a = new JSONArray();
					foreach (JsonElement x in e.EnumerateArray()) a.Add(From(x));
					return a;
				case JsonValueKind.String: return new JSONData(e.GetString());
				default: return new JSONData(e.GetRawText());
			}
		}
	}

	public class JSONData : JSONNode
	{
		string _value;
		public JSONData(string value) { _value = value; }
		public override string Value { get { return _value; } set { _value = value; } }
		internal override void Write(StringBuilder sb) { WriteString(sb, _value); }
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> _list = new List<JSONNode>();
		public override JSONNode this[int index]
		{
			get { return index < 0 || index >= _list.Count ? new JSONLazyCreator(this) : _list[index]; }
			set { if (index < 0 || index >= _list.Count) _list.Add(value); else _list[index] = value; }
		}
		public override JSONNode this[string key] { get { return new JSONLazyCreator(this); } set { _list.Add(value); } }
		public override int Count { get { return _list.Count; } }
		public override void Add(string key, JSONNode item) { _list.Add(item); }
		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < _list.Count; i++) { if (i > 0) sb.Append(','); _list[i].Write(sb); }
			sb.Append(']');
		}
	}

	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> _dict = new List<KeyValuePair<string, JSONNode>>();
		int IndexOf(string key) { return _dict.FindIndex(kv => kv.Key == key); }
		public override JSONNode this[string key]
		{
			get { int i = IndexOf(key); return i < 0 ? new JSONLazyCreator(this, key) : _dict[i].Value; }
			set { Add(key, value); }
		}
		public override JSONNode this[int index]
		{
			get { return index < 0 || index >= _dict.Count ? null : _dict[index].Value; }
			set { if (index >= 0 && index < _dict.Count) _dict[index] = new KeyValuePair<string, JSONNode>(_dict[index].Key, value); }
		}
		public override int Count { get { return _dict.Count; } }
		public override void Add(string key, JSONNode item)
		{
			if (string.IsNullOrEmpty(key)) key = Guid.NewGuid().ToString();
			int i = IndexOf(key);
			if (i >= 0) _dict[i] = new KeyValuePair<string, JSONNode>(key, item);
			else _dict.Add(new KeyValuePair<string, JSONNode>(key, item));
		}
		public override JSONNode Remove(string key)
		{
			int i = IndexOf(key);
			if (i < 0) return null;
			JSONNode removed = _dict[i].Value;
			_dict.RemoveAt(i);
			return removed;
		}
		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < _dict.Count; i++)
			{
				if (i > 0) sb.Append(',');
				WriteString(sb, _dict[i].Key);
				sb.Append(':');
				_dict[i].Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	/// <summary>What a missing key gives: it attaches itself to its parent once something is assigned.</summary>
	internal class JSONLazyCreator : JSONNode
	{
		JSONNode _node;
		readonly string _key;
		public JSONLazyCreator(JSONNode node) { _node = node; }
		public JSONLazyCreator(JSONNode node, string key) { _node = node; _key = key; }

		T Set<T>(T value) where T : JSONNode
		{
			if (_key == null) _node.Add(value); else _node.Add(_key, value);
			_node = null;
			return value;
		}
		public override JSONNode this[int index] { get { return new JSONLazyCreator(this); } set { Set(new JSONArray()).Add(value); } }
		public override JSONNode this[string key] { get { return new JSONLazyCreator(this, key); } set { Set(new JSONClass()).Add(key, value); } }
		public override void Add(string key, JSONNode item)
		{
			if (string.IsNullOrEmpty(key)) Set(new JSONArray()).Add(item); else Set(new JSONClass()).Add(key, item);
		}
		public override string Value { get { return ""; } set { Set(new JSONData(value)); } }
		public override JSONArray AsArray { get { return Set(new JSONArray()); } }
		public override JSONClass AsObject { get { return Set(new JSONClass()); } }
		/// <summary>
		/// Reading AsInt, AsFloat or AsBool on a placeholder returns the default without attaching
		/// any node. SimpleJSON's getters also attach a node holding that default to the parent.
		/// </summary>
		public override int AsInt { get { return 0; } set { Set(new JSONData(value.ToString(CultureInfo.InvariantCulture))); } }
		public override float AsFloat { get { return 0f; } set { Set(new JSONData(value.ToString("R", CultureInfo.InvariantCulture))); } }
		public override bool AsBool { get { return false; } set { Set(new JSONData(value ? "true" : "false")); } }
		internal override void Write(StringBuilder sb) { sb.Append("\"\""); }
		public override string ToString() { return ""; }
	}

	public static class JSON
	{
		public static JSONNode Parse(string json) { return JSONNode.Parse(json); }
	}
}
