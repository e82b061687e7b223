// Stand-in for Photon's wire protocol, shared by the PUN client stand-in (stubs/Photon) and the relay
// stand-in (stubs/Server, which compiles this file too): one JSON object per line, "t" names the message.
// Values keep their type: {"i":1} int, {"l":1} long, {"f":1.5} float, {"d":1.5} double, {"b":true},
// {"s":"x"}, null, {"a":[...]} object[]; the client adds its own kinds through the hooks
// ({"v":[x,y,z]} Vector3, {"p":actor} PhotonPlayer, {"o":path,"c":type} a scene object).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

internal static class Wire
{
	public static void Send(TextWriter w, string line)
	{
		lock (w) { w.Write(line + "\n"); w.Flush(); }
	}

	public static JsonObject Read(TextReader r)
	{
		string line = r.ReadLine();
		return line == null ? null : (JsonObject)JsonNode.Parse(line);
	}

	public static JsonNode Encode(object v, Func<object, JsonNode> other)
	{
		switch (v) {
		case null: return null;
		case int i: return new JsonObject { ["i"] = i };
		case long l: return new JsonObject { ["l"] = l };
		case float f: return new JsonObject { ["f"] = f };
		case double d: return new JsonObject { ["d"] = d };
		case bool b: return new JsonObject { ["b"] = b };
		case string s: return new JsonObject { ["s"] = s };
		case object[] a: return new JsonObject { ["a"] = new JsonArray(a.Select(x => Encode(x, other)).ToArray()) };
		default: return other(v);
		}
	}

	public static object Decode(JsonNode n, Func<string, JsonNode, object> other)
	{
		if (n == null)
			return null;
		var p = ((JsonObject)n).First();
		switch (p.Key) {
		case "i": return p.Value.GetValue<int>();
		case "l": return p.Value.GetValue<long>();
		case "f": return p.Value.GetValue<float>();
		case "d": return p.Value.GetValue<double>();
		case "b": return p.Value.GetValue<bool>();
		case "s": return p.Value.GetValue<string>();
		case "a": return p.Value.AsArray().Select(x => Decode(x, other)).ToArray();
		default: return other(p.Key, n);
		}
	}
}
