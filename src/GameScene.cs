/*
 * Builds the table scene's tree under "UI Root" in one pass. GameScreen carries GamePlayScriptM, a
 * PhotonView with a fixed viewID and the dialog and panel components. Each public field is pointed
 * at a child made through the add, label, labels, dialog and hide helpers. Seats come from seat,
 * which gives every holder its tag, PlayerPosition and three card slots. Templates (card, chip,
 * gift, friend row) are made without a parent and marked as prefabs. Most dialogs start inactive,
 * and the sound clips are named from SFX on a separate AudioClips root.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds the table scene "GameScene": only the objects, components, names and tags that the
/// scripts look up or that their public fields name. Sprites are names; the art is placeholder.
/// </summary>
public static class GameScene {

	/// <summary>
	/// Local positions of the holders under GameScreen: index i is seat p(i+1), so p3 sits bottom
	/// centre at (0, -220) and the other four go round the table.
	/// </summary>
	private static Vector3[] SEAT_POS = { new Vector3(300, 200, 0), new Vector3(360, -60, 0), new Vector3(0, -220, 0), new Vector3(-360, -60, 0), new Vector3(-300, 200, 0) };
	/// <summary>
	/// mClips gets one AudioClip per entry at the same index, so the order here is the index order
	/// of SoundManager.mClips.
	/// </summary>
	private static string[] SFX = { "card_deal", "invite", "button", "pack", "win", "bonus", "lose", "chat", "chips" };

	/// <summary>
	/// Runs when the scene named GameScene is loaded; Program registers it with
	/// Engine.RegisterScene.
	/// </summary>
	public static void build() {
		// The engine runs the first Awake after this build, so every field is filled by then.
		GameObject root = new GameObject("UI Root");
		GameObject screen = add(root, "GameScreen", 0, 0);
		GamePlayScriptM game = screen.AddComponent<GamePlayScriptM>();
		// The viewID is fixed at 1 rather than allocated, so every client that builds this scene
		// gets a view with the same ID on GameScreen.
		screen.AddComponent<PhotonView>().viewID = 1;

		DeckManager deck = screen.AddComponent<DeckManager>();
		deck.mDeckInitialPos = add(screen, "Deck", 0, 120);
		// add with a null parent leaves the card template at the scene root, outside UI Root, with
		// CardBack as its one child.
		GameObject card = add(null, "Card", 0, 0, typeof(Card), typeof(UISprite), typeof(UIButtonMessage), typeof(BoxCollider));
		add(card, "CardBack", 0, 0, typeof(UISprite));
		// prefab marks the object through Engine.MakePrefab and returns the same object, so
		// CardPrefab holds the template itself.
		deck.CardPrefab = prefab(card);
		screen.AddComponent<IAPHelper>();

		// the five seat holders p1..p5, each holding the seat that onSeatSelected receives
		game.mSeats = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			// Seat i gets tag p(i+1) and SEAT_POS[i]; for example i = 2 gives p3 at (0, -220).
			game.mSeats[i] = seat(screen, "p" + (i + 1), SEAT_POS[i]);
		}

		game.mStatusLabel = label(screen, "StatusLabel", 0, 330);
		// One object carries the label, its sprite and LabelEx together.
		game.mNotificationLabel = add(screen, "Notification", 0, 60, typeof(UILabel), typeof(UISprite), typeof(LabelEx));
		game.mTimerUI = hide(add(screen, "Timer", 0, 0, typeof(UISprite)));
		game.mControlsShowTarget = add(screen, "ControlsShow", 0, -320);
		game.mControlsHideTarget = add(screen, "ControlsHide", 0, -480);
		// Controls starts at the same place as ControlsHide (y -480). ControlsShow sits 160 higher
		// at -320.
		game.mControls = add(screen, "Controls", 0, -480);
		// Amount keeps its number in a child label named Label; Blind does the same with its fixed
		// text.
		label(add(game.mControls, "Amount", 0, 0), "Label", 0, 0);
		add(game.mControls, "Increment", 60, 0, typeof(UISprite));
		add(game.mControls, "Decrement", -60, 0, typeof(UISprite));
		hide(add(game.mControls, "SideShow", 120, 0, typeof(UISprite)));
		hide(add(game.mControls, "Show", 180, 0, typeof(UISprite)));
		label(add(game.mControls, "Blind", -120, 0), "Label", 0, 0, "BLIND");
		GameObject chip = add(null, "Chip", 0, 0, typeof(UISprite));
		// The chip template's amount label is its child Label_Amount.
		label(chip, "Label_Amount", 0, 0);
		game.mChipPrefab = prefab(chip);
		game.mChipDest = add(screen, "ChipDest", 0, 40);
		game.mBetDisplay = hide(add(screen, "BetDisplay", 0, 20));
		label(add(game.mBetDisplay, "parent", 0, 0), "Amount", 0, 0);
		game.mSideShowDlg = hide(add(screen, "SideShowDlg", 0, 0));
		label(game.mSideShowDlg, "Message", 0, 0);
		game.mSideShowRejectDlg = hide(add(screen, "SideShowRejectDlg", 0, 0));
		label(game.mSideShowRejectDlg, "Message", 0, 0);
		game.mMyWinAnimator = hide(add(screen, "MyWinAnim", 0, -150, typeof(UISprite), typeof(UISpriteAnimation)));
		game.mQuitDlg = hide(add(screen, "QuitDlg", 0, 0));
		game.mSeeCardsButton = hide(add(screen, "SeeCards", 120, -150, typeof(UISprite)));
		game.mChipsKartDlg = hide(add(screen, "ChipsKartDlg", 0, 0));
		foreach (string iapId in Constants.IAP_ITEM_TO_VALUE_MAP.Keys) {
			// One sprite per key of IAP_ITEM_TO_VALUE_MAP, named by that item id, all at the
			// dialog's origin.
			add(game.mChipsKartDlg, iapId, 0, 0, typeof(UISprite));
		}
		game.mDealerSelDlg = hide(add(screen, "DealerSelDlg", 0, 0));
		foreach (string dealer in Constants.DEALERS) {
			// Each dealer name serves as the holder's object name and as the resource path
			// dealers/<name> that fills its img UI2DSprite.
			add(add(game.mDealerSelDlg, dealer, 0, 0), "img", 0, 0, typeof(UI2DSprite)).GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("dealers/" + dealer);
		}
		game.mIAPResultDlg = hide(add(screen, "IAPResultDlg", 0, 0));
		label(game.mIAPResultDlg, "title", 0, 40);
		label(game.mIAPResultDlg, "msg", 0, 0);
		game.mNochipsDlg = hide(add(screen, "NoChipsDlg", 0, 0));
		label(game.mNochipsDlg, "msg", 0, 0);
		game.mDealer = add(screen, "Dealer", 0, 200, typeof(UI2DSprite));
		game.mGiftPrefab = prefab(add(null, "Gift", 0, 0, typeof(UISprite)));
		// the banner waits above the screen, active, and its tween slides it in
		game.mInviteNotification = add(screen, "InviteNotification", 0, 400, typeof(TweenPosition));
		TweenPosition slide = game.mInviteNotification.GetComponent<TweenPosition>();
		// The tween runs from y 400 down to y 280, a 120-unit slide.
		slide.from = new Vector3(0, 400, 0);
		slide.to = new Vector3(0, 280, 0);
		GameObject banner = add(game.mInviteNotification, "parent", 0, 0);
		add(banner, "image", -100, 0, typeof(UITexture), typeof(ImageDownloader));
		label(banner, "label", 40, 0);
		game.mHelpDlg = hide(add(screen, "HelpDlg", 0, 0));
		game.mLeaderboardBtn = add(screen, "LeaderboardBtn", -420, 300, typeof(UISprite));
		game.mRoomNameLabel = label(screen, "RoomName", 0, 300);
		game.mXPValue = label(screen, "XP", -420, 260);
		game.mLevelValue = label(screen, "Level", -420, 240);
		game.mWinsValue = label(screen, "Wins", -420, 220);

		// free chips wheel: GamePlayScriptM finds the Spinner at mSpinner/Spinner/wheel/wheel
		game.mSpinner = hide(add(screen, "FreeChips", 0, 0));
		// Four nested objects, FreeChips/Spinner/wheel/wheel. The innermost carries the Spinner,
		// whose mDialog points back at the outer FreeChips object.
		add(add(add(game.mSpinner, "Spinner", 0, 0), "wheel", 0, 0), "wheel", 0, 0, typeof(Spinner)).GetComponent<Spinner>().mDialog = game.mSpinner;

		// the panels and dialogs GamePlayScriptM gets with GetComponent
		GameObject progress = add(screen, "ProgressDlg", 0, 0);
		// Unlike the other dialogs here, the progress dialog is built active, already showing its
		// Connecting... message.
		label(progress, "msg", 0, 0, "Connecting...");
		screen.AddComponent<ProgressDlg>().mDialog = progress;
		// dialog returns the inactive holder with title at y 40 and msg at y 20.
		screen.AddComponent<NotificationDlg>().mDialogObj = dialog(screen, "NotificationDlg", "title", "msg");

		GameObject profile = hide(add(screen, "ProfileDlg", 0, 0));
		GameObject image = add(profile, "image", -100, 0);
		add(image, "progress", 0, 0, typeof(UISprite));
		// The avatar texture sits under body, which starts hidden, so it only shows once body is
		// activated.
		add(hide(add(image, "body", 0, 0)), "avatar", 0, 0, typeof(UITexture));
		// Seven labels stack from y 40 down in 20-unit steps, so the last, highestchip_value, sits
		// at -80.
		labels(add(profile, "details", 100, 0), "name", "chips_value", "level_value", "handswon_value", "handsplayed_value", "largestpot_value", "highestchip_value");
		screen.AddComponent<UserProfileDlg>().mProfileDlg = profile;

		GameObject dealerInfo = dialog(screen, "DealerInfoDlg", "name", "desc");
		add(add(dealerInfo, "dealer", 0, 60), "avatar", 0, 0, typeof(UI2DSprite));
		screen.AddComponent<DealerInfoDlg>().mDealerInfoDlg = dealerInfo;

		ChatPanel chat = screen.AddComponent<ChatPanel>();
		chat.mPanel = hide(add(screen, "ChatPanel", 380, -200));
		// UIInput, UILabel and ChatInput share one object. This lets ChatInput.setTextColor find
		// its label and ChatPanel.addText clear the input through mChatInput.
		chat.mChatInput = add(chat.mPanel, "input", 0, -60, typeof(UIInput), typeof(UILabel), typeof(ChatInput)).GetComponent<ChatInput>();
		chat.mChatText = label(chat.mPanel, "lines", 0, 0);
		// The template label lives in the chat panel, but its reference goes to GamePlayScriptM.
		game.mChatTemplateLabel = label(chat.mPanel, "template", 0, 60, "Good luck!");
		// The indicator sits on GameScreen, outside the panel, so it shows while the panel is
		// closed. It starts hidden, and showChatIndicator turns it on only for a positive count.
		chat.mChatIndicator = label(screen, "ChatIndicator", 420, -320);
		chat.mChatIndicator.gameObject.SetActive(false);

		GiftDlg gifts = screen.AddComponent<GiftDlg>();
		gifts.mGiftDlg = hide(add(screen, "GiftDlg", 0, 0));
		label(add(gifts.mGiftDlg, "bg", 0, 0), "header", 0, 200);
		string[] categories = { "smiley", "flowers", "drinks", "food", "dress", "flags" };
		gifts.mLeftPanelElemnts = new GameObject[categories.Length];
		for (int i = 0; i < categories.Length; i++) {
			// Six category entries go down from y 150 in 50-unit steps, each with a bg sprite.
			gifts.mLeftPanelElemnts[i] = add(gifts.mGiftDlg, categories[i], -300, 150 - 50 * i);
			add(gifts.mLeftPanelElemnts[i], "bg", 0, 0, typeof(UISprite));
		}
		gifts.mRightPanelElemnts = new GameObject[17];
		for (int i = 0; i < 17; i++) {
			// The 17 gifts fill a grid six wide, with column i % 6 and row i / 6. For example
			// gift7 (i = 6) starts the second row at (-150, 70) and gift17 (i = 16) lands at (170,
			// -10).
			gifts.mRightPanelElemnts[i] = add(gifts.mGiftDlg, "gift" + (i + 1), -150 + 80 * (i % 6), 150 - 80 * (i / 6));
			add(gifts.mRightPanelElemnts[i], "img", 0, 0, typeof(UISprite));
		}
		gifts.mPurchaseGiftDlg = hide(add(screen, "PurchaseGiftDlg", 0, 0));
		GameObject purchase = add(gifts.mPurchaseGiftDlg, "bg", 0, 0);
		add(purchase, "gift", 0, 40, typeof(UISprite));
		label(purchase, "price", 0, -40);

		SettingsPanel settings = screen.AddComponent<SettingsPanel>();
		settings.mPanel = hide(add(screen, "Settings", -380, 200));
		// The toggle is a child of the settings panel, but its reference goes to GamePlayScriptM.
		game.mSoundToggle = add(settings.mPanel, "SoundToggle", 0, 0, typeof(UIToggle)).GetComponent<UIToggle>();
		screen.AddComponent<LevelUpDlg>().mDialog = dialog(screen, "LevelUpDlg", "level_value");

		// one friend row serves the invitation list and the leaderboard
		GameObject row = add(null, "FriendRow", 0, 0);
		add(row, "img", -150, 0, typeof(UITexture), typeof(ImageDownloader));
		label(row, "name", -50, 0);
		label(row, "id", 30, 0);
		label(row, "chips", 80, 0);
		add(row, "status", 130, 0, typeof(UISprite));
		add(row, "Toggle", 170, 0, typeof(UIToggle));
		hide(add(row, "bg", 0, 0, typeof(UISprite)));
		prefab(row);
		InviteDlg invite = screen.AddComponent<InviteDlg>();
		invite.mDialog = hide(add(screen, "InviteDlg", 0, 0));
		// Each dialog gets its own UITable, while both share the one row template.
		invite.mTable = add(invite.mDialog, "table", 0, 0, typeof(UITable)).GetComponent<UITable>();
		invite.mRowPrefab = row;
		Leaderboard board = screen.AddComponent<Leaderboard>();
		board.mDialog = hide(add(screen, "LeaderboardDlg", 0, 0));
		board.mTable = add(board.mDialog, "table", 0, 0, typeof(UITable)).GetComponent<UITable>();
		board.mRowPrefab = row;
		// The four value labels sit at y 40, 20, 0 and -20.
		screen.AddComponent<TableRules>().mRulesDlg = dialog(screen, "RulesDlg", "boot_value", "potlimit_value", "maxbet_value", "type_value");

		// The audio object is its own root, outside UI Root.
		GameObject audio = new GameObject("AudioClips");
		audio.AddComponent<AudioSource>();
		SoundManager sound = audio.AddComponent<SoundManager>();
		sound.mClips = new AudioClip[SFX.Length];
		for (int i = 0; i < SFX.Length; i++) {
			// Each clip is a new, empty AudioClip that only carries its name from SFX.
			sound.mClips[i] = new AudioClip();
			sound.mClips[i].name = SFX[i];
		}
	}

	/// <summary>
	/// A seat holder tagged p1..p5 with its PlayerPosition and the children the table finds by
	/// name; every child sits at its own place so swapSeats visibly moves them.
	/// </summary>
	private static GameObject seat(GameObject screen, string tag, Vector3 pos) {
		GameObject holder = add(screen, tag, pos.x, pos.y);
		holder.tag = tag;
		// The seat object takes its name from SEAT_TAG_MAP for this tag and is then tagged with
		// that same name.
		GameObject seatObj = add(holder, (string)Constants.SEAT_TAG_MAP[tag], 0, -5, typeof(UISprite));
		seatObj.tag = seatObj.name;
		PlayerPosition pp = holder.AddComponent<PlayerPosition>();
		GameObject seatPic = add(holder, "Seat", 0, 5, typeof(UISprite));
		// p3 shows another player through the "_other" children; swapSeats points mSeat and
		// mAmount at Avatar and Amount when this player sits there.
		GameObject avatar = add(seatPic, "Avatar", 0, 10, typeof(UITexture), typeof(ImageDownloader));
		GameObject avatarOther = add(seatPic, "Avatar_other", 0, -10, typeof(UITexture), typeof(ImageDownloader));
		UILabel amount = label(holder, "Amount", 0, -60);
		UILabel amountOther = label(holder, "Amount_other", 0, -80);
		// For p3, mSeat and mAmount start on Avatar_other and Amount_other; the other four seats
		// start on Avatar and Amount.
		pp.mSeat = tag == "p3" ? avatarOther : avatar;
		pp.mAmount = tag == "p3" ? amountOther : amount;
		pp.mStatus = label(holder, "Status", 0, 60);
		pp.mWinAnimator = hide(add(holder, "WinAnim", 0, 30, typeof(UISprite), typeof(UISpriteAnimation)));
		pp.mGiftPos = hide(add(holder, "gift", 50, 0, typeof(UISprite)));
		add(holder, "giftTap", 50, 20, typeof(UISprite));
		pp.mInviteFriends = hide(add(holder, "inviteFriends", -50, 0, typeof(UISprite)));
		pp.mSitHereAnim = hide(add(holder, "sitHere", -50, 20, typeof(UISprite)));
		pp.mBetChipsSrc = add(holder, "Chip_Src", 0, -40);
		pp.mTimerMine = hide(add(holder, "timerMine", 30, 30, typeof(UISprite)));
		pp.mTimerOther = hide(add(holder, "timerOther", -30, 30, typeof(UISprite)));
		GameObject cards = add(holder, "Cards", 0, -100);
		pp.mCardPositions = new System.Collections.Generic.List<GameObject>();
		// card1 to card3 sit at x -20, 0 and 20 with depths 1, 2 and 3, so card3 draws on top.
		// These position and depth pairs are what CardsPosition.copyPosition records.
		for (int i = 0; i < 3; i++) {
			GameObject c = add(cards, "card" + (i + 1), -20 + 20 * i, 0, typeof(UISprite));
			c.GetComponent<UISprite>().depth = 1 + i;
			pp.mCardPositions.Add(c);
		}
		pp.mSeatHighlight = hide(add(holder, "highlight", 0, -20, typeof(UISprite)));
		return holder;
	}

	/// <summary>
	/// A null parent leaves the object at the scene root. localPosition is set after parenting, so
	/// x and y are relative to the parent and z is always 0; components are added in the order
	/// given.
	/// </summary>
	private static GameObject add(GameObject parent, string name, float x, float y, params Type[] components) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		foreach (Type t in components) {
			go.AddComponent(t);
		}
		return go;
	}

	/// <summary>
	/// A null text keeps the UILabel's default, while any other string, empty included, is
	/// assigned.
	/// </summary>
	private static UILabel label(GameObject parent, string name, float x, float y, string text = null) {
		UILabel l = add(parent, name, x, y, typeof(UILabel)).GetComponent<UILabel>();
		if (text != null) {
			l.text = text;
		}
		return l;
	}

	// an inactive dialog holding one label per name
	private static GameObject dialog(GameObject parent, string name, params string[] names) {
		// The holder is hidden before its labels are made, so they are created under an already
		// inactive object.
		return labels(hide(add(parent, name, 0, 0)), names);
	}

	/// <summary>
	/// Labels stack from y 40 downward by 20, so the first sits at 40 and the fifth at -40.
	/// </summary>
	private static GameObject labels(GameObject parent, params string[] names) {
		for (int i = 0; i < names.Length; i++) {
			label(parent, names[i], 0, 40 - 20 * i);
		}
		return parent;
	}

	/// <summary>
	/// Returns its argument so it can wrap add inline and still yield the object for a field.
	/// </summary>
	private static GameObject hide(GameObject go) {
		go.SetActive(false);
		return go;
	}

	private static GameObject prefab(GameObject go) {
		Engine.MakePrefab(go);
		return go;
	}
}
