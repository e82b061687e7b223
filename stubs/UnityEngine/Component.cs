// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject?.mTransform; } }
		public override string name
		{
			get { return mGameObject is null ? base.name : mGameObject.name; }
			set { if (mGameObject is null) base.name = value; else mGameObject.name = value; }
		}
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

		// Called on the shallow copy made by Instantiate.
		internal virtual void OnCloned() { }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool mDisabled;	// inverted so components made without running constructors start enabled

		public bool enabled
		{
			get { return !mDisabled; }
			set
			{
				if (mDisabled != value) return;
				mDisabled = !value;
				if (this is MonoBehaviour mb) Engine.Refresh(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mLive, mStarted;		// Awake done; OnEnable done (no OnDisable since); Start done
		internal List<Routine> mRoutines;

		internal override void OnCloned() { mAwoken = mLive = mStarted = false; mRoutines = null; mDestroyed = false; }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? Engine.FindMethod(GetType(), methodName, 1 - (value != null ? 1 : 0));
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 0 ? null : new[] { Engine.Arg(m, value) };
			return Engine.StartRoutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(string methodName) { Stop(r => r.mName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Stop(r => ReferenceEquals(r.mRoot, routine)); }
		public void StopCoroutine(Coroutine routine) { Stop(r => ReferenceEquals(r.mHandle, routine)); }
		public void StopAllCoroutines() { Stop(r => true); }
		void Stop(Func<Routine, bool> which)
		{
			if (mRoutines == null) return;
			foreach (Routine r in mRoutines.Where(which).ToArray()) r.Finish();
		}

		/// <summary>
		/// A due call whose method is not found is dropped silently; Unity logs an error for it.
		/// </summary>
		public void Invoke(string methodName, float time) { Engine.sInvokes.Add(new Engine.Invocation { mOwner = this, mName = methodName, mDue = Time.time + time, mFrame = Engine.sFrame }); }
		public void CancelInvoke() { Engine.sInvokes.RemoveAll(i => ReferenceEquals(i.mOwner, this)); }
		public void CancelInvoke(string methodName) { Engine.sInvokes.RemoveAll(i => ReferenceEquals(i.mOwner, this) && i.mName == methodName); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal bool mDone; }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	// One running coroutine: a stack of enumerators (nested IEnumerator yields) and what it waits for.
	internal sealed class Routine
	{
		internal MonoBehaviour mOwner;
		internal string mName;
		internal IEnumerator mRoot;
		internal readonly Coroutine mHandle = new Coroutine();
		readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		int mWaitFrame;
		float mWaitUntil;
		WWW mWaitWww;
		Coroutine mWaitFor;

		internal Routine(MonoBehaviour owner, IEnumerator root, string name) { mOwner = owner; mRoot = root; mName = name; mStack.Push(root); }

		internal bool Done { get { return mHandle.mDone; } }
		internal bool Ready
		{
			get { return Engine.sFrame >= mWaitFrame && Time.time >= mWaitUntil && (mWaitWww == null || mWaitWww.isDone) && (mWaitFor == null || mWaitFor.mDone); }
		}

		internal void Finish()
		{
			mHandle.mDone = true;
			mOwner.mRoutines?.Remove(this);
		}

		// Runs to the next yield (entering nested enumerators, returning to the parent when one ends).
		internal void Run()
		{
			while (!Done)
			{
				IEnumerator top = mStack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.LogException(e); Finish(); return; }
				if (Done) return;
				if (!more)
				{
					mStack.Pop();
					if (mStack.Count == 0) Finish();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { mStack.Push(nested); continue; }
				mWaitFrame = Engine.sFrame + 1;
				mWaitUntil = y is WaitForSeconds w ? Time.time + w.mSeconds : 0f;
				mWaitWww = y as WWW;
				mWaitFor = y as Coroutine;
				return;
			}
		}
	}
}
