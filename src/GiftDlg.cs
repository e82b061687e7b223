/*
 * Runs the gift dialog. show sets the header to the player's chips and opens the smiley category.
 * Each category handler highlights its left-panel cell through selectItem, fills the first
 * right-panel slots with that category's sprites and hides the rest. Picking a slot copies its
 * sprite name and opens the purchase dialog at a fixed price of 20.
 */
using UnityEngine;

public class GiftDlg : MonoBehaviour {

	public GameObject mGiftDlg;
	public GameObject mPurchaseGiftDlg;
	public GameObject[] mRightPanelElemnts;
	public GameObject[] mLeftPanelElemnts;
	public bool mIsShowingPurchaseDlg = false;

	public string mGiftName;
	public int mGiftPrice;

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// The chip count goes into the header in upper case, and the dialog always opens on smileys.
	/// </summary>
	public void show(long remainingMoney) {
		mGiftDlg.SetActive (true);
		string headerTitle = "Gifts (" + remainingMoney + " Chips)";
		GameObject header = mGiftDlg.transform.FindChild ("bg").FindChild ("header").gameObject;
		header.GetComponent<UILabel> ().text = headerTitle.ToUpper();
		// default show
		onSmiley ();
	}

	public void hide() {
		mGiftDlg.SetActive (false);
	}

	/// <summary>
	/// The category methods differ only in the sprite list and the left-panel index: smiley 0,
	/// flowers 1, drinks 2, food 3, dress 4, flags 5. A list longer than mRightPanelElemnts would
	/// throw on indexing.
	/// </summary>
	public void onSmiley() {
		LogDebug.Log ("onSmiley");
		selectItem (0);
		int count = Constants.GIFTS_SMILEY.Length;
		int index = 0;
		for(int i = 0; i<count; i++) {
			GameObject Obj = mRightPanelElemnts[i];
			Obj.transform.FindChild ("img").gameObject.GetComponent<UISprite>().spriteName = Constants.GIFTS_SMILEY[i];
			Obj.SetActive(true);
			// With 4 sprites and 10 slots, index ends at 3, and slots 4–9 are then hidden. An
			// empty list leaves index at 0, so slot 0 keeps whatever it showed before.
			index = i;
		}
		
		index = index + 1;
		for(int i=index; i<mRightPanelElemnts.Length; i++) {
			mRightPanelElemnts[i].SetActive(false);
		}
	}

	public void onFlowers() {
		LogDebug.Log ("onFlowers");
		selectItem (1);
		int count = Constants.GIFTS_FLOWERS.Length;
		int index = 0;
		for(int i = 0; i<count; i++) {
			GameObject Obj = mRightPanelElemnts[i];
			Obj.transform.FindChild ("img").gameObject.GetComponent<UISprite>().spriteName = Constants.GIFTS_FLOWERS[i];
			Obj.SetActive(true);
			index = i;
		}
		
		index = index + 1;
		for(int i=index; i<mRightPanelElemnts.Length; i++) {
			mRightPanelElemnts[i].SetActive(false);
		}
	}

	public void onFlags() {
		LogDebug.Log ("onFlags");
		selectItem (5);
		int count = Constants.GIFTS_FLAGS.Length;
		int index = 0;
		for(int i = 0; i<count; i++) {
			GameObject Obj = mRightPanelElemnts[i];
			Obj.transform.FindChild ("img").gameObject.GetComponent<UISprite>().spriteName = Constants.GIFTS_FLAGS[i];
			Obj.SetActive(true);
			index = i;
		}
		
		index = index + 1;
		for(int i=index; i<mRightPanelElemnts.Length; i++) {
			mRightPanelElemnts[i].SetActive(false);
		}
	}

	public void onDrinks() {
		LogDebug.Log ("onDrinks");
		selectItem (2);
		int count = Constants.GIFTS_DRINKS.Length;
		int index = 0;
		for(int i = 0; i<count; i++) {
			GameObject Obj = mRightPanelElemnts[i];
			Obj.transform.FindChild ("img").gameObject.GetComponent<UISprite>().spriteName = Constants.GIFTS_DRINKS[i];
			Obj.SetActive(true);
			index = i;
		}
		
		index = index + 1;
		for(int i=index; i<mRightPanelElemnts.Length; i++) {
			mRightPanelElemnts[i].SetActive(false);
		}
	}

	public void onFood() {
		LogDebug.Log ("onFood");
		selectItem (3);
		int count = Constants.GIFTS_FOOD.Length;
		int index = 0;
		for(int i = 0; i<count; i++) {
			GameObject Obj = mRightPanelElemnts[i];
			Obj.transform.FindChild ("img").gameObject.GetComponent<UISprite>().spriteName = Constants.GIFTS_FOOD[i];
			Obj.SetActive(true);
			index = i;
		}
		
		index = index + 1;
		for(int i=index; i<mRightPanelElemnts.Length; i++) {
			mRightPanelElemnts[i].SetActive(false);
		}
	}

	public void onDress() {
		LogDebug.Log ("onDress");
		selectItem (4);
		int count = Constants.GIFTS_DRESS.Length;
		int index = 0;
		for(int i = 0; i<count; i++) {
			GameObject Obj = mRightPanelElemnts[i];
			Obj.transform.FindChild ("img").gameObject.GetComponent<UISprite>().spriteName = Constants.GIFTS_DRESS[i];
			Obj.SetActive(true);
			index = i;
		}
		
		index = index + 1;
		for(int i=index; i<mRightPanelElemnts.Length; i++) {
			mRightPanelElemnts[i].SetActive(false);
		}
	}

	/// <summary>
	/// The gift name is the sprite name of the selected slot's img child. Every gift costs 20.
	/// </summary>
	public void onGiftSelected(GameObject obj) {
		
		GameObject gift = obj.transform.FindChild ("img").gameObject;
		mGiftName = gift.GetComponent<UISprite> ().spriteName;
		LogDebug.Log ("GiftName: " + mGiftName);
		mGiftPrice = 20;
		mIsShowingPurchaseDlg = true;
		showPurchaseGiftDlg (mGiftName, mGiftPrice);
	}

	/// <summary>
	/// Fills the purchase dialog's sprite and "$" price label before showing it.
	/// </summary>
	public void showPurchaseGiftDlg(string gift, int price) {
		GameObject purchaseBg = mPurchaseGiftDlg.transform.FindChild ("bg").gameObject;
		
		UISprite sprite = purchaseBg.transform.FindChild ("gift").GetComponent<UISprite> ();
		sprite.spriteName = gift;
		
		UILabel priceLabel = purchaseBg.transform.FindChild ("price").GetComponent<UILabel> ();
		priceLabel.text = "$ " + price;
		
		mPurchaseGiftDlg.SetActive (true);
	}

	public void hidePurchaseGiftDlg() {
		mIsShowingPurchaseDlg = false;
		mPurchaseGiftDlg.SetActive (false);
	}

	/// <summary>
	/// Gives the cell at itemIndex the selected background and every other cell the plain one. An
	/// index outside the panel leaves no cell selected.
	/// </summary>
	void selectItem(int itemIndex) {
		int count = mLeftPanelElemnts.Length;

		string spriteNameSelect = "left_catbg_sel";
		string spriteName = "left_catbg";
		for (int i=0; i<count; i++) {
			GameObject cell = mLeftPanelElemnts[i];
			GameObject cellBg = cell.transform.FindChild ("bg").gameObject;
			UISprite sprite = cellBg.GetComponent<UISprite> ();
			if (i == itemIndex) {
				sprite.spriteName = spriteNameSelect;
			} else {
				sprite.spriteName = spriteName;
			}
		}
	}
}
