/*
 * Handles the local player's actions at the card table: betting moves, seeing cards, profile and
 * stats, dialogs, dealer choice, chat, gifts and settings. Betting and spending reduce the money
 * shown by mThisPlayer and the money in this player's Photon custom properties. Each action then
 * tells the other clients through photonView RPCs. Most targets are All, so this client also runs
 * the handlers. The turn actions do nothing unless mIsMyTurn is set, and onBlindChal ends the turn
 * itself through onMyTurnOver. Dialog openers set mIsShowingDlg and their hide counterparts clear
 * it. When one dialog replaces another, the hide call runs before the flag is set again. Stats are
 * kept in PlayerPrefs for guests and POSTed to the stats endpoint for everyone else.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Holoville.HOTween;

public partial class GamePlayScriptM : Photon.MonoBehaviour
{
    /// <summary>
    /// Places a blind or chaal bet of mThisPlayer.getBetAmount(). It deducts the bet, shows it on
    /// the table and broadcasts it, then ends the turn. Outside this player's turn it only logs.
    /// </summary>
    public void onBlindChal()
    {
        LogDebug.Log("onBlindChal");
        if (mIsMyTurn)
        {
            playSound(Constants.SFX_BUTTON_CLICK);

            // This count drops on every bet placed through this method, whether the status sent
            // below is BLIND or CHAAL.
            mMaxBlinds--;
            mThisPlayer.resetIncrements();

            //deduct money
            int betAmount = mThisPlayer.getBetAmount();
            LogDebug.Log("CurrentBet : " + betAmount);

            // The balance comes from the synced custom property, not from mThisPlayer. Unboxing
            // with (long) needs the property to be stored as a boxed long, or the cast throws
            // InvalidCastException.
            long playerMoney = (long)(PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY]);
            playerMoney -= betAmount;
            // Money is floored at zero. For example, 300 chips and a bet of 500 leave 0.
            if (playerMoney < 0)
            {
                playerMoney = 0;
            }

            // The synced property and the local Gamer are both given the same floored value, so
            // the two stay equal.
            updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, playerMoney, PhotonNetwork.player);
            mThisPlayer.setPlayerMoney(playerMoney);

            //status
            String seatTag = (String)(PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG]);
            spawnBetChip(seatTag, betAmount, true);

            // The status label depends on whether the player is still blind: a blind player shows
            // "BLIND", a player who has seen their cards shows "CHAAL".
            photonView.RPC("onUpdatePlayerPlayStatus", PhotonTargets.All, new object[] {

                PhotonNetwork.player,
                seatTag,
                mThisPlayer.isPlayingBlind() ? "BLIND" : "CHAAL"
            });

            //update GamePlayPot
            photonView.RPC("onPlayerBlindChal", PhotonTargets.All, new object[] { 

                PhotonNetwork.player,
                betAmount
            });

            // All three RPCs go to PhotonTargets.All, so this client applies the pot and board
            // updates through the same handlers as everyone else.
            photonView.RPC("onUpdateBetOnBoard", PhotonTargets.All, new object[]
            {
                betAmount
            });

            // The turn is handed on only after the RPCs have been sent.
            onMyTurnOver();
        }
    }

    /// <summary>
    /// Asks the previous player, found by getPreviousPlayerEx, for a side show. The controls are
    /// hidden so no other move can be made while the request is open. mIsSideShowRequested and
    /// mSideShowRequestee stay set for the code that handles the reply.
    /// </summary>
    public void onSideShow()
    {
        if (mIsMyTurn)
        {
            playSound(Constants.SFX_BUTTON_CLICK);

            mIsSideShowRequested = true;
            mSideShowRequestee = getPreviousPlayerEx();
            hideControls();
            // The argument order is the requestee first, then the requester. The onRequestSideShow
            // handler on every client receives them in this order.
            photonView.RPC("onRequestSideShow", PhotonTargets.All, new object[] {

                mSideShowRequestee,
                PhotonNetwork.player
            });
        }
    }

    /// <summary>
    /// Button entry for a normal show. The pot-limit flag is always false from here.
    /// </summary>
    public void onShowGame()
    {
        LogDebug.Log("onShow");
        onShow(false);
    }

    /// <summary>
    /// Pays the bet for a show and locks this player's UI. It then broadcasts onShowByPlayer with
    /// the bet and the pot-limit flag. Unlike onBlindChal, it does not call onMyTurnOver.
    /// </summary>
    private void onShow(bool isPotLimitExceeded)
    {
        if (mIsMyTurn)
        {
            playSound(Constants.SFX_BUTTON_CLICK);

            int betAmount = mThisPlayer.getBetAmount();
            // As in onBlindChal: the synced chips, which a raise has not touched yet.
            long playerMoney = (long)(PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY]) - betAmount;
            // Same floor at zero as in onBlindChal. The label below shows the floored value, such
            // as "$0".
            if (playerMoney < 0)
            {
                playerMoney = 0;
            }
            mThisPlayer.setPlayerMoney(playerMoney);
            updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, playerMoney, PhotonNetwork.player);
            String seatTag = (String)(PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG]);
            updatePlayerStatus(seatTag, "$" + playerMoney);
            hideControls();
            // Stops the turn timer and hides its UI, since no further move is expected from this
            // player.
            mIsShowPlayTimer = false;
            mTimerUI.SetActive(false);
            photonView.RPC("onShowByPlayer", PhotonTargets.All, new object[] {

                PhotonNetwork.player,
                betAmount,
                isPotLimitExceeded
            });
        }
    }

    /// <summary>
    /// Reveals this player's cards and switches the bet buttons to their seen state. This runs even
    /// outside this player's turn. Only the seen-stake broadcast and the side-show check need the
    /// turn.
    /// </summary>
    public void onSee()
    {
        LogDebug.Log("onSee");
        playSound(Constants.SFX_BUTTON_CLICK);

        // Clears the last raise step. Decrement is then disabled in both branches, and Increment
        // is enabled only if canIncrementBet allows another raise.
        mThisPlayer.mLastIncrement = 0;
        if (mThisPlayer.canIncrementBet())
        {
            disableButton( mControls.transform.FindChild("Decrement").gameObject);
            enableButton(mControls.transform.FindChild("Increment").gameObject);
        }
        else
        {
            disableButton(mControls.transform.FindChild("Decrement").gameObject);
            disableButton(mControls.transform.FindChild("Increment").gameObject);
        }
        // The See button is hidden so the cards cannot be revealed a second time.
        mSeeCardsButton.SetActive(false);

       
        // The local seen flag is set before getBetAmount is read below. Any stake that Gamer works
        // out from the seen state is therefore already the seen stake.
        mThisPlayer.setCardsSeen(true);
        updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS, true, PhotonNetwork.player);

        string seatTag = (String)(PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG]);

        // "CARD SEEN" is sent to every client, this one included, so every table shows the same
        // status for this seat.
        photonView.RPC("onUpdatePlayerPlayStatus", PhotonTargets.All, new object[] {

                                                                                    PhotonNetwork.player,
                                                                                    seatTag,
                                                                                    "CARD SEEN"
                                                                            });


        //Change the text on the Blind button to CHAAL
        GameObject blindBtnLabel = mControls.transform.FindChild("Blind").gameObject.transform.FindChild("Label").gameObject;
        // Once cards are seen, the same Blind button places a chaal, so only its label changes.
        blindBtnLabel.GetComponent<UILabel>().text = "CHAAL";

        //For consistency sake, I am also updating the photon custom prop
        updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS, true, PhotonNetwork.player);

        // Cards are turned face up only on this client. Other clients learn about it only through
        // the property and the status RPC.
        List<GameObject> cards =  mThisPlayer.getCards();
        foreach(GameObject card in cards)
        {
            CardManager.Instance.TurnUpCard(card);
        }

        // The seen stake is displayed and broadcast only during this player's own turn.
        if (mIsMyTurn)
        {

            //Update the Seen stake!
            displayPlayerBetAmount(mThisPlayer.getBetAmount());

            photonView.RPC("onUpdateSeenStake", PhotonTargets.All, new object[]{ mThisPlayer.getBetAmount()});

            // Side show is offered only when canEnableSideShow agrees. mIsSideShowEnabled records
            // that it was turned on.
            if (canEnableSideShow())
            {
                mIsSideShowEnabled = true;
                enableSideShow();
            }
        }
    }

    /// <summary>
    /// Saves the current stats without changing them. Used on quit. Guests write to PlayerPrefs,
    /// other players POST to the server.
    /// </summary>
    private void updatePlayerDetails()
    {
        if (mIsGuest)
        {
            PlayerPrefs.SetInt(Constants.PREF_KEY_GUEST_HANDS_WON, mThisPlayer.mHandsWon);
            PlayerPrefs.SetInt(Constants.PREF_KEY_GUEST_HANDS_PLAYED, mThisPlayer.mHandsPlayed);
            PlayerPrefs.SetInt(Constants.PREF_KEY_GUEST_LEVEL, mThisPlayer.mLevel);
            // PlayerPrefs has no long setter, so the long values (money, largest pot, highest chip
            // level) are stored as strings.
            PlayerPrefs.SetString(Constants.PREF_KEY_GUEST_MONEY, mThisPlayer.mMoney + "");
            PlayerPrefs.SetString(Constants.PREF_KEY_GUEST_LARGEST_POT_WON, mThisPlayer.mLargestPotWon + "");
            PlayerPrefs.SetString(Constants.PREF_KEY_GUEST_HIGHEST_CHIP_LEVEL, mThisPlayer.mHighestChipLevel + "");
            PlayerPrefs.SetInt("xp", mThisPlayer.mXP);
            PlayerPrefs.Save();
        }
        else
        {
            postDataToServer();
        }
    }

    /// <summary>
    /// Records the end of a hand and then saves the stats the same way as the overload above. A
    /// null winner, or another player winning, counts as a hand played but not won.
    /// </summary>
    private void updatePlayerDetails(PhotonPlayer winner, long potAmount)
    {
        if (winner != null && winner.ID == PhotonNetwork.player.ID)
        {
            mThisPlayer.mHandsWon++;
            // Keeps a running maximum. For example, a largest pot of 4000 and a won pot of 6000
            // give 6000, while a pot of 3000 leaves it at 4000.
            if (potAmount > mThisPlayer.mLargestPotWon)
            {
                mThisPlayer.mLargestPotWon = potAmount;
            }

            //Highest chip level
            if (mThisPlayer.mMoney > mThisPlayer.mHighestChipLevel)
            {
                mThisPlayer.mHighestChipLevel = mThisPlayer.mMoney;
            }
        }

        // Counted on every call, whether won or lost.
        mThisPlayer.mHandsPlayed++;
        if (mIsGuest)
        {
            PlayerPrefs.SetInt(Constants.PREF_KEY_GUEST_HANDS_WON, mThisPlayer.mHandsWon);
            PlayerPrefs.SetInt(Constants.PREF_KEY_GUEST_HANDS_PLAYED, mThisPlayer.mHandsPlayed);
            PlayerPrefs.SetInt(Constants.PREF_KEY_GUEST_LEVEL, mThisPlayer.mLevel);
            PlayerPrefs.SetInt("xp", mThisPlayer.mXP);
            PlayerPrefs.SetString(Constants.PREF_KEY_GUEST_MONEY, mThisPlayer.mMoney + "");
            PlayerPrefs.SetString(Constants.PREF_KEY_GUEST_LARGEST_POT_WON, mThisPlayer.mLargestPotWon + "");
            PlayerPrefs.SetString(Constants.PREF_KEY_GUEST_HIGHEST_CHIP_LEVEL, mThisPlayer.mHighestChipLevel + "");
            PlayerPrefs.Save();
        }
        else
        {
            postDataToServer();
        }

    }

    /// <summary>
    /// Builds the form from two parallel arrays. values needs at least as many entries as keys, or
    /// the indexing throws. A repeated key throws ArgumentException from Dictionary.Add.
    /// </summary>
    private void postDataToServer(String[] keys, String[] values)
    {

        Dictionary<string, string> dict = new Dictionary<string, string>();
        for (int i = 0; i < keys.Length; i++)
        {
            dict.Add(keys[i], values[i]);
        }

        // The auth token goes in the query string. The form fields carry only the stats.
        String url = Constants.URL_TEENPATTI_SERVER
                + "users/me/stats.json?auth_token=" + mThisPlayer.mAuthToken;


        mWebClient.POST(url, dict, Constants.WWW_REQ_UPDATE_GAME_STAT, gameObject);
    }

    /// <summary>
    /// Sends the fixed set of seven stats fields from mThisPlayer to the same endpoint as the
    /// overload above.
    /// </summary>
    private void postDataToServer()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("chips", "" + mThisPlayer.mMoney);
        dict.Add("level", "" + mThisPlayer.mLevel);
        dict.Add("hands_won", "" + mThisPlayer.mHandsWon);
        dict.Add("hands_played", "" + mThisPlayer.mHandsPlayed);
        dict.Add("xp", "" + mThisPlayer.mXP);
        dict.Add("highest_chip_level", "" + mThisPlayer.mHighestChipLevel);
        dict.Add("largest_pot_won", mThisPlayer.mLargestPotWon + "");

        String url = Constants.URL_TEENPATTI_SERVER
            + "users/me/stats.json?auth_token=" + mThisPlayer.mAuthToken;

        mWebClient.POST(url, dict, Constants.WWW_REQ_UPDATE_GAME_STAT, gameObject);
    }

    /// <summary>
    /// Shows the profile of whoever sits at a UI seat. The seat is mapped to a seat tag, and the
    /// room is searched for the player who holds that tag.
    /// </summary>
    private void showPlayerDetails(string seat)
    {
        // A seat missing from mSeatToTagMap throws KeyNotFoundException.
        String seatTag = mSeatToTagMap[seat];

        //Get the player at that seat
        String seatTagProp = Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG;
        PhotonPlayer[] players = PhotonNetwork.playerList;
        PhotonPlayer player = null;
        foreach (PhotonPlayer ply in players)
        {
            // Equals is called on each player's tag, so every player in the list must have the
            // seat-tag property set. The first match wins.
            if ((((String)ply.customProperties[seatTagProp]).Equals(seatTag)))
            {
                player = ply;
                break;
            }
        }

        if (player != null)
        {
            if (player.ID != PhotonNetwork.player.ID)
            {
                // A remote player is asked directly, with an RPC aimed only at them, to send their
                // details back. The requester is passed so the reply can be addressed.
                photonView.RPC("onRequestPlayerDetail", player, new object[]{
                    PhotonNetwork.player
                });
            }
            else
            {
                // This player's own profile is built from local data without any network round
                // trip.
                showPlayerProfile(mThisPlayer.mName, mThisPlayer.mProfilePicUrl, mThisPlayer.getPlayerMoney(), mThisPlayer.mHandsPlayed, mThisPlayer.mHandsWon, mThisPlayer.mLargestPotWon, mThisPlayer.mHighestChipLevel, mThisPlayer.mLevel, mIsGuest);
            }
        }
    }

    /// <summary>
    /// Packs the fields into a Gamer component so mUserProfileDlg.show can take a single object. A
    /// new GameObject is created on every call to hold it.
    /// </summary>
    private void showPlayerProfile(String name, String pic, long money, int handsPlayed, int handsWon, long largestPotWon, long highChipLevel, int level, bool isGuest)
    {
        //Show profile of this player
        GameObject retObj = new GameObject();
        Gamer ret = retObj.AddComponent<Gamer>();
        ret.mName = name;
        ret.mProfilePicUrl = pic;
        ret.mMoney = money;
        ret.mHighestChipLevel = highChipLevel;
        ret.mLevel = level;
        ret.mHandsWon = handsWon;
        ret.mHandsPlayed = handsPlayed;
        ret.mLargestPotWon = largestPotWon;
        ret.mIsGuest = isGuest;
        mIsShowingDlg = true;
        mUserProfileDlg.show(ret);
    }

    public void onHideProfileDlg()
    {
        mIsShowingDlg = false;
        mUserProfileDlg.hide();
    }

    private void showQuitDlg()
    {
        mIsShowingDlg = true;
        mQuitDlg.SetActive(true);
    }

    /// <summary>
    /// Saves stats first, while mThisPlayer still exists. It then leaves the room and disconnects.
    /// It sets a preference the next scene can read to know the player came from the game, and
    /// loads PostLoginScene, which destroys this scene's objects.
    /// </summary>
    public void onQuitGameYES()
    {
        updatePlayerDetails();
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();

        mQuitDlg.SetActive(false);

        PlayerPrefs.SetInt(Constants.PREF_KEY_IS_FROM_GAME_SCENE, 1);
        PlayerPrefs.Save();
        Application.LoadLevel("PostLoginScene");
    }

    public void onQuitGameNO()
    {
        mIsShowingDlg = false;
        mQuitDlg.SetActive(false);
    }

    /// <summary>
    /// Empties one seat's status, avatar and money label, and hides its gift pane. The p3 seat uses
    /// the "Avatar_other" and "Amount_other" children instead of "Avatar" and "Amount". A seat with
    /// no object for its tag is skipped.
    /// </summary>
    private void clearOfflineSeat(String seatTag)
    {
        
        Debug.Log("SeatTag: "+seatTag);
        GameObject seatedPlayer = GameObject.FindGameObjectWithTag(seatTag);
        if (seatedPlayer != null)
        {
            seatedPlayer.transform.FindChild("Status").GetComponent<UILabel>().text = string.Empty;
            if (seatTag.Equals("p3"))
            {
                seatedPlayer.transform.FindChild("Seat").transform.FindChild("Avatar_other").gameObject.SetActive(false);
                seatedPlayer.transform.FindChild("Amount_other").GetComponent<UILabel>().text = string.Empty;
            }
            else
            {
                seatedPlayer.transform.FindChild("Seat").transform.FindChild("Avatar").gameObject.SetActive(false);
                seatedPlayer.transform.FindChild("Amount").GetComponent<UILabel>().text = string.Empty;
            }

            //Hide the gift pane if shwoing
            GameObject giftObj = GameObject.FindGameObjectWithTag(seatTag);
            if (giftObj != null)
            {
                PlayerPosition giftPlayerPos = giftObj.GetComponent<PlayerPosition>();
                giftPlayerPos.mGiftPos.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clears every one of the five seats that no player in the room claims. Players on p1 and p4,
    /// for example, leave p2, p3 and p5 cleared. Unlike clearOfflineSeat, it does not touch gift
    /// panes.
    /// </summary>
    private void clearOfflineSeats()
    {
        PhotonPlayer[] players = PhotonNetwork.playerList;

        ///List of all seat tags
        List<String> tags = new List<String>()
        {
            "p1",
            "p2",
            "p3",
            "p4",
            "p5"
        };

        String seatTagProp = Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG;
        foreach (PhotonPlayer player in players)
        {
            String seatTag = (String)player.customProperties[seatTagProp];
            // A player with no seat tag yields null, which the list does not contain, so nothing
            // is removed for them.
            if (tags.Contains(seatTag))
            {
                tags.Remove(seatTag);
            }
        }

        foreach (String seatTag in tags)
        {
            GameObject seatedPlayer = GameObject.FindGameObjectWithTag(seatTag);
            if (seatedPlayer != null)
            {
                seatedPlayer.transform.FindChild("Status").GetComponent<UILabel>().text = string.Empty;
                if (seatTag.Equals("p3"))
                {
                    seatedPlayer.transform.FindChild("Seat").transform.FindChild("Avatar_other").gameObject.SetActive(false);
                    seatedPlayer.transform.FindChild("Amount_other").GetComponent<UILabel>().text = string.Empty;
                }
                else
                {
                    seatedPlayer.transform.FindChild("Seat").transform.FindChild("Avatar").gameObject.SetActive(false);
                    seatedPlayer.transform.FindChild("Amount").GetComponent<UILabel>().text = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Dims a seat (alpha 160) when isDisable is true, and restores it (alpha 255) otherwise. The
    /// seat needs "Seat", "Status" and "Amount" children. "Amount_other" may be absent, since the
    /// helpers accept null.
    /// </summary>
    private void updateSeatAlpha(PhotonPlayer player, String seatTag, bool isDisable)
    {
        GameObject seatObj = GameObject.FindGameObjectWithTag(seatTag);
        if (seatObj != null)
        {
            GameObject pic = seatObj.transform.FindChild("Seat").gameObject;
            GameObject status = seatObj.transform.FindChild("Status").gameObject;
            GameObject amount = seatObj.transform.FindChild("Amount").gameObject;
            Transform amountOther = seatObj.transform.FindChild("Amount_other");
            GameObject amountOtherObj = null;
            if (amountOther != null)
            {
                amountOtherObj = amountOther.gameObject;
            }

            if (isDisable)
            {
                updateSpriteAlpha(pic, true);
                updateLabelAlpha(status, true);
                updateLabelAlpha(amount, true);
                updateLabelAlpha(amountOtherObj, true);
            }
            else
            {
                updateSpriteAlpha(pic, false);
                updateLabelAlpha(status, false);
                updateLabelAlpha(amount, false);
                updateLabelAlpha(amountOtherObj, false);
            }
        }
    }

    /// <summary>
    /// Changes only the alpha of the sprite's colour and keeps its RGB. 160 out of 255 is about 63%
    /// opacity. A null object is ignored, but a non-null one must carry a UISprite.
    /// </summary>
    private void updateSpriteAlpha(GameObject src, bool makeTransparent)
    {
        if (src != null)
        {
            Color32 color = src.GetComponent<UISprite>().color;
            if (makeTransparent)
            {
                src.GetComponent<UISprite>().color = new Color32(color.r, color.g, color.b, 160);
            }
            else
            {
                src.GetComponent<UISprite>().color = new Color32(color.r, color.g, color.b, 255);
            }
            
        }
    }

    /// <summary>
    /// Same as updateSpriteAlpha, but for a UILabel's colour.
    /// </summary>
    private void updateLabelAlpha(GameObject src, bool makeTransparent)
    {
        if (src != null)
        {
            Color32 color = src.GetComponent<UILabel>().color;
            if (makeTransparent)
            {
                src.GetComponent<UILabel>().color = new Color32(color.r, color.g, color.b, 160);
            }
            else
            {
                src.GetComponent<UILabel>().color = new Color32(color.r, color.g, color.b, 255);
            }
        }
    }

    /// <summary>
    /// Closes the no-chips dialog and then opens the spinner. The hide clears mIsShowingDlg, so the
    /// flag is set again after it.
    /// </summary>
    public void onChipsKart()
    {
        playSound(Constants.SFX_BUTTON_CLICK);
        hideNoChipsDlg();

        mIsShowingDlg = true;
        Spinner spinner = mSpinner.transform.FindChild("Spinner").transform.FindChild("wheel").transform.FindChild("wheel").gameObject.GetComponent<Spinner>();
        spinner.show();
    }

    public void onHideChipsKart()
    {
        mIsShowingDlg = false;
        mChipsKartDlg.SetActive(false);
    }

    public void onBuyChips(GameObject selectedItem)
    {
        // The clicked object's name is passed as the product id to IAPHelper.
        GetComponent<IAPHelper>().purchaseItem(selectedItem.name, true);
    }

    /// <summary>
    /// A message of exactly "true" hides ads. Any other text re-registers the callback and starts
    /// ads again. AdHelper is looked up by object name each time.
    /// </summary>
    public void onAdPurchased(String msg)
    {
        if (msg.Equals("true"))
        {
            //Hide ads
            mAdHelper = GameObject.Find("AdHelper").GetComponent<AdHelper>();
            mAdHelper.hideAds();
        }
        else
        {
            //Show ads
            mAdHelper = GameObject.Find("AdHelper").GetComponent<AdHelper>();
            mAdHelper.setCallback(true);
            mAdHelper.initAds(true);
        }
    }

    /// <summary>
    /// Credits a purchase. The chip value comes from IAP_ITEM_TO_VALUE_MAP and the display text
    /// from IAP_ITEM_TO_VALUESTR_MAP. An id missing from either map throws. Success shows the
    /// dialog without setting mIsShowingDlg.
    /// </summary>
    public void onIAPSuccess(String purchasedItemId)
    {
        //Show success dialog
        LogDebug.Log("GameManager: onIAPSuccess");
        GameObject title = mIAPResultDlg.transform.FindChild("title").gameObject;
        GameObject msg = mIAPResultDlg.transform.FindChild("msg").gameObject;
        long amount = long.Parse(Constants.IAP_ITEM_TO_VALUE_MAP[purchasedItemId]);
        String amountStr = Constants.IAP_ITEM_TO_VALUESTR_MAP[purchasedItemId];
        String messageTxt = "You have succefully purchased " + amountStr + " Chips.";
        LogDebug.Log("IAP value: " + amount);

        title.GetComponent<UILabel>().text = "Congratulations!";
        msg.GetComponent<UILabel>().text = messageTxt;
        mIAPResultDlg.SetActive(true);

        // The credit is added to the local balance, then synced. For example, 1000 chips plus a
        // 5000 item gives 6000 in both places.
        long playerMoney = mThisPlayer.getPlayerMoney();
        playerMoney += amount;
        mThisPlayer.setPlayerMoney(playerMoney);

        //Store it in photon player props.
        updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, playerMoney, PhotonNetwork.player);

        String seatTag = (String)(PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG]);
        updatePlayerStatus(seatTag, "$" + playerMoney);

        if (mIsGuest)
        {
            // The guest preference is set here. Nothing in this method calls PlayerPrefs.Save.
            PlayerPrefs.SetString(Constants.PREF_KEY_GUEST_MONEY, playerMoney + "");
        }
        updateXP(Constants.XP_STORE_PURCHASE);
    }

    public void onIAPFailure()
    {
        //Show failure dialog - Purchase not successful
        GameObject title = mIAPResultDlg.transform.FindChild("title").gameObject;
        GameObject msg = mIAPResultDlg.transform.FindChild("msg").gameObject;

        title.GetComponent<UILabel>().text = "Sorry!";
        msg.GetComponent<UILabel>().text = "Unable to purchase chips, try again later.";

        mIsShowingDlg = true;
        mIAPResultDlg.SetActive(true);
    }

    public void onHideIAPResultDlg()
    {
        mIsShowingDlg = false;
        mIAPResultDlg.SetActive(false);

    }

    public void onShowDealerInfo()
    {
        playSound(Constants.SFX_BUTTON_CLICK);
        mIsShowingDlg = true;
        mDealerInfoDlg.show(mDealerName, mDealerDealCount);
    }

    public void onHideDealerInfo()
    {
        mIsShowingDlg = false;
        mDealerInfoDlg.hide();
    }

    /// <summary>
    /// Swaps the info dialog for the selection dialog. The hide clears mIsShowingDlg, and the next
    /// line sets it again.
    /// </summary>
    public void onShowDealerSelDlg()
    {
        onHideDealerInfo();
        mIsShowingDlg = true;
        mDealerSelDlg.SetActive(true);
    }

    public void onHideDealersSelDlg()
    {
        mIsShowingDlg = false;
        mDealerSelDlg.SetActive(false);
    }

    /// <summary>
    /// Changing to a different dealer costs 500 chips. Fewer than 500 chips shows the no-chips
    /// dialog instead.
    /// </summary>
    public void onChangeDealer(GameObject newDealer)
    {
        LogDebug.Log("onChangeDealer: " + newDealer.name);
        onHideDealersSelDlg();

        // This compares against the button object's name, while the stored name is taken from its
        // sprite. Picking the current dealer is skipped only when those two names agree.
        if (!mDealerName.Equals(newDealer.name))
        {

            long money = mThisPlayer.getPlayerMoney();
            if (money < 500)
            {
                showNoChipsDlg("You do not have enough chips to change the Dealer!");
            }
            else
            {
                //Update the dealer info
                mDealerName = newDealer.transform.FindChild("img").gameObject.GetComponent<UI2DSprite>().sprite2D.name;

                //Load the dealer animation
                loadDealer(mDealerName);

                // For example, 2000 chips become 1500 both locally and in the synced property.
                mThisPlayer.setPlayerMoney(mThisPlayer.getPlayerMoney() - 500);
                money = mThisPlayer.getPlayerMoney();
                updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, mThisPlayer.getPlayerMoney(), PhotonNetwork.player);
                String seatTag = (String)(PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG]);
                updatePlayerStatus(seatTag, "$" + money);

                //Update dealer info
                photonView.RPC("onUpdateDealerInfo", PhotonTargets.OthersBuffered, new object[] {

                    mDealerName,
                    mDealerDealCount
                });


                //show notification
                String playerName = PhotonNetwork.player.name;
                photonView.RPC("onNotofication", PhotonTargets.Others, new object[] {

                    playerName + " has changed the Dealer!"
                });

                //Update my xp
                updateXP(Constants.XP_DEALER_CHANGE);
            }
        }
    }

    /// <summary>
    /// Loads the dealer's picture onto the table and saves the choice. An empty name takes the
    /// saved dealer, else the first one.
    /// </summary>
    private void loadDealer(String dealerName)
    {
        if (string.IsNullOrEmpty(dealerName))
        {
            dealerName = PlayerPrefs.GetString(Constants.PREF_KEY_DEALER, Constants.DEALERS[0]);
        }

        mDealerName = dealerName;
        PlayerPrefs.SetString(Constants.PREF_KEY_DEALER, dealerName);
        PlayerPrefs.Save();

        // Resources.Load returns null when no sprite exists under "dealers/<name>", and that null
        // is what gets assigned.
        mDealer.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("dealers/" + dealerName);
    }

    /// <summary>
    /// Toggles the chat flag. Afterwards, a true flag hides the panel and a false flag shows it.
    /// Showing needs this player to be seated, and it resets the unread counter.
    /// </summary>
    public void onChat()
    {
        LogDebug.Log("onChat");
        playSound(Constants.SFX_BUTTON_CLICK);
        mIsShowingChatPanel = !mIsShowingChatPanel;

        // The seated property must be set, since unboxing a missing (null) value with (bool)
        // throws.
        bool isSeatedPlayer = (bool)PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED];
        if (mIsShowingChatPanel)
        {
            mChatPanel.hide();
        }
        else
        {
            //Show chat pannel only if the player is sitting on a table
            if (isSeatedPlayer)
            {
                mChatPanel.show();
                mChatCounter = 0;
            }
        }
    }

    /// <summary>
    /// Wraps non-empty input in NGUI colour tags such as "[FF0000]hi[-]". It adds the message
    /// locally and clears the input, then sends it to Others so the sender does not get it twice.
    /// </summary>
    public void onSubmitChat()
    {
        String chat = mChatPanel.mChatInput.GetComponent<UIInput>().value;
        if (!string.IsNullOrEmpty(chat))
        {
            chat = "[" + mChatTextColor + "]" + chat + "[-]";
            onAddChat(chat, true);
            photonView.RPC("onGroupChat", PhotonTargets.Others, new object[] {
                chat
            });
        }
    }

    /// <summary>
    /// NGUI's "RRGGBB" colour code, used in chat as "[RRGGBB]text[-]".
    /// </summary>
    private String ColorToHex(Color color)
    {
        // The implicit Color to Color32 conversion scales each channel from 0..1 to 0..255, and
        // alpha is dropped. For example, Color(1, 0, 0) gives "FF0000".
        Color32 c = color;
        return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
    }

    /// <summary>
    /// Unread messages are counted, and the chat sound played, only while the panel is hidden. The
    /// indicator is refreshed with the current count on every message.
    /// </summary>
    private void onAddChat(String msg, bool isClearInput)
    {
        if (mChatPanel != null)
        {
            if (!mChatPanel.mIsVisible)
            {
                mChatCounter++;
                playSound(Constants.SFX_CHAT);
            }

            mChatPanel.addText(msg, isClearInput);
            mChatPanel.showChatIndicator(mChatCounter);
        }
    }

    /// <summary>
    /// Sends the chosen template line only while the panel is open. It goes to All, so this client
    /// shows it through the same onGroupChat RPC instead of onAddChat.
    /// </summary>
    public void onChatTemplateSelected()
    {
        LogDebug.Log("onChatTemplateSelected ");
        if (mChatPanel != null)
        {
            if (mChatPanel.mIsVisible)
            {
                string msg = mChatTemplateLabel.text;
                msg = "[" + mChatTextColor + "]" + msg + "[-]";
                photonView.RPC("onGroupChat", PhotonTargets.All, new object[] {
                     msg
                });
            }
        }
    }

    private void showNoChipsDlg(String msg)
    {
        mIsShowingDlg = true;
        UILabel lbl = mNochipsDlg.transform.FindChild("msg").GetComponent<UILabel>();
        lbl.text = msg;
        mNochipsDlg.SetActive(true);
    }
    
    public void hideNoChipsDlg()
    {
        mIsShowingDlg = false;
        mNochipsDlg.SetActive(false);
    }

    /// <summary>
    /// Each of the five gift buttons opens the gift dialog with the current balance. It records the
    /// target seat that onPurchaseGiftForSingle reads later.
    /// </summary>
    public void onPresentGiftToP1()
    {
        LogDebug.Log("onPresentGiftToP1");
        mIsShowingDlg = true;
        mGiftDlg.show(mThisPlayer.getPlayerMoney());
        mGiftingPlayerSeat = "p1";
    }

    public void onPresentGiftToP2()
    {
        LogDebug.Log("onPresentGiftToP2");
        mIsShowingDlg = true;
        mGiftDlg.show(mThisPlayer.getPlayerMoney());
        mGiftingPlayerSeat = "p2";
    }

    public void onPresentGiftToP3()
    {
        LogDebug.Log("onPresentGiftToP3");

        mIsShowingDlg = true;
        mGiftDlg.show(mThisPlayer.getPlayerMoney());
        mGiftingPlayerSeat = "p3";
    }

    public void onPresentGiftToP4()
    {
        LogDebug.Log("onPresentGiftToP4");

        mIsShowingDlg = true;
        mGiftDlg.show(mThisPlayer.getPlayerMoney());
        mGiftingPlayerSeat = "p4";
    }

    public void onPresentGiftToP5()
    {
        LogDebug.Log("onPresentGiftToP5");
        mIsShowingDlg = true;
        mGiftDlg.show(mThisPlayer.getPlayerMoney());
        mGiftingPlayerSeat = "p5";
    }

    /// <summary>
    /// Buys one gift for the seat stored in mGiftingPlayerSeat. A price equal to the balance is
    /// allowed and leaves 0. The animation is started on every client by the onPresentGift RPC.
    /// </summary>
    public void onPurchaseGiftForSingle()
    {
        mGiftDlg.hidePurchaseGiftDlg();
        mGiftDlg.hide();

        String giftName = mGiftDlg.mGiftName;
        int amount = mGiftDlg.mGiftPrice;
        long playerMoney = mThisPlayer.getPlayerMoney();

        if (amount > playerMoney)
        {
            showNoChipsDlg("You do not have enough chips to buy gifts!");
        }
        else
        {
            String giftingPlayerSeatTag = (String)(PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG]);

            playerMoney -= amount;
            mThisPlayer.setPlayerMoney(playerMoney);

            //updarte on server
            updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, playerMoney, PhotonNetwork.player);
            updatePlayerStatus(giftingPlayerSeatTag, "$" + playerMoney);

            photonView.RPC("onPresentGift", PhotonTargets.All, new object[]{
                giftingPlayerSeatTag,
                mGiftingPlayerSeat,
                giftName
            });
        }
    }

    /// <summary>
    /// Buys one gift for each active player at the table.
    /// </summary>
    public void onPurchaseGiftForAll()
    {
        mGiftDlg.hidePurchaseGiftDlg();
        mGiftDlg.hide();

        String giftName = mGiftDlg.mGiftName;
        int amount = mGiftDlg.mGiftPrice;
        int activePlayerCount = getActivePlayers().Count;
        long playerMoney = mThisPlayer.getPlayerMoney();

        // The total cost is price × active players. For example, 200 × 4 = 800 must not exceed the
        // balance.
        if (amount * activePlayerCount > playerMoney)
        {
            showNoChipsDlg("You do not have enough chips to buy the gifts!");
        }
        else
        {
            List<PhotonPlayer> players = getActivePlayers();
            String seatTag = Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG;
            String giftingPlayerSeatTag = (String)(PhotonNetwork.player.customProperties[seatTag]);

            playerMoney -= amount * activePlayerCount;
            mThisPlayer.setPlayerMoney(playerMoney);

            //updarte on server
            updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY, playerMoney, PhotonNetwork.player);
            updatePlayerStatus(giftingPlayerSeatTag, "$" + playerMoney);

            // One onPresentGift RPC is sent per recipient, so each gift animates separately on
            // every client.
            foreach (PhotonPlayer player in players)
            {

                String receivingSeatTag = (String)(player.customProperties[seatTag]);

                photonView.RPC("onPresentGift", PhotonTargets.All, new object[]{
                    giftingPlayerSeatTag,
                    receivingSeatTag,
                    giftName
                });
            }
        }
    }

    public void onGiftSelected(GameObject giftObj)
    {
        mGiftDlg.onGiftSelected(giftObj);
    }

    /// <summary>
    /// Spawns the gift sprite at the sender's gift slot at depth 8 and tracks it in mSpawnedGifts.
    /// It then tweens it linearly over 0.4 s to the receiver's slot. Both seat tags must resolve to
    /// objects with a PlayerPosition.
    /// </summary>
    public void presentGift(String fromSeatTag, String toSeatTag, String giftName)
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag(fromSeatTag);
        PlayerPosition playerPos = playerObj.GetComponent<PlayerPosition>();
        GameObject fromGiftPos = playerPos.mGiftPos;

        //Create a temp Gift dailog spinning gift and then move it to destination
        GameObject spawnedGift = NGUITools.AddChild(fromGiftPos, mGiftPrefab);
        spawnedGift.transform.position = fromGiftPos.transform.position;

        //Depth this this on top of everything else
        spawnedGift.GetComponent<UISprite>().spriteName = giftName;
        spawnedGift.GetComponent<UISprite>().depth = 8;

        mSpawnedGifts.Add(spawnedGift);

        //Animate this gift to receiving player
        GameObject toObj = GameObject.FindGameObjectWithTag(toSeatTag);
        PlayerPosition toPlayerPos = toObj.GetComponent<PlayerPosition>();
        GameObject toGiftPos = toPlayerPos.mGiftPos;

        Gift gift = new Gift();
        gift.giftName = giftName;
        gift.toSeatTag = toSeatTag;
        gift.giftObj = spawnedGift;

        // When the tween finishes, HOTween calls onGiftAnimComplete by message on this gameObject,
        // passing the Gift. DontRequireReceiver means no error is raised if that method is
        // missing.
        HOTween.To(spawnedGift.transform,
                    0.4f,
                    new TweenParms().Prop("position", toGiftPos.transform.position)
                                    .Ease(EaseType.Linear).OnComplete(gameObject, "onGiftAnimComplete", gift, SendMessageOptions.DontRequireReceiver)
        );

        //Show the gift pane
        toPlayerPos.mGiftPos.SetActive(true);
        
    }

    /// <summary>
    /// Puts the gift's sprite into the receiver's gift pane, which presentGift already activated.
    /// It then destroys the moving copy.
    /// </summary>
    public void onGiftAnimComplete(Gift gift)
    {
        GameObject toObj = GameObject.FindGameObjectWithTag(gift.toSeatTag);
        PlayerPosition toPlayerPos = toObj.GetComponent<PlayerPosition>();

        toPlayerPos.mGiftPos.GetComponent<UISprite>().spriteName = gift.giftName;
        toPlayerPos.mGiftPos.GetComponent<UISprite>().depth = 8;

        NGUITools.DestroyImmediate(gift.giftObj);
    }



    public void onSettings()
    {
        playSound(Constants.SFX_BUTTON_CLICK);

        if (mSettingsPanel.mIsVisible)
        {
            mSettingsPanel.hide();
        }
        else
        {
            mSettingsPanel.show();
        }
    }

    public void onHelp()
    {
        playSound(Constants.SFX_BUTTON_CLICK);
        mIsShowingDlg = true;
        mSettingsPanel.hide();
        mHelpDlg.SetActive(true);
    }

    public void onHideHelp()
    {
        mIsShowingDlg = false;
        mHelpDlg.SetActive(false);
    }

    /// <summary>
    /// The setting is taken from the toggle's current value and saved as 1 or 0.
    /// </summary>
    public void onToggleSound()
    {
        playSound(Constants.SFX_BUTTON_CLICK);
        mIsSoundEnabled = mSoundToggle.value;
        LogDebug.Log("Sound: " + mIsSoundEnabled);
        PlayerPrefs.SetInt(Constants.PREF_IS_SOUND_ENABLED, mIsSoundEnabled ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void onShowTableRules()
    {
        playSound(Constants.SFX_BUTTON_CLICK);
        showTableProperties();
    }

    /// <summary>
    /// For a seated player who is not a guest, each of the five seats without a seated player is
    /// cleared and shows an invite icon. Each seat tag must have an object, since the lookup result
    /// is not checked here.
    /// </summary>
    private void showInviteFriendsIcon()
    {
        //Cannot send invites for guests
        if(!mIsGuest && mIsSeated)
        {
            String[] seats = new String[]
            {
                "p1",
                "p2",
                "p3",
                "p4",
                "p5"
            };

            List<PhotonPlayer> seatedPlayers = getSeatedPlayers();
            List<String> seatTags = new List<string>();

            foreach(PhotonPlayer player in seatedPlayers)
            {
                seatTags.Add((String)(player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG]));
            }

            foreach(String seat in seats)
            {
                if(!seatTags.Contains(seat))
                {
                    clearOfflineSeat(seat);
                    GameObject seatedPlayer = GameObject.FindGameObjectWithTag(seat);
                    PlayerPosition pos = seatedPlayer.GetComponent<PlayerPosition>();
                    pos.mInviteFriends.SetActive(true);
                }
            }


        }
    }
}
