// Stand-in for the Unity engine's Transform: hierarchy, child lookup and positions (world = parent world + local; no rotation/scale math).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPosition;
		internal Vector3 mLocalScale = Vector3.one;

		internal Transform() { }

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			mParent?.mChildren.Remove(this);
			mParent = p;
			p?.mChildren.Add(this);
			// Only the world position is kept. Unity's SetParent with worldPositionStays also
			// keeps world rotation and scale.
			if (worldPositionStays) position = world;
			Engine.RefreshTree(mGameObject);
		}

		public Transform root { get { Transform t = this; while (t.mParent is not null) t = t.mParent; return t; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		/// <summary>
		/// The loop runs over a copy taken at the call. Unity's enumerator reads the live children
		/// by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

		// Direct child by name, or a path "a/b" of direct children; inactive children too.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.mChildren.FirstOrDefault(c => c.name == part);
				if (t is null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 position
		{
			get { return mParent is null ? mLocalPosition : mParent.position + mLocalPosition; }
			set { mLocalPosition = mParent is null ? value : value - mParent.position; }
		}
		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Quaternion rotation { get; set; } = Quaternion.identity;	// kept as given
	}
}
