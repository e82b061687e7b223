/*
 * Holds the chosen card front, card back and background theme names for the game and cycles each
 * one on request. A single persistent instance is kept: Instance creates one on first access, and
 * Awake destroys any later copy. Each Change method advances a static id with wrap-around and maps
 * it to a theme string from Constants. It then refreshes the cards in DeckManager's deck or calls
 * SetGameSceneBackGround. Start builds the background theme list before the first
 * SetGameSceneBackGround call.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThemeManager: MonoBehaviour {
	
	/// <summary>
	/// Set by Awake on the first instance; every later instance finds it non-null and destroys
	/// itself.
	/// </summary>
	private static ThemeManager SharedInstance;
	
	public UIAtlas Set1CardFrontAtlas;
	public UIAtlas Set2CardFrontAtlas;
	public UIAtlas Set3CardFrontAtlas;
	public UIAtlas Set4CardFrontAtlas;
	public UIAtlas Set5CardFrontAtlas;
	public UIAtlas Set6CardFrontAtlas;
	public UIAtlas CardBackAtlas;
	public UIAtlas BackGroundThemeAtlas;
	
	
	/// <summary>
	/// The ids start at 1 to match the initial theme strings below. Being static, they are shared
	/// by every instance and kept across scene loads.
	/// </summary>
	public static int misCardFrontThemeId = 1;
	public static int misCardBackThemeId = 1;
	public static int misBackGroundThemeId = 1;
	
		
		
	public string CurrentCardFrontTheme
	{
		get { return mCurrentCardFrontTheme;}
		set { this.mCurrentCardFrontTheme = value;}
	}
	
	
	
	public string CurrentCardBackTheme
	{
		get {return mCurrentCardBackTheme;}
		set {this.mCurrentCardBackTheme = value;}
	}
	
	
	
	public string CurrentBackGroundTheme
	{
		get {return mCurrentBackGroundTheme;}
		set {this.mCurrentBackGroundTheme = value;}
	}
	
	/// <summary>
	/// Creates a GameObject with this component when none exists. AddComponent runs Awake, which
	/// already stores the new component and marks it DontDestroyOnLoad.
	/// </summary>
	public static ThemeManager Instance {
		get {
			
			if (SharedInstance == null) {
				GameObject go = new GameObject ();
				go.name = "ThemeManager";
				SharedInstance = go.AddComponent<ThemeManager> ();
			}
			return SharedInstance;
		}
	}
	
	private string mCurrentCardFrontTheme = Constants.CARD_FRONT_THEME_SET_1;
	private string mCurrentCardBackTheme = Constants.CARD_BACK_THEME_1;
	private string mCurrentBackGroundTheme = Constants.BACKGROUND_THEME_1;
	
	
	public List<BackGroundTheme> mBackGroundThemes = new List<BackGroundTheme>();
	
	
	
	void Awake()
	{
		
		if(SharedInstance) 
		{
			// DestroyImmediate removes the copy within this call, so its Start never runs.
			DestroyImmediate(gameObject);
		}
		else
		{
			 SharedInstance = this;
			 DontDestroyOnLoad(gameObject);
		}
		
	}
			
	
	// Use this for initialization
	void Start () 
	{
		
		PopulateBackGroundThemes();
		SetGameSceneBackGround();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	
	public UIAtlas GetAtlasForCurrentCardFrontTheme()
	{
		// Returns Set1CardFrontAtlas whatever misCardFrontThemeId holds.
		return Set1CardFrontAtlas;
		
	}
	
	public UIAtlas GetAtlasForCurrentCardBackTheme()
	{
		return CardBackAtlas;
		
	}
	
	
	void UpdateNextCardFrontTheme()
	{
		misCardFrontThemeId++;
		// Wraps at 3, so the cycle is 1, 2, 3, 1. For example, id 3 becomes 4 and resets to 1.
		if(misCardFrontThemeId > 3)
		{
			misCardFrontThemeId = 1;	
		}
		switch(misCardFrontThemeId)
		{
			case 1: 
				mCurrentCardFrontTheme = Constants.CARD_FRONT_THEME_SET_1;
				break;
			
			case 2: 
				mCurrentCardFrontTheme = Constants.CARD_FRONT_THEME_SET_2;
				break;
		
			case 3: 
				mCurrentCardFrontTheme = Constants.CARD_FRONT_THEME_SET_3;
				break;
		}
		
	}
	
	
	void UpdateNextCardBackTheme()
	{
		misCardBackThemeId++;
		// Wraps past NO_OF_CARD_BACK_THEMES back to 1. The switch covers ids 1 to 7, and any other
		// id leaves mCurrentCardBackTheme as it was.
		if(misCardBackThemeId > Constants.NO_OF_CARD_BACK_THEMES)
		{
			misCardBackThemeId = 1;	
		}
		switch(misCardBackThemeId)
		{
			case 1: 
				mCurrentCardBackTheme = Constants.CARD_BACK_THEME_1;
				break;
			
			case 2: 
				mCurrentCardBackTheme = Constants.CARD_BACK_THEME_2;
				break;
		
			case 3: 
				mCurrentCardBackTheme = Constants.CARD_BACK_THEME_3;
				break;
			
			case 4: 
				mCurrentCardBackTheme = Constants.CARD_BACK_THEME_4;
				break;
			
			case 5: 
				mCurrentCardBackTheme = Constants.CARD_BACK_THEME_5;
				break;
			
			case 6: 
				mCurrentCardBackTheme = Constants.CARD_BACK_THEME_6;
				break;
			 
			case 7:
				mCurrentCardBackTheme = Constants.CARD_BACK_THEME_7;
				break;
		}
		
	}
	
	void UpdateNextBackGroundTheme()
	{
		misBackGroundThemeId++;
		if(misBackGroundThemeId > Constants.NO_OF_BACKGROUND_THEMES)
		{
			misBackGroundThemeId = 1;	
		}
		switch(misBackGroundThemeId)
		{
			case 1: 
				mCurrentBackGroundTheme = Constants.BACKGROUND_THEME_1;
				break;
			
			case 2: 
				mCurrentBackGroundTheme = Constants.BACKGROUND_THEME_2;
				break;
		
			case 3: 
				mCurrentBackGroundTheme = Constants.BACKGROUND_THEME_3;
				break;
			
			case 4: 
				mCurrentBackGroundTheme = Constants.BACKGROUND_THEME_4;
				break;
			
			case 5: 
				mCurrentBackGroundTheme = Constants.BACKGROUND_THEME_5;
				break;
			
		}
		
	}
	
	public void ChangeTheme()
	{
		// Asks CardManager to refresh each card in the deck. The Change methods update the theme
		// string first, so the refresh happens after the new string is set.
		List<GameObject> cardDeck = DeckManager.Instance.CardDeck;
		foreach(GameObject go in cardDeck)
		{
			CardManager.Instance.UpdateCardTheme(go);
		}
	
	}
	
	
	public void ChangeCardFrontTheme()
	{
		
		UpdateNextCardFrontTheme();
		ChangeTheme();
		
	}
	
	public void ChangeCardBackTheme()
	{
		
		UpdateNextCardBackTheme();
		ChangeTheme();
	}

	public void ChangeBackGroundTheme()
	{
		Debug.Log("Change BackgroundTheme");
		UpdateNextBackGroundTheme();
		
		
		SetGameSceneBackGround();
	}
	
	public BackGroundTheme GetBackGroundTheme(string inThemeName)
	{
		foreach(BackGroundTheme backGroundTheme in mBackGroundThemes)
		{
			// Returns the first theme whose name equals inThemeName. It returns null when none
			// matches, including when the list is still empty before Start.
			if(backGroundTheme.ThemeName.Equals(inThemeName))
			{
				return backGroundTheme;
			}
		}
		return null;
	}
	
	
	public void PopulateBackGroundThemes()
	{
		mBackGroundThemes.Clear();
		// The list is cleared first so repeated calls add no duplicates. Each name is
		// BACKGROUND_THEME followed by the index (index 2 appends "2"), giving one entry per id
		// from 1 to NO_OF_BACKGROUND_THEMES.
		for(int themeIndex=1; themeIndex<=Constants.NO_OF_BACKGROUND_THEMES; themeIndex++)
		{
			BackGroundTheme backGroundTheme = new BackGroundTheme();
			backGroundTheme.ThemeName = Constants.BACKGROUND_THEME + themeIndex;
			
			mBackGroundThemes.Add(backGroundTheme);
		}
	}
	
	public void SetGameSceneBackGround()
	{
		
	}
	
}
