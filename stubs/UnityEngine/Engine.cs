// Stand-in for the Unity engine's player loop: the frame driver, scene loading, lifecycle calls and SendMessage dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static event Action BeforeFrame;		// network dispatch
		public static event Action AfterUpdate;		// tweens
		public static bool QuitRequested;
		public static string MissingLevel;
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		internal static readonly List<Routine> sRoutines = new List<Routine>();
		internal static readonly List<Invocation> sInvokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly object sPrintLock = new object();
		internal static string sPendingLevel;
		internal static int sFrame, sBuilding;

		internal sealed class Invocation { internal MonoBehaviour mOwner; internal string mName; internal float mDue; internal int mFrame; }

		public static void RegisterScene(string name, Action build) { sScenes[name] = build; }

		// Live scene objects (not prefabs, not destroyed), as a snapshot.
		public static IEnumerable<GameObject> AllGameObjects { get { return sObjects.Where(g => !g.mDestroyed && !g.IsPrefab).ToArray(); } }

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.mParent; t is not null; t = t.mParent) path = t.name + "/" + path;
			return path;
		}

		// Takes the tree out of the scene: never found, updated or destroyed by level loads; Instantiate clones it (root active).
		public static void MakePrefab(GameObject go)
		{
			go.transform.SetParent(null, false);
			go.mPrefab = true;
			go.mActiveSelf = true;
			RefreshTree(go);
		}

		public static void BroadcastMessage(string method) { BroadcastMessage(method, null); }
		public static void BroadcastMessage(string method, object arg)
		{
			foreach (GameObject g in AllGameObjects)
				if (g.activeInHierarchy) Send(g, method, arg, SendMessageOptions.DontRequireReceiver);
		}

		public static void Frame(float deltaTime)
		{
			sFrame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.BeginFrame();
			Guard(BeforeFrame);
			MonoBehaviour[] all = sBehaviours.ToArray();
			foreach (MonoBehaviour mb in all)
				if (mb.mLive && !mb.mStarted)
				{
					mb.mStarted = true;
					if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
				}
			foreach (MonoBehaviour mb in all) if (mb.mLive && mb.mStarted) Call(mb, "Update");
			foreach (Invocation i in sInvokes.ToArray())
				if (i.mFrame < sFrame && Time.time >= i.mDue && sInvokes.Remove(i) && !i.mOwner.mDestroyed) Call(i.mOwner, i.mName);
			foreach (Routine r in sRoutines.ToArray()) if (!r.Done && r.Ready) r.Run();
			Guard(AfterUpdate);
			foreach (var d in sDestroys.ToArray())
				if (d.Value <= Time.time) { sDestroys.Remove(d); DestroyNow(d.Key); }
			if (sPendingLevel != null) LoadPendingLevel();
			sObjects.RemoveAll(g => g.mDestroyed);
			sBehaviours.RemoveAll(b => b.mDestroyed);
			sRoutines.RemoveAll(r => r.Done);
		}

		static void Guard(Action a)
		{
			try { a?.Invoke(); }
			catch (Exception e) { LogException(e); }
		}

		static void LoadPendingLevel()
		{
			string name = sPendingLevel;
			sPendingLevel = null;
			// An unknown level ends the run here; Unity logs an error and stays in the current
			// scene.
			if (!sScenes.TryGetValue(name, out Action build))
			{
				Print("level " + name + " is not in this program");
				MissingLevel = name;
				QuitRequested = true;
				return;
			}
			foreach (GameObject g in sObjects.ToArray())
				if (!g.mDestroyed && g.transform.mParent is null && !g.mPrefab && !g.mDontDestroy) DestroyNow(g);
			// As the engine loads a scene: every object and field exists before the first Awake.
			sBuilding++;
			try { build(); }
			catch (Exception e) { LogException(e); }
			finally { sBuilding--; }
			foreach (MonoBehaviour mb in sBehaviours.ToArray()) Refresh(mb);
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void Refresh(MonoBehaviour mb)
		{
			GameObject g = mb.mGameObject;
			if (sBuilding > 0 || mb.mDestroyed || g is null) return;
			bool active = g.activeInHierarchy;
			if (active && !mb.mAwoken)
			{
				mb.mAwoken = true;
				Call(mb, "Awake");
				if (mb.mDestroyed) return;
				active = g.activeInHierarchy;
			}
			bool live = active && mb.enabled;
			if (live && !mb.mLive) { mb.mLive = true; Call(mb, "OnEnable"); }
			else if (!live && mb.mLive) { mb.mLive = false; Call(mb, "OnDisable"); }
			if (!active) mb.StopAllCoroutines();
		}

		internal static void RefreshTree(GameObject g)
		{
			foreach (Component c in g.mComponents.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
			foreach (Transform t in g.transform.mChildren.ToArray()) RefreshTree(t.mGameObject);
		}

		internal static void QueueDestroy(Object o, float delay) { sDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject g)
			{
				var tree = new List<GameObject>();
				Subtree(g, tree);
				var mbs = tree.SelectMany(x => x.mComponents.OfType<MonoBehaviour>()).ToArray();
				foreach (MonoBehaviour mb in mbs) { mb.StopAllCoroutines(); if (mb.mLive) { mb.mLive = false; Call(mb, "OnDisable"); } }
				foreach (MonoBehaviour mb in mbs) if (mb.mAwoken) Call(mb, "OnDestroy");
				g.transform.mParent?.mChildren.Remove(g.transform);
				g.transform.mParent = null;
				foreach (GameObject x in tree) { x.mDestroyed = true; foreach (Component c in x.mComponents) c.mDestroyed = true; }
			}
			else if (o is Component c)
			{
				// Destroying a Transform silently does nothing here; Unity logs an error and keeps
				// the component.
				if (c is Transform) return;
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.mLive) { mb.mLive = false; Call(mb, "OnDisable"); }
					if (mb.mAwoken) Call(mb, "OnDestroy");
				}
				c.mGameObject.mComponents.Remove(c);
				c.mDestroyed = true;
			}
			else o.mDestroyed = true;
		}

		static void Subtree(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform t in g.transform.mChildren) Subtree(t.mGameObject, list);
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var r = new Routine(owner, routine, name);
			(owner.mRoutines ??= new List<Routine>()).Add(r);
			sRoutines.Add(r);
			r.Run();
			return r.mHandle;
		}

		// An instance method of that name and parameter count, any visibility, searched from the most derived class.
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			if (sMethods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
			return sMethods[(type, name, parameters)] = found;
		}

		internal static object Arg(MethodInfo m, object value)
		{
			Type p = m.GetParameters()[0].ParameterType;
			return value == null && p.IsValueType ? Activator.CreateInstance(p) : value;
		}

		static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			return m == null ? null : Invoke(mb, m, null);
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			catch (ArgumentException) { Debug.LogError("Failed to call function " + m.Name + " of class " + mb.GetType().Name); }
			return null;
		}

		// SendMessage: every MonoBehaviour of an active object with a method of that name (0 params, or 1 taking the value).
		internal static void Send(GameObject g, string method, object value, SendMessageOptions options)
		{
			bool received = false;
			if (Object.Alive(g) && g.activeInHierarchy)
				foreach (Component c in g.mComponents.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.mDestroyed) continue;
					MethodInfo one = FindMethod(mb.GetType(), method, 1), none = FindMethod(mb.GetType(), method, 0);
					MethodInfo m = one != null && (none == null || value != null && one.GetParameters()[0].ParameterType.IsInstanceOfType(value)) ? one : none;
					if (m == null) continue;
					received = true;
					Invoke(mb, m, m == one ? new[] { Arg(m, value) } : null);
				}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		internal static void LogException(Exception e)
		{
			// Only the first four stack lines, minus reflection frames, are printed; Unity logs
			// the whole trace.
			var lines = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("at System.Reflection.")).Take(4);
			Print(e.GetType().Name + ": " + e.Message + string.Concat(lines.Select(l => Environment.NewLine + "  " + l)));
		}

		internal static void Print(string line)
		{
			lock (sPrintLock) { Console.Out.WriteLine(line); Console.Out.Flush(); }
		}
	}

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.sPendingLevel = name; }
	}

	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch sClock = System.Diagnostics.Stopwatch.StartNew();
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)sClock.Elapsed.TotalSeconds; } }
	}
}
