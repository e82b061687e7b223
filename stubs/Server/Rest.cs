// Stand-in for the game's REST server (friends, stats, table invitations, profile pictures) on loopback:
// users and friendships from the users file, stats changed by what clients post, online status from the
// relay's tables, invitations kept in memory, and one generated blank PNG for every picture path.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

class Rest
{
	static readonly string[] STATS = { "chips", "level", "hands_won", "hands_played", "xp", "highest_chip_level", "largest_pot_won" };

	readonly JsonArray mUsers;
	readonly Relay mRelay;
	readonly List<JsonObject> mInvitations = new List<JsonObject>();
	readonly byte[] mPicture = blankPng(4, 4);

	public Rest(string usersFile, Relay relay)
	{
		mUsers = JsonNode.Parse(File.ReadAllText(usersFile)).AsArray();
		mRelay = relay;
		Program.print("http: " + mUsers.Count + " users from " + usersFile);
	}

	public void start(int port)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Program.print("http: listening on http://127.0.0.1:" + port + "/");
		new Thread(() => {
			while (true) {
				HttpListenerContext ctx = listener.GetContext();
				try {
					serve(ctx);
				} catch (Exception e) {
					Program.print("http: " + ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " failed: " + e.Message);
					ctx.Response.Abort();
				}
			}
		}) { IsBackground = true }.Start();
	}

	JsonObject user(string key, string value)
	{
		return mUsers.Select(u => u.AsObject()).FirstOrDefault(u => value != null && (string)u[key] == value);
	}

	void serve(HttpListenerContext ctx)
	{
		HttpListenerRequest req = ctx.Request;
		string path = req.Url.AbsolutePath;
		string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
		int status = 200;
		string type = "application/json";
		byte[] answer;
		lock (Program.Gate) {
			JsonObject me = user("auth_token", req.QueryString["auth_token"]);
			if (req.HttpMethod == "GET" && (path.StartsWith("/u/") || path.EndsWith(".png") || path.EndsWith(".jpg") || path.EndsWith(".jpeg"))) {
				type = "image/png";
				answer = mPicture;
			} else if (!path.StartsWith("/users/me/")) {
				status = 404;
				answer = json(new JsonObject { ["error"] = "not found" });
			} else if (me == null) {
				status = 401;
				answer = json(new JsonObject { ["error"] = "unknown auth_token" });
			} else if (req.HttpMethod == "GET" && path == "/users/me/friends.json") {
				answer = json(friends(me));
			} else if (req.HttpMethod == "POST" && path == "/users/me/stats.json") {
				answer = json(stats(me, body));
			} else if (req.HttpMethod == "POST" && path == "/users/me/notifications/jointable.json") {
				answer = json(joinTable(me, body));
			} else {
				status = 404;
				answer = json(new JsonObject { ["error"] = "not found" });
			}
			Program.print("http: " + req.HttpMethod + " " + path + (me != null ? " (" + me["name"] + ")" : "") + " -> " + status);
		}
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = type;
		ctx.Response.ContentLength64 = answer.Length;
		ctx.Response.OutputStream.Write(answer, 0, answer.Length);
		ctx.Response.Close();
	}

	static byte[] json(JsonNode n) { return Encoding.UTF8.GetBytes(n.ToJsonString()); }

	/// <summary>All values as strings; online_status "1" when the friend's fb_id is at a table in the relay now.</summary>
	JsonObject friends(JsonObject me)
	{
		HashSet<string> atTables = mRelay.fbIdsAtTables();
		JsonArray list = new JsonArray();
		foreach (JsonNode id in me["friends"].AsArray()) {
			JsonObject f = user("id", (string)id);
			if (f != null)
				list.Add(new JsonObject { ["id"] = (string)f["id"], ["image_url"] = (string)f["picture"], ["name"] = (string)f["name"],
					["fb_id"] = (string)f["fb_id"], ["online_status"] = atTables.Contains((string)f["fb_id"]) ? "1" : "0", ["chips"] = (string)f["chips"] });
		}
		return new JsonObject { ["friends"] = list };
	}

	/// <summary>Form fields (chips, level, hands_won, ...) replace the user's values; answers the user.</summary>
	JsonObject stats(JsonObject me, string body)
	{
		List<string> changed = new List<string>();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			string[] kv = pair.Split('=', 2);
			string key = WebUtility.UrlDecode(kv[0]);
			if (kv.Length == 2 && STATS.Contains(key)) {
				me[key] = WebUtility.UrlDecode(kv[1]);
				changed.Add(key + "=" + me[key]);
			}
		}
		Program.print("http: stats of " + me["name"] + ": " + string.Join(", ", changed));
		JsonObject answer = me.DeepClone().AsObject();
		answer.Remove("auth_token");
		return answer;
	}

	/// <summary>Keeps the invitation; answers how many of the friend_ids are known users.</summary>
	JsonObject joinTable(JsonObject me, string body)
	{
		JsonObject inv = JsonNode.Parse(body).AsObject();
		inv["from"] = (string)me["id"];
		mInvitations.Add(inv);
		int sent = inv["friend_ids"].AsArray().Count(id => user("id", (string)id) != null);
		Program.print("http: invitation " + mInvitations.Count + " from " + me["name"] + " to " + inv["friend_ids"].ToJsonString() + ": " + inv["data"].ToJsonString());
		return new JsonObject { ["sent"] = sent };
	}

	/// <summary>A white RGB PNG: signature, IHDR, one zlib IDAT (filter byte 0 per row), IEND.</summary>
	static byte[] blankPng(int w, int h)
	{
		byte[] rows = new byte[h * (1 + 3 * w)];
		for (int i = 0; i < rows.Length; i++)
			rows[i] = (byte)(i % (1 + 3 * w) == 0 ? 0 : 255);
		MemoryStream z = new MemoryStream();
		using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			zs.Write(rows, 0, rows.Length);
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		chunk(png, "IHDR", be(w).Concat(be(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
		chunk(png, "IDAT", z.ToArray());
		chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static byte[] be(int v) { return new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

	static void chunk(Stream s, string type, byte[] data)
	{
		byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		uint crc = 0xFFFFFFFF;
		foreach (byte b in td) {
			crc ^= b;
			for (int k = 0; k < 8; k++)
				crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
		}
		s.Write(be(data.Length));
		s.Write(td);
		s.Write(be((int)~crc));
	}
}
