// Runs the built programs as the README starts them: the stand-in server on free ports and players with
// PHOTON_RELAY, GAME_SERVER_URL and a temporary PREFS_DIR; typed lines go to stdin, printed lines are
// collected and waited for. Everything started is killed on Dispose.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

public sealed class Proc : IDisposable
{
	readonly Process mProc;
	readonly List<string> mLines = new List<string>();
	readonly Table mTable;
	int mCursor;
	public readonly string Name;

	public Proc(Table table, string name, string dll, string args, IDictionary<string, string> env = null)
	{
		mTable = table;
		Name = name;
		ProcessStartInfo si = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, dll) + "\" " + args) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory };
		if (env != null)
			foreach (var kv in env) si.Environment[kv.Key] = kv.Value;
		mProc = new Process { StartInfo = si };
		mProc.OutputDataReceived += (s, e) => add(e.Data);
		mProc.ErrorDataReceived += (s, e) => add(e.Data == null ? null : "stderr: " + e.Data);
		mProc.Start();
		mProc.BeginOutputReadLine();
		mProc.BeginErrorReadLine();
	}

	int mClosed;	// output streams at their end (2: all read)

	void add(string line)
	{
		lock (mLines) {
			if (line == null) mClosed++;
			else mLines.Add(line);
			Monitor.PulseAll(mLines);
		}
	}

	public string[] Lines { get { lock (mLines) return mLines.ToArray(); } }

	/// <summary>Typed lines, one a frame in the program.</summary>
	public void Type(params string[] lines)
	{
		foreach (string l in lines) mProc.StandardInput.WriteLine(l);
		mProc.StandardInput.Flush();
	}

	/// <summary>What a button does: `send GameScreen METHOD [ARG]`.</summary>
	public void Send(string method, string arg = null) { Type("send GameScreen " + method + (arg == null ? "" : " " + arg)); }

	/// <summary>The first line from the cursor on matching pattern; the cursor moves past it.</summary>
	public string WaitFor(string pattern, int seconds = 30) { WaitMatch(pattern, seconds); return mLast; }

	string mLast;

	/// <summary>As WaitFor, returning the match (for its groups).</summary>
	public Match WaitMatch(string pattern, int seconds = 30) { return wait(pattern, seconds, true); }

	/// <summary>A line matching pattern anywhere in the output, now or within seconds; the cursor stays.</summary>
	public string Saw(string pattern, int seconds = 30) { wait(pattern, seconds, false); return mLast; }

	Match wait(string pattern, int seconds, bool fromCursor)
	{
		Regex re = new Regex(pattern);
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		lock (mLines) {
			for (int i = fromCursor ? mCursor : 0; ; ) {
				for (; i < mLines.Count; i++) {
					Match m = re.Match(mLines[i]);
					if (m.Success) {
						mLast = mLines[i];
						if (fromCursor) mCursor = i + 1;
						return m;
					}
				}
				TimeSpan left = end - DateTime.UtcNow;
				if (left <= TimeSpan.Zero || mClosed == 2)
					throw new Exception(Name + ": no line matching /" + pattern + "/ within " + seconds + " s" + (mClosed == 2 ? " (ended)" : "") + "\n" + (mTable != null ? mTable.Tails() : Tail(60)));
				Monitor.Wait(mLines, left);
			}
		}
	}

	/// <summary>The `screen` lines (every active label, "PATH: TEXT"), ended by an unknown command as a mark.</summary>
	public string[] Screen()
	{
		int from;
		lock (mLines) from = mLines.Count;
		string mark = "end-of-screen-" + Interlocked.Increment(ref sMarks);
		Type("screen", mark);
		WaitFor("^error: unknown command: " + mark + "$");
		return Lines.Skip(from).TakeWhile(l => !l.EndsWith(mark)).Where(l => l.StartsWith("UI Root/")).ToArray();
	}

	static int sMarks;

	/// <summary>Lines printed so far that match pattern, cursor ignored.</summary>
	public string[] All(string pattern) { return Lines.Where(l => Regex.IsMatch(l, pattern)).ToArray(); }

	public bool Exited(int seconds) { if (!mProc.WaitForExit(seconds * 1000)) return false; mProc.WaitForExit(); return true; }

	public string Tail(int n)
	{
		string[] l = Lines;
		return "--- " + Name + " (last " + Math.Min(n, l.Length) + " of " + l.Length + " lines)\n" + string.Join("\n", l.Skip(Math.Max(0, l.Length - n)));
	}

	public void Dispose()
	{
		try { if (!mProc.HasExited) mProc.Kill(true); mProc.WaitForExit(5000); } catch (Exception) { }
		mProc.Dispose();
	}
}

