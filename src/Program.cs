using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The player program: creates what the earlier scenes of the game leave alive, loads the table
/// scene and drives the frames in real time. Typed lines are the player's taps, one a frame.
/// </summary>
public class Program {

	private static ConcurrentQueue<string> mLines = new ConcurrentQueue<string>();
	private static double mWaitUntil;
	private static bool mQuit;

	static void Main(string[] args) {
		string name = opt(args, "--name", "player");
		bool isGuest = Array.IndexOf(args, "--guest") >= 0;
		string dir = Environment.GetEnvironmentVariable("PREFS_DIR") ?? "prefs";
		Directory.CreateDirectory(dir);
		PlayerPrefs.FilePath = Path.GetFullPath(Path.Combine(dir, name + ".json"));

		createPlayer(name, isGuest, args);
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("WebClient").AddComponent<WebClient>().gameObject);
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("GoogleIAB").AddComponent<GoogleIAB>().gameObject);
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("AdHelper").AddComponent<AdHelper>().gameObject);

		Engine.RegisterScene("GameScene", GameScene.build);
		Engine.RegisterScene("NWTest", NWTestScene.build);
		Application.LoadLevel(opt(args, "--scene", "GameScene"));

		// stdin is read on its own thread; at its end the frames go on
		Thread reader = new Thread(() => { string l; while ((l = Console.ReadLine()) != null) mLines.Enqueue(l); });
		reader.IsBackground = true;
		reader.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double last = 0;
		while (!Engine.QuitRequested && !mQuit) {
			double now = clock.Elapsed.TotalSeconds;
			string line;
			if (now >= mWaitUntil && mLines.TryDequeue(out line)) {
				try { apply(line.Trim(), now); } catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			}
			Engine.Frame((float)(now - last));
			last = now;
			int rest = 33 - (int)((clock.Elapsed.TotalSeconds - now) * 1000);
			if (rest > 0) Thread.Sleep(rest);
		}
		// the engine would go on to the next scene: a request in flight (the stats post on quit) ends first
		for (int i = 0; i < 50 && WWW.InFlight > 0; i++) Thread.Sleep(100);
	}

	private static string opt(string[] args, string key, string def) {
		int i = Array.IndexOf(args, key);
		return i >= 0 && i + 1 < args.Length ? args[i + 1] : def;
	}

	/// <summary>
	/// "Player" as the login scenes leave it: a guest's stats come from the guest prefs the game
	/// saves, a signed-in player's identity from the options.
	/// </summary>
	private static void createPlayer(string name, bool isGuest, string[] args) {
		GameObject playerObj = new GameObject("Player");
		Gamer gamer = playerObj.AddComponent<Gamer>();
		gamer.mName = name;
		gamer.mIsGuest = isGuest;
		PlayerPrefs.SetInt(Constants.PREF_KEY_IS_GUEST, isGuest ? 1 : 0);
		if (isGuest) {
			PlayerPrefs.SetString(Constants.PREF_KEY_GUEST_NAME, name);
			gamer.mProfilePicUrl = PlayerPrefs.GetString(Constants.PREF_KEY_GUEST_AVATAR, Constants.AVATARS[0]);
			PlayerPrefs.SetString(Constants.PREF_KEY_GUEST_AVATAR, gamer.mProfilePicUrl);
			gamer.mMoney = long.Parse(PlayerPrefs.GetString(Constants.PREF_KEY_GUEST_MONEY, gamer.mMoney.ToString()));
			gamer.mLevel = PlayerPrefs.GetInt(Constants.PREF_KEY_GUEST_LEVEL, 0);
			gamer.mHandsWon = PlayerPrefs.GetInt(Constants.PREF_KEY_GUEST_HANDS_WON, 0);
			gamer.mHandsPlayed = PlayerPrefs.GetInt(Constants.PREF_KEY_GUEST_HANDS_PLAYED, 0);
			gamer.mLargestPotWon = long.Parse(PlayerPrefs.GetString(Constants.PREF_KEY_GUEST_LARGEST_POT_WON, "0"));
			gamer.mHighestChipLevel = long.Parse(PlayerPrefs.GetString(Constants.PREF_KEY_GUEST_HIGHEST_CHIP_LEVEL, gamer.mHighestChipLevel.ToString()));
			gamer.mXP = PlayerPrefs.GetInt("xp", 0);
		} else {
			gamer.mFBId = opt(args, "--fb-id", null);
			gamer.mServerID = opt(args, "--server-id", null);
			gamer.mAuthToken = opt(args, "--auth-token", null);
			gamer.mProfilePicUrl = "https://files.example/u/" + gamer.mServerID + "/profile.jpg";
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// One typed line. OBJECT and PATH may hold spaces ("UI Root/GameScreen"): the shortest run of
	/// words naming an object is taken.
	/// </summary>
	private static void apply(string line, double now) {
		string[] w = line.Split(' ');
		string rest = line.Length > w[0].Length ? line.Substring(w[0].Length + 1) : string.Empty;
		switch (w[0]) {
		case "send": {
			string[] tail;
			GameObject target = findPrefix(rest, out tail);
			if (target == null || tail.Length == 0) { Console.WriteLine("error: no object in: " + line); return; }
			if (tail.Length == 1) { target.SendMessage(tail[0]); return; }
			string argText = string.Join(" ", tail, 1, tail.Length - 1);
			// an item of a closed dialog is found too (the chips kart has no opener in the code)
			GameObject argObj = GameObject.Find(argText);
			foreach (GameObject go in Engine.AllGameObjects) {
				if (argObj == null && (go.name == argText || Engine.PathOf(go).EndsWith("/" + argText))) argObj = go;
			}
			int n;
			object arg = argObj != null ? argObj : int.TryParse(argText, out n) ? (object)n : argText;
			target.SendMessage(tail[0], arg, SendMessageOptions.DontRequireReceiver);
			break;
		}
		case "set": {
			string[] tail;
			GameObject target = findPrefix(rest, out tail);
			UIInput input = target != null ? target.GetComponent<UIInput>() : null;
			UIToggle toggle = target != null ? target.GetComponent<UIToggle>() : null;
			if (input != null) input.value = string.Join(" ", tail);
			else if (toggle != null) toggle.value = bool.Parse(tail[0]);
			else Console.WriteLine("error: no UIInput or UIToggle in: " + line);
			break;
		}
		case "key": Input.QueueKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), rest)); break;
		case "pause": Engine.BroadcastMessage("OnApplicationPause", true); Engine.BroadcastMessage("OnApplicationFocus", false); break;
		case "resume": Engine.BroadcastMessage("OnApplicationPause", false); Engine.BroadcastMessage("OnApplicationFocus", true); break;
		case "push": GoogleIAB.queuePush(rest); break;
		case "wait": mWaitUntil = now + double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture); break;
		case "screen":
			foreach (GameObject go in Engine.AllGameObjects) {
				UILabel label = go.GetComponent<UILabel>();
				if (label != null && go.activeInHierarchy) Console.WriteLine(Engine.PathOf(go) + ": " + label.text);
			}
			break;
		case "quit": mQuit = true; break;
		case "": break;
		default: Console.WriteLine("error: unknown command: " + line); break;
		}
	}

	private static GameObject findPrefix(string text, out string[] tail) {
		string[] w = text.Split(' ');
		for (int i = 1; i <= w.Length; i++) {
			GameObject go = GameObject.Find(string.Join(" ", w, 0, i));
			if (go != null) {
				tail = new string[w.Length - i];
				Array.Copy(w, i, tail, 0, tail.Length);
				return go;
			}
		}
		tail = new string[0];
		return null;
	}
}
