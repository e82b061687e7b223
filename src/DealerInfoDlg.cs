/*
 * Shows a popup with the dealer's picture loaded from Resources, display name and number of games
 * dealt, and hides it again.
 */
using UnityEngine;

public class DealerInfoDlg : MonoBehaviour {

    //Reference to Dealer Info dialog
    public GameObject mDealerInfoDlg;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void show(string dealerName, int dealCount) {
        

        if (string.IsNullOrEmpty(dealerName) == false)
        {
            Debug.Log("============DEALER EMPTY=============");
            mDealerInfoDlg.SetActive(true);
            GameObject dealerImg = mDealerInfoDlg.transform.FindChild("dealer").gameObject;
            // Resources.Load returns null when no sprite exists at "dealers/" plus the name,
            // leaving the avatar without a sprite.
            Sprite dealerSprite = Resources.Load<Sprite>("dealers/" + dealerName);
            dealerImg.transform.FindChild("avatar").GetComponent<UI2DSprite>().sprite2D = dealerSprite;
            UILabel dealerNameLbl = mDealerInfoDlg.transform.FindChild("name").GetComponent<UILabel>();
            // The indexer throws KeyNotFoundException for a name not among the map's keys
            // "dealer1" to "dealer7".
            dealerNameLbl.text = Constants.DEALER_SPRITE_TO_NAME_MAP[dealerName];
            UILabel dealCountLbl = mDealerInfoDlg.transform.FindChild("desc").GetComponent<UILabel>();
            // A count of 3 reads "Dealing since 3 game(s)".
            dealCountLbl.text = "Dealing since " + dealCount + " game(s)";
        }
        else
        {
            Debug.Log("============DEALER EMPTY=============");
        }
    }

    public void hide() {
        mDealerInfoDlg.SetActive(false);
    }
}
