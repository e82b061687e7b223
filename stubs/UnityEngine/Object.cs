// Stand-in for the Unity engine's Object: names, destruction (a destroyed Object equals null), Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool mDestroyed;
		string mName;

		public virtual string name { get { return mName; } set { mName = value; } }

		internal static bool Alive(Object o) { return o is not null && !o.mDestroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			// Here any two dead objects compare equal, even two different destroyed instances. In
			// Unity, two non-null references are compared by instance, so distinct destroyed
			// objects are unequal, and only a dead object compared with null gives true.
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object x ? this == x : (o == null && !Alive(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj is not null) Engine.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		// As the engine: only root objects (or components on them) survive level loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go is null) return;
			if (go.transform.mParent is not null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			go.mDontDestroy = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject g in Engine.AllGameObjects)
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) list.Add(g);
				foreach (Component c in g.mComponents) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Clone(original);
			Transform t = (o as GameObject)?.transform ?? (o as Component)?.transform;
			if (t is not null) { t.position = position; t.rotation = rotation; }
			return o;
		}

		// Copies a GameObject tree: components shallow-copied, references into the tree remapped to the copy.
		static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null) { Object copy = (Object)original.MemberwiseClone(); copy.mDestroyed = false; return copy; }
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<GameObject, GameObject>>();
			GameObject root = CloneObject(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			var clones = new List<Component>();
			foreach (var p in pairs)
				foreach (Component c in p.Key.mComponents)
				{
					if (c is Transform) continue;
					// MemberwiseClone copies every field, including private and unserialized ones.
					// Apart from the Object arrays and lists that Remap replaces, it shares
					// referenced collections and class instances with the original. Unity's
					// Instantiate copies only serialized fields and deep-copies serialized lists
					// and nested classes.
					Component n = (Component)c.MemberwiseClone();
					n.mGameObject = p.Value;
					n.OnCloned();
					p.Value.mComponents.Add(n);
					map[c] = n;
					clones.Add(n);
					if (n is MonoBehaviour mb) Engine.sBehaviours.Add(mb);
				}
			foreach (Component n in clones) Remap(n, map);
			Engine.RefreshTree(root);
			return map[original];
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<GameObject, GameObject>> pairs)
		{
			var go = new GameObject(src.name) { tag = src.tag, mActiveSelf = src.mActiveSelf };
			Transform s = src.transform, d = go.transform;
			d.mLocalPosition = s.mLocalPosition; d.mLocalScale = s.mLocalScale; d.rotation = s.rotation;
			if (parent is not null) { d.mParent = parent; parent.mChildren.Add(d); }
			map[src] = go; map[s] = d;
			pairs.Add(new KeyValuePair<GameObject, GameObject>(src, go));
			foreach (Transform c in s.mChildren.ToArray()) CloneObject(c.gameObject, d, map, pairs);
			return go;
		}

		// Fields of Object type, and arrays / List<T> of Object types (copied), are pointed at the clone's tree.
		static void Remap(Component n, Dictionary<Object, Object> map)
		{
			// Only fields that hold an Object directly, or in an array or List<T>, are remapped.
			// Unity also remaps references held inside nested serializable classes.
			for (Type t = n.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					object v = f.GetValue(n);
					if (v == null) continue;
					if (v is Object o) { if (map.TryGetValue(o, out Object m)) f.SetValue(n, m); }
					else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++) if (a.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) a.SetValue(m, i);
						f.SetValue(n, a);
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
					{
						IList l = (IList)Activator.CreateInstance(ft);
						foreach (object e in (IList)v) l.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
						f.SetValue(n, l);
					}
				}
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
