/*
 * Keeps a UISprite background sized to the UILabel on the same object; setText updates the label
 * and the public text field, then resizes the background, 40 wider and 15 taller than the label.
 */
using UnityEngine;

public class LabelEx : MonoBehaviour {

	UISprite mSprite;
	UILabel mLabel;
	public string text;

	// Use this for initialization
	void Start () {
		mSprite = GetComponent<UISprite>();

		mLabel = GetComponent<UILabel>();
		// setText relies on Start having cached both components; the background stays hidden until
		// non-empty text is set.
		mSprite.spriteName = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void setBg(){
		if (mLabel != null && mSprite != null) {
			mSprite.width = mLabel.width+40;
			mSprite.height = mLabel.height+15;
		}

		if(string.IsNullOrEmpty(mLabel.text)) {
			mSprite.spriteName = string.Empty;
		} else {
			mSprite.spriteName = "labelBg";
		}
	}

	public void setText(string txt){
		mLabel.text = txt;
		text = txt;
		setBg ();
	}
}
