// Stand-in for the JSONObject library class: builds a JSON object or array field by field and
// prints it as JSON (written with System.Text.Json's Utf8JsonWriter).
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	Type type;
	List<string> keys = new List<string>();
	List<JSONObject> list = new List<JSONObject>();
	object mValue;

	public JSONObject() : this(Type.OBJECT) { }

	public JSONObject(Type t)
	{
		type = t;
	}

	static JSONObject leaf(Type t, object value)
	{
		JSONObject o = new JSONObject(value == null ? Type.NULL : t);
		o.mValue = value;
		return o;
	}

	public void AddField(string name, string value) { AddField(name, leaf(Type.STRING, value)); }
	public void AddField(string name, int value) { AddField(name, leaf(Type.NUMBER, (long)value)); }
	public void AddField(string name, long value) { AddField(name, leaf(Type.NUMBER, value)); }
	public void AddField(string name, float value) { AddField(name, leaf(Type.NUMBER, value)); }
	public void AddField(string name, bool value) { AddField(name, leaf(Type.BOOL, value)); }

	public void AddField(string name, JSONObject obj)
	{
		if (type == Type.NULL) type = Type.OBJECT;
		keys.Add(name);
		// A null object becomes a JSON null entry here, and likewise in Add, whereas the
		// JSONObject library adds nothing for a null object.
		list.Add(obj ?? new JSONObject(Type.NULL));
	}

	public void Add(string value) { Add(leaf(Type.STRING, value)); }

	public void Add(JSONObject obj)
	{
		if (type == Type.NULL) type = Type.ARRAY;
		list.Add(obj ?? new JSONObject(Type.NULL));
	}

	public string print(bool pretty = false)
	{
		MemoryStream stream = new MemoryStream();
		using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			write(w);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	public override string ToString()
	{
		return print(false);
	}

	void write(Utf8JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int i = 0; i < list.Count; i++)
				{
					w.WritePropertyName(keys[i]);
					list[i].write(w);
				}
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (JSONObject o in list) o.write(w);
				w.WriteEndArray();
				break;
			case Type.STRING: w.WriteStringValue((string)mValue); break;
			case Type.BOOL: w.WriteBooleanValue((bool)mValue); break;
			case Type.NUMBER:
				if (mValue is long) w.WriteNumberValue((long)mValue);
				else w.WriteNumberValue((float)mValue);
				break;
			default: w.WriteNullValue(); break;
		}
	}
}
