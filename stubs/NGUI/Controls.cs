// Stand-in for NGUI's input and layout components (UIToggle, UIInput, UITable, UIButtonMessage,
// UIRoot, UICamera, UIDragDropRoot, UISpriteAnimation): the state the scripts read and set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

// Lays its direct children out in a column; GetChildList gives them in order.
public class UITable : MonoBehaviour
{
	public bool repositionNow;
	const float ROW_HEIGHT = 60f;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
		return list;
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(0f, -i * ROW_HEIGHT, 0f);
	}

	void Update()
	{
		if (repositionNow) Reposition();
	}
}

// A click on this object calls functionName on target (itself when none) with this object.
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIRoot : MonoBehaviour
{
	public float pixelSizeAdjustment { get { return 1f; } }
}

// The camera that sent the current touch event.
public class UICamera : MonoBehaviour
{
	public static int currentTouchID = -1;
	public static UICamera current;
	public bool stickyPress = true;

	void Awake()
	{
		current = this;
	}
}

// Where dragged items are parented while they are dragged.
public class UIDragDropRoot : MonoBehaviour
{
	public static Transform root;

	void OnEnable()
	{
		root = transform;
	}

	void OnDisable()
	{
		if (root == transform) root = null;
	}
}

public class UISpriteAnimation : MonoBehaviour
{
	int mFrame;

	public void ResetToBeginning()
	{
		mFrame = 0;
	}
}
