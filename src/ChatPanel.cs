using UnityEngine;

public class ChatPanel : MonoBehaviour {

	public ChatInput mChatInput;
	public GameObject mPanel;
	public UILabel mChatText;			// the chat lines
	public UILabel mChatIndicator;		// the unread count, hidden at 0
	public bool mIsVisible = false;

	/// <summary>
	/// Opening the panel reads the unread lines, so the indicator goes.
	/// </summary>
	public void show() {
		mPanel.SetActive(true);
		mChatIndicator.gameObject.SetActive(false);
		mIsVisible = true;
	}

	public void hide() {
		mPanel.SetActive(false);
		mIsVisible = false;
	}

	public void addText(string msg, bool clearInput) {
		mChatText.text = string.IsNullOrEmpty(mChatText.text) ? msg : mChatText.text + "\n" + msg;
		if (clearInput) {
			mChatInput.GetComponent<UIInput>().value = string.Empty;
		}
	}

	public void showChatIndicator(int unread) {
		if (unread > 0) {
			mChatIndicator.text = unread.ToString();
		}
		mChatIndicator.gameObject.SetActive(unread > 0);
	}
}
