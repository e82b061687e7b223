// Stand-in for the Unity engine's PlayerPrefs: a JSON object in PlayerPrefs.FilePath (ints, floats with a decimal point, strings); memory only when FilePath is null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public static string FilePath;
		static Dictionary<string, object> sPrefs;
		static string sLoadedFrom;

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (sPrefs != null && sLoadedFrom == FilePath) return sPrefs;
				sPrefs = new Dictionary<string, object>();
				sLoadedFrom = FilePath;
				if (FilePath != null && File.Exists(FilePath))
					foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
					{
						if (p.Value.ValueKind == JsonValueKind.String) sPrefs[p.Name] = p.Value.GetString();
						else if (p.Value.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) sPrefs[p.Name] = p.Value.GetSingle();
						else sPrefs[p.Name] = p.Value.GetInt32();
					}
				return sPrefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void DeleteAll() { Prefs.Clear(); }

		/// <summary>
		/// Only this call writes the file. Unity also writes the prefs by itself when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			if (FilePath == null) return;
			using (var stream = new MemoryStream())
			{
				using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					w.WriteStartObject();
					foreach (var p in Prefs)
					{
						w.WritePropertyName(p.Key);
						if (p.Value is int i) w.WriteNumberValue(i);
						else if (p.Value is float f) w.WriteRawValue(FloatText(f));
						else w.WriteStringValue((string)p.Value);
					}
					w.WriteEndObject();
				}
				string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
				Directory.CreateDirectory(dir);
				File.WriteAllBytes(FilePath, stream.ToArray());
			}
		}

		static string FloatText(float f)
		{
			if (float.IsNaN(f) || float.IsInfinity(f)) f = 0f;
			string s = f.ToString("R", CultureInfo.InvariantCulture);
			return s.IndexOfAny(new[] { '.', 'E' }) >= 0 ? s : s + ".0";
		}
	}
}
