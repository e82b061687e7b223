// Stand-in for NGUI's NGUITools helpers and the NGUIText.Alignment enum.
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab under parent, keeping the prefab's local position and scale and its active state.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Vector3 pos = prefab.transform.localPosition;
		Vector3 scale = prefab.transform.localScale;
		go.transform.parent = parent.transform;
		go.transform.localPosition = pos;
		go.transform.localScale = scale;
		go.SetActive(prefab.activeSelf);
		return go;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.DestroyImmediate(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// NGUI re-finds the widgets' panel here; nothing is cached in this stand-in.
	public static void MarkParentAsChanged(GameObject go)
	{
	}
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}
