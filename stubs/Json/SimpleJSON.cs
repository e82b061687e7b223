// Stand-in for the SimpleJSON library: JSON.Parse / JSONNode.Parse (read with System.Text.Json) into
// a node tree indexed by key or position. A missing key or a JSON null gives a node whose string
// value is null; numbers and bools keep their literal text as string value.
using System.Collections.Generic;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string json)
		{
			return JSONNode.Parse(json);
		}
	}

	// The base node stands for a missing key or a JSON null.
	public class JSONNode
	{
		internal static readonly JsonSerializerOptions quoting = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>
		/// Both indexers are read-only here; in SimpleJSON they also have setters that replace or
		/// add items.
		/// </summary>
		public virtual JSONNode this[string key] { get { return new JSONNode(); } }
		public virtual JSONNode this[int index] { get { return new JSONNode(); } }
		public virtual string Value { get { return null; } }
		public virtual int Count { get { return 0; } }
		public virtual JSONArray AsArray { get { return new JSONArray(); } }

		public static implicit operator string(JSONNode node)
		{
			return ReferenceEquals(node, null) ? null : node.Value;
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s, true);
		}

		/// <summary>
		/// Parsing here is strict, so malformed text throws a JsonException, while SimpleJSON's own
		/// parser is lenient and, for example, reads unquoted tokens as values.
		/// </summary>
		public static JSONNode Parse(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return from(doc.RootElement);
		}

		static JSONNode from(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass obj = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject()) obj.items[p.Name] = from(p.Value);
					return obj;
				case JsonValueKind.Array:
					JSONArray arr = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray()) arr.items.Add(from(item));
					return arr;
				case JsonValueKind.String: return new JSONData(e.GetString(), true);
				case JsonValueKind.Null: return new JSONNode();
				default: return new JSONData(e.GetRawText(), false);
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			write(sb);
			return sb.ToString();
		}

		internal virtual void write(StringBuilder sb)
		{
			sb.Append("null");
		}
	}

	// A string, number or bool.
	public class JSONData : JSONNode
	{
		readonly string mValue;
		readonly bool mQuoted;

		public JSONData(string value, bool quoted)
		{
			mValue = value;
			mQuoted = quoted;
		}

		public override string Value { get { return mValue; } }
		public override JSONArray AsArray { get { return null; } }

		internal override void write(StringBuilder sb)
		{
			sb.Append(mValue == null ? "null" : mQuoted ? JsonSerializer.Serialize(mValue, quoting) : mValue);
		}
	}

	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index] { get { return index >= 0 && index < items.Count ? items[index] : new JSONNode(); } }
		public override int Count { get { return items.Count; } }
		public override string Value { get { return ""; } }
		public override JSONArray AsArray { get { return this; } }

		internal override void write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				items[i].write(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONClass : JSONNode
	{
		internal readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key] { get { JSONNode n; return items.TryGetValue(key, out n) ? n : new JSONNode(); } }
		public override int Count { get { return items.Count; } }
		public override string Value { get { return ""; } }
		public override JSONArray AsArray { get { return null; } }

		internal override void write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONNode> kv in items)
			{
				if (!first) sb.Append(',');
				first = false;
				sb.Append(JsonSerializer.Serialize(kv.Key, quoting)).Append(':');
				kv.Value.write(sb);
			}
			sb.Append('}');
		}
	}
}
