// Example program for the components that no scene of the player program holds: ThemeManager,
// DailyBonusDlg, DeckManager's own calls, Drag2, DragDropItemEx, NWLabel and NWAvatar. It plays the
// host only (the engine, NGUI, Photon): it builds each component's objects, feeds the input the host
// would (touches, NGUI press/drag events, Photon's serialize pass), drives frames and prints what the
// components made of it. Run: dotnet run --project examples/Examples.csproj
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Example
{
	/// <summary>
	/// The sections share one scene and the DeckManager and ThemeManager instances, so the order
	/// matters: Deck pulls from the deck that Themes filled with initialize and never fills it
	/// itself.
	/// </summary>
	static void Main()
	{
		Themes();
		DailyBonus();
		Deck();
		Drag();
		DragDrop();
		Serialize();
	}

	static void Say(string line) { Console.WriteLine(line); }
	/// <summary>
	/// Each call advances the engine by a fixed 0.1 seconds, so Frames(2) is two tenths of a second
	/// of game time whatever the wall clock does.
	/// </summary>
	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(0.1f); }
	static string Names(IEnumerable<GameObject> cards) { return string.Join(" ", cards.Select(c => c.name)); }
	/// <summary>
	/// The card's own UISprite name is what TurnUpCard and TurnDownCard rewrite, so this shows
	/// whether each card shows its face or the current back theme.
	/// </summary>
	static string Sprites(IEnumerable<GameObject> cards) { return string.Join(" ", cards.Select(c => c.name + "=" + c.GetComponent<UISprite>().spriteName)); }

	/// <summary>
	/// Only sets the parent, not localPosition. The names count, as the Example itself looks up
	/// CardBack by name.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static void Themes()
	{
		Say("== ThemeManager (and DeckManager.initialize)");
		new GameObject("GameScreen");		// the cards' click target, as on the table
		GameObject card = new GameObject("Card");	// the card prefab, built like the table's
		card.AddComponent<Card>();
		card.AddComponent<UISprite>();
		card.AddComponent<UIButtonMessage>();
		card.AddComponent<BoxCollider>();
		Child(card, "CardBack").AddComponent<UISprite>();
		// The built card becomes the template assigned to CardPrefab a few lines below; it is
		// never put in the deck itself.
		Engine.MakePrefab(card);
		DeckManager deck = DeckManager.Instance;
		deck.CardPrefab = card;
		deck.mDeckInitialPos = new GameObject("Deck");
		ThemeManager themes = ThemeManager.Instance;

		// the deal prints one sprite line per card: they are counted here, anything else goes through
		TextWriter console = Console.Out;
		StringWriter dealt = new StringWriter();
		// Output is captured while initialize and the first two frames run, so the per-card deal
		// lines land in the buffer; the saved writer is put back right after.
		Console.SetOut(dealt);
		deck.initialize();
		Frames(2);
		Console.SetOut(console);
		// Each piece can keep a trailing '\r' after splitting on '\n', which is why every line is
		// trimmed before it is printed.
		string[] lines = dealt.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		foreach (string l in lines.Where(l => !l.StartsWith("sprite ")))
			Say(l.TrimEnd());
		Say("initialize: " + deck.CardDeck.Count + " cards in the deck; " + lines.Count(l => l.StartsWith("sprite ")) + " sprite lines, the first: " + lines[0].TrimEnd());

		// The three cards are taken from the top of CardDeck and stay in it; only the first is
		// turned up, so theme changes can be compared on a face-up card and the others.
		List<GameObject> some = deck.CardDeck.Take(3).ToList();
		CardManager.Instance.TurnUpCard(some[0]);		// one card face up, as after a deal
		Say("before: " + Sprites(some));
		themes.ChangeCardFrontTheme();
		Say("ChangeCardFrontTheme -> CurrentCardFrontTheme " + themes.CurrentCardFrontTheme + "; " + Sprites(some));
		themes.ChangeCardBackTheme();
		Say("ChangeCardBackTheme -> CurrentCardBackTheme " + themes.CurrentCardBackTheme + "; " + Sprites(some));
		themes.ChangeBackGroundTheme();
		Say("ChangeBackGroundTheme -> CurrentBackGroundTheme " + themes.CurrentBackGroundTheme + "; GetBackGroundTheme finds "
			+ themes.GetBackGroundTheme(themes.CurrentBackGroundTheme).ThemeName + " among " + themes.mBackGroundThemes.Count);
		// IsFaceDown is set without touching the sprite, so the card keeps showing its face until
		// ChangeTheme runs; the count of back-theme sprites afterwards tells whether ChangeTheme
		// reached every card in the deck.
		some[0].GetComponent<Card>().IsFaceDown = true;	// the face-up card is turned over again
		themes.ChangeTheme();
		Say("ChangeTheme over the deck -> " + Sprites(some) + "; cards showing " + themes.CurrentCardBackTheme + ": "
			+ deck.CardDeck.Count(c => c.GetComponent<UISprite>().spriteName == themes.CurrentCardBackTheme) + "/" + deck.CardDeck.Count);
	}

	static void DailyBonus()
	{
		Say("== DailyBonusDlg");
		// The dialog root and its three labels are built by hand and left inactive; one frame
		// passes before show so the engine has run the component once.
		DailyBonusDlg dlg = new GameObject("DailyBonus").AddComponent<DailyBonusDlg>();
		dlg.mDialog = Child(dlg.gameObject, "Dialog");
		foreach (string n in new[] { "chips_value", "msg", "submsg" })
			Child(dlg.mDialog, n).AddComponent<UILabel>();
		dlg.mDialog.SetActive(false);
		Frames(1);
		// Only mDialog.activeSelf is printed, after the chips-only call and after the call with
		// message and sub-message.
		dlg.show(500);
		Say("show(500): dialog active " + dlg.mDialog.activeSelf);
		dlg.show(1000, "Day 2 bonus", "Come back tomorrow for more");
		Say("show(1000, msg, subMsg): dialog active " + dlg.mDialog.activeSelf);
		dlg.hide();
		Say("hide(): dialog active " + dlg.mDialog.activeSelf);
	}

	static void Deck()
	{
		Say("== DeckManager");
		DeckManager deck = DeckManager.Instance;
		GameObject top = deck.PullACardFromDeck();
		// The count is printed right after the pull, so it shows whether PullACardFromDeck took
		// the returned card out of CardDeck.
		Say("PullACardFromDeck -> " + top.name + "; " + deck.CardDeck.Count + " left");
		// Chooses a name that cannot be the card just pulled: heart_queen, or club_2 if
		// heart_queen was the pulled one.
		string wanted = top.name == "heart_queen" ? "club_2" : "heart_queen";
		GameObject found = deck.GetCardWithName(wanted);
		// Asking twice shows whether GetCardWithName removes the card: the second answer prints
		// null if it did.
		GameObject again = deck.GetCardWithName(wanted);
		Say("GetCardWithName(" + wanted + ") -> " + found.name + "; " + deck.CardDeck.Count + " left; asked again -> " + (again == null ? "null" : again.name));
		List<GameObject> hand = new List<GameObject>();
		for (int i = 0; i < 5; i++)
			hand.Add(deck.PullACardFromDeck());
		Say("five pulled: " + Names(hand));
		// ShuffleDeck is static and returns a list; hand.Count is printed afterwards to show
		// whether the list passed in was emptied or kept.
		List<GameObject> shuffled = DeckManager.ShuffleDeck(hand);
		Say("ShuffleDeck(list) -> " + Names(shuffled) + "; the list passed in now holds " + hand.Count);
		deck.changeCardBG(Constants.CARD_BACK_THEME_5);
		// changeCardBG is read back from the CardBack child's sprite, not the card's own UISprite,
		// and counted over the whole deck.
		Say("changeCardBG(" + Constants.CARD_BACK_THEME_5 + ") -> CardBack of " + deck.CardDeck[0].name + ": "
			+ deck.CardDeck[0].transform.FindChild("CardBack").GetComponent<UISprite>().spriteName + "; cards with it: "
			+ deck.CardDeck.Count(c => c.transform.FindChild("CardBack").GetComponent<UISprite>().spriteName == Constants.CARD_BACK_THEME_5) + "/" + deck.CardDeck.Count);
	}

	static void Drag()
	{
		Say("== Drag2");
		// The MainCamera tag makes this the scene's main camera; at z -10 it looks at the box,
		// which sits at z 0.
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Drag2>();
		GameObject box = new GameObject("Box");
		// A 40 by 40 collider centred at (100, 50) spans x 80 to 120 and y 30 to 70, so the touch
		// at (110, 55) lands on it.
		box.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
		box.transform.position = new Vector3(100, 50, 0);
		Frames(1);
		Say("box before: " + box.transform.position);
		Input.SetTouches(new Touch { position = new Vector2(110, 55), phase = TouchPhase.Began });	// grabbed 10,5 off its centre
		Frames(1);
		Input.mousePosition = new Vector3(210, 155, 0);
		// The moved touch gives both its position and a delta of (100, 100), and mousePosition is
		// set to the same point, so both report the end point (210, 155).
		Input.SetTouches(new Touch { position = new Vector2(210, 155), deltaPosition = new Vector2(100, 100), phase = TouchPhase.Moved });
		Frames(1);
		// The finger is lifted in two steps, one frame each: an Ended touch, then an empty touch
		// list.
		Input.SetTouches(new Touch { position = new Vector2(210, 155), phase = TouchPhase.Ended });
		Frames(1);
		Input.SetTouches();
		Frames(1);
		Say("box after the drag from (110, 55) to (210, 155): " + box.transform.position);
	}

	static void DragDrop()
	{
		Say("== DragDropItemEx");
		// A minimal NGUI root: the UICamera child and the UIDragDropRoot child that the printed
		// parent path can show the dragged card moving under.
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		Child(root, "Camera").AddComponent<UICamera>();
		Child(root, "DragDropRoot").AddComponent<UIDragDropRoot>();
		GameObject target = Child(root, "PlayerCollider");
		// The drop zone is centred 200 below the root with a 300 by 100 collider, so it spans x
		// -150 to 150 and y -250 to -150.
		target.transform.localPosition = new Vector3(0, -200, 0);
		target.AddComponent<BoxCollider>().size = new Vector3(300, 100, 1);
		GameObject hand = Child(root, "Hand");
		// a view this client instantiated: the local player owns it, so isMine holds without a room
		GameObject item = PhotonNetwork.Instantiate("DragCard", new Vector3(0, 100, 0), Quaternion.identity, 0);
		item.transform.parent = hand.transform;
		item.AddComponent<BoxCollider>().size = new Vector3(60, 80, 1);
		DragDropItemEx dd = item.AddComponent<DragDropItemEx>();
		// mIsActive is switched on before the first frame runs.
		dd.mIsActive = true;
		Frames(1);
		Say("card at " + item.transform.position + " under " + Engine.PathOf(item.transform.parent.gameObject) + ", photonView.isMine " + dd.photonView.isMine);
		// The first run drags straight down and the second sideways. If only the last two drag
		// events move the card, the first run takes it from y 100 to -200, inside -250 to -150.
		PressDragRelease(item, target, new Vector2(0, -150));
		PressDragRelease(item, target, new Vector2(200, 0));
	}

	// What NGUI sends: press, drag events of the touch that pressed, release.
	static void PressDragRelease(GameObject item, GameObject target, Vector2 step)
	{
		// Touch 0 is made current before the press, and every event below is sent while it stays
		// current.
		UICamera.currentTouchID = 0;
		item.SendMessage("OnPress", true);
		Say("pressed: collider enabled " + item.GetComponent<Collider>().enabled);
		for (int i = 0; i < 3; i++) {		// the first drag event lifts the card, the next ones move it
			item.SendMessage("OnDrag", step);
			Frames(1);
		}
		Say("dragged by 2 x " + step + ": at " + item.transform.position + " under " + Engine.PathOf(item.transform.parent.gameObject));
		item.SendMessage("OnPress", false);
		// bounds.Intersects compares the two colliders' world-space boxes at the moment of
		// release.
		Say("released: at " + item.transform.position + ", collider enabled " + item.GetComponent<Collider>().enabled
			+ ", inside PlayerCollider (the bounds check Drop makes) " + target.GetComponent<Collider>().bounds.Intersects(item.GetComponent<Collider>().bounds));
	}

	static void Serialize()
	{
		Say("== NWLabel");
		// The owner view is instantiated by this client; the copy is a bare PhotonView with the
		// same viewID owned by actor 2. Each gets its own UILabel and NWLabel.
		GameObject owner = PhotonNetwork.Instantiate("NWLabel", Vector3.zero, Quaternion.identity, 0);
		owner.name = "Label (owner)";
		owner.AddComponent<UILabel>();
		NWLabel ownerLabel = owner.AddComponent<NWLabel>();
		GameObject copy = RemoteCopy("Label (copy)", owner);
		copy.AddComponent<UILabel>();
		NWLabel copyLabel = copy.AddComponent<NWLabel>();
		// setLabel runs on the owner only. A frame passes, then Pass gives the copy exactly what
		// the owner wrote.
		ownerLabel.setLabel("Asha - 2500 chips");
		Frames(1);
		Pass(ownerLabel, copyLabel);
		Frames(1);
		// isMine is printed to show the copy is still another client's view when it reads the
		// stream.
		Say("copy's label after the pass and a frame: '" + copy.GetComponent<UILabel>().text + "' (its view isMine " + copy.GetComponent<PhotonView>().isMine + ")");
		copy.GetComponent<PhotonView>().ownerId = PhotonNetwork.player.ID;	// the view passes to this client
		Frames(1);
		Say("copy's label once its view is this client's: '" + copy.GetComponent<UILabel>().text + "'");

		Say("== NWAvatar");
		GameObject picture = new GameObject("Picture");
		// The texture's name is what the last line prints for the copy, so it shows whether this
		// texture reached the copy's renderer.
		picture.AddComponent<MeshRenderer>().material.mainTexture = new Texture2D(64, 64) { name = "avatar_1001" };
		GameObject avatar = PhotonNetwork.Instantiate("Avatar", Vector3.zero, Quaternion.identity, 0);
		avatar.name = "Avatar (owner)";
		avatar.AddComponent<MeshRenderer>();
		NWAvatar ownerAvatar = avatar.AddComponent<NWAvatar>();
		// mMeshRenderer points at the separate Picture object, not at the avatar's own renderer.
		ownerAvatar.mMeshRenderer = picture.GetComponent<MeshRenderer>();
		GameObject avatarCopy = RemoteCopy("Avatar (copy)", avatar);
		avatarCopy.AddComponent<MeshRenderer>();
		NWAvatar copyAvatar = avatarCopy.AddComponent<NWAvatar>();
		Frames(1);
		// Printed before any stream reaches the copy, as the starting state to compare with.
		Say("copy's texture before the pass: " + (avatarCopy.GetComponent<Renderer>().material.mainTexture == null ? "none" : "set"));
		Pass(ownerAvatar, copyAvatar);
		Frames(1);
		Say("copy's texture after the pass and a frame: " + avatarCopy.GetComponent<Renderer>().material.mainTexture.name);
	}

	// The same view as another client holds it: same viewID, owned by the remote player (actor 2).
	static GameObject RemoteCopy(string name, GameObject owner)
	{
		GameObject go = new GameObject(name);
		PhotonView view = go.AddComponent<PhotonView>();
		view.viewID = owner.GetComponent<PhotonView>().viewID;
		view.ownerId = 2;
		return go;
	}

	// Photon's serialize pass: the owner writes a stream, its values travel, the copy reads them.
	static void Pass(MonoBehaviour owner, MonoBehaviour copy)
	{
		List<object> values = new List<object>();
		// Both calls get the same info: the local player as sender and the owner's view.
		PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.player, owner.GetComponent<PhotonView>());
		// The owner writes through a stream in write mode (true). The copy reads a fresh list with
		// the same contents, so reading leaves values as printed.
		OnSerialize(owner, new PhotonStream(true, values), info);
		Say("serialize pass: the owner wrote [" + string.Join(", ", values) + "]");
		OnSerialize(copy, new PhotonStream(false, new List<object>(values)), info);
	}

	static void OnSerialize(MonoBehaviour c, object stream, object info)
	{
		// The callback is looked up as a non-public instance method and invoked by reflection. If
		// a component has no such method, GetMethod returns null and Invoke throws.
		c.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new[] { stream, info });
	}
}
