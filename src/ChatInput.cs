using UnityEngine;
using System;

public class ChatInput : MonoBehaviour {

	/// <summary>
	/// hex is NGUI's "RRGGBB", e.g. "FF0000" for red; it colours the input's text label.
	/// </summary>
	public void setTextColor(string hex) {
		GetComponent<UILabel>().color = new Color32(Convert.ToByte(hex.Substring(0, 2), 16),
			Convert.ToByte(hex.Substring(2, 2), 16), Convert.ToByte(hex.Substring(4, 2), 16), 255);
	}
}
