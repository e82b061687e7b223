/*
 * Activates or deactivates a panel object and records which in mIsVisible.
 */
using UnityEngine;

public class SettingsPanel : MonoBehaviour {

	public GameObject mPanel;
	public bool mIsVisible = false;

	public void show() {
		mPanel.SetActive(true);
		mIsVisible = true;
	}

	public void hide() {
		mPanel.SetActive(false);
		mIsVisible = false;
	}
}
