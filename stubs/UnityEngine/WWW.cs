// Stand-in for the Unity engine's WWW and WWWForm: real HTTP in the background; the game's server hosts map to GAME_SERVER_URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient sHttp = new HttpClient();
		static readonly string[] sMappedHosts = { "teenpatti-server.example", "files.example" };
		static int sInFlight;
		volatile bool mDone;
		string mError;
		byte[] mBytes = new byte[0];

		readonly string url;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Interlocked.Increment(ref sInFlight);
			Task.Run(() => Fetch(url, postData, headers));
		}

		async Task Fetch(string address, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Rewrite(address));
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (var h in headers)
					{
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null) request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
						else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage response = await sHttp.SendAsync(request))
				{
					mBytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) mError = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { mError = e.Message; }
			finally { mDone = true; Interlocked.Decrement(ref sInFlight); }
		}

		// Requests not answered yet (the start lets them finish before the program ends).
		public static int InFlight { get { return sInFlight; } }

		// https://teenpatti-server.example/... and https://files.example/... go to GAME_SERVER_URL with the same path and query.
		static string Rewrite(string address)
		{
			var uri = new Uri(address);
			if (!sMappedHosts.Contains(uri.Host)) return address;
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080";
			return server.TrimEnd('/') + uri.PathAndQuery;
		}

		public bool isDone { get { return mDone; } }
		public string error { get { return mDone ? mError : null; } }
		public byte[] bytes { get { return mBytes; } }
		public string text { get { return Encoding.UTF8.GetString(mBytes); } }

		// A new texture of the downloaded image, named after the last part of the URL path.
		public Texture2D texture
		{
			get { var t = new Texture2D(8, 8); LoadImageIntoTexture(t); return t; }
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			tex.ReadSize(mBytes);
			if (string.IsNullOrEmpty(tex.name) && url != null) tex.name = Path.GetFileNameWithoutExtension(url.Split('?')[0].TrimEnd('/'));
		}

		// Lets the downloaded bytes go.
		public void Dispose() { mBytes = null; }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		// A new dictionary on each read, as the engine does: edits to it are lost.
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", mFields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}
}
