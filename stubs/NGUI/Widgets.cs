// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture, UI2DSprite, UIAtlas): they
// hold what the scripts set; the label and sprite print their changes, as the renderer's stand-in.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
}

public class UILabel : UIWidget
{
	string mText = "";
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;

	public string text
	{
		get { return mText; }
		set
		{
			if (mText == value) return;
			mText = value;
			Engine.Print("label " + Engine.PathOf(gameObject) + ": " + value);
			Console.Out.Flush();
		}
	}
}

public class UISprite : UIWidget
{
	string mSpriteName;
	public float fillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName == value) return;
			mSpriteName = value;
			if (gameObject != null && gameObject.activeInHierarchy)
			{
				Engine.Print("sprite " + Engine.PathOf(gameObject) + ": " + value);
				Console.Out.Flush();
			}
		}
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

// A sprite sheet: here only a holder that the theme fields name.
public class UIAtlas : MonoBehaviour
{
}