/// <summary>One stand-in server, its players and their prefs folder.</summary>
public sealed class Table : IDisposable
{
	static readonly string[] USERS = { "alice", "bob", "carol", "dave", "erin", "frank" };
	readonly List<Proc> mProcs = new List<Proc>();
	public readonly string PrefsDir = Directory.CreateTempSubdirectory("h7prefs").FullName;
	public Proc Server { get; private set; }
	int mRelayPort, mHttpPort;

	/// <summary>users: the server's users file (JSON); null for the one beside the server.</summary>
	public Table(string users = null)
	{
		string args = "";
		if (users != null) {
			File.WriteAllText(Path.Combine(PrefsDir, "users.json"), users);
			args = " --users \"" + Path.Combine(PrefsDir, "users.json") + "\"";
		}
		for (int attempt = 1; ; attempt++) {		// a free port may be taken again before the server binds it
			mRelayPort = freePort();
			mHttpPort = freePort();
			Server = add(new Proc(this, "server", "Server.dll", "--relay-port " + mRelayPort + " --http-port " + mHttpPort + args));
			try {
				Server.WaitFor("^http: listening");
				return;
			} catch (Exception) when (attempt < 3) {
				Server.Dispose();
			} catch (Exception) {
				Dispose();
				throw;
			}
		}
	}

	static int freePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	Proc add(Proc p) { lock (mProcs) mProcs.Add(p); return p; }

	/// <summary>
	/// A player as the README starts one: signed in as a user of users.json (tok-NAME) or a guest;
	/// prefs is the player's prefs file before the start. Returns once it is in a room (GameScene).
	/// </summary>
	public Proc Player(string name, bool guest = false, string prefs = null, string scene = null, string id = null)
	{
		if (prefs != null) File.WriteAllText(Path.Combine(PrefsDir, name + ".json"), prefs);
		id = id ?? (Array.IndexOf(USERS, name) + 1).ToString();
		string args = "--name " + name + (guest ? " --guest" : " --fb-id 10000" + id + " --server-id " + id + " --auth-token tok-" + name)
			+ (scene != null ? " --scene " + scene : "");
		Proc p = add(new Proc(this, name, "Game.dll", args, new Dictionary<string, string> {
			["PHOTON_RELAY"] = "127.0.0.1:" + mRelayPort, ["GAME_SERVER_URL"] = "http://127.0.0.1:" + mHttpPort, ["PREFS_DIR"] = PrefsDir }));
		if (scene == null) p.WaitFor("^OnJoinedRoom: Name: ");
		return p;
	}

	/// <summary>
	/// The player's prefs file, read again while the program is rewriting it, or, with until, until it
	/// holds that text (a save that a printed line can come before; 10 s at most).
	/// </summary>
	public string Prefs(string name, string until = null)
	{
		for (int i = 0; ; i++) {
			try {
				string text = File.ReadAllText(Path.Combine(PrefsDir, name + ".json"));
				System.Text.Json.JsonDocument.Parse(text).Dispose();
				if (until == null || text.Contains(until) || i >= 500) return text;
			} catch (Exception) when (i < 500) { }
			Thread.Sleep(20);
		}
	}

	/// <summary>alice at the front seat (p3) and bob at the top right (p1), seated before the round starts.</summary>
	public (Proc alice, Proc bob) Seated()
	{
		Proc alice = Player("alice"), bob = Player("bob");
		alice.Send("onSeatSelected", "seat_front");
		alice.WaitFor("^playerSeated: alice p3");
		bob.Send("onSeatSelected", "seat_top_right");
		alice.WaitFor("^playerSeated: bob p1");
		bob.WaitFor("^playerSeated: bob p1");
		return (alice, bob);
	}

	/// <summary>alice at the front seat and bob at the top right, dealt; returns when bob's first turn begins.</summary>
	public (Proc alice, Proc bob) Dealt()
	{
		var (alice, bob) = Seated();
		bob.WaitFor("^onMyturn, activePlayers: 2", 40);
		return (alice, bob);
	}

	public string Tails()
	{
		lock (mProcs) return string.Join("\n", mProcs.Select(p => p.Tail(p == Server ? 15 : 40)));
	}

	public void Dispose()
	{
		lock (mProcs) foreach (Proc p in mProcs) p.Dispose();
		try { Directory.Delete(PrefsDir, true); } catch (Exception) { }
	}
}
