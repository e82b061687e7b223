// Stand-in for the Unity engine's GameObject: components, activation, tags, SendMessage and Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal readonly Transform mTransform;
		internal bool mActiveSelf = true, mPrefab, mDontDestroy;

		/// <summary>
		/// Any string is taken as a tag here; Unity throws when a tag not defined in the project is
		/// set.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			Engine.sObjects.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return !mDestroyed && mActiveSelf && (mTransform.mParent is null ? !mPrefab : mTransform.mParent.mGameObject.activeInHierarchy); }
		}
		internal bool IsPrefab { get { return mTransform.root.mGameObject.mPrefab; } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			mActiveSelf = value;
			Engine.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			Component c = (Component)(ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type));
			c.mGameObject = this;
			mComponents.Add(c);
			if (c is MonoBehaviour mb) { Engine.sBehaviours.Add(mb); Engine.Refresh(mb); }
			return c;
		}

		public T GetComponent<T>() { Component c = GetComponent(typeof(T)); return c is null ? default(T) : (T)(object)c; }
		public Component GetComponent(Type type) { return mComponents.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return mComponents.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(mTransform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.mGameObject.activeInHierarchy) return;
			list.AddRange(t.mGameObject.mComponents.OfType<T>());
			foreach (Transform c in t.mChildren) Collect(c, includeInactive, list);
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, options); }

		// A name, or a path "a/b/c" (leading '/' = from a root); active objects only.
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool absolute = name.StartsWith("/");
			foreach (GameObject g in Engine.sObjects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				Transform t = g.mTransform;
				bool match = true;
				for (int i = parts.Length - 1; i >= (absolute ? 1 : 0) && match; i--, t = t?.mParent)
					match = t is not null && t.name == parts[i];
				if (match && (!absolute || t is null)) return g;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// as in the engine: an empty tag is not a defined tag
			if (string.IsNullOrEmpty(tag)) throw new ArgumentException("Tag: " + tag + " is not defined.");
			// A non-empty tag that no object carries gives an empty array here; Unity throws if
			// the tag is not defined in the project.
			return Engine.sObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
