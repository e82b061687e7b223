/**************************************************
 * @file GamePlayScriptM.cs
 *
 * @brief The master controller file for Gameplay
 *        scene. Contains all game logic for the
 *        Teenzpatti gameplay
 *
 **************************************************/

using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Holoville.HOTween;
using UnityEngine;


/**
 *  @brief The GamePlayScriptM(aster) class handles all the multiplayer logic.
 */
public partial class GamePlayScriptM : Photon.MonoBehaviour {

    /// <summary>
    /// Public so Unity serializes these and they can be assigned in the inspector; nothing in this
    /// class assigns them. Start uses mNotificationLabel, mLeaderboardBtn and mSoundToggle without
    /// a null check, so those must be set before the scene runs.
    /// </summary>
    public GameObject[] mSeats;
    public UILabel mStatusLabel;
    public GameObject mNotificationLabel;
    public UILabel mChatTemplateLabel;
    public GameObject mTimerUI;
    public GameObject mControls;
    public GameObject mChipPrefab;
    public GameObject mChipDest;
    public GameObject mBetDisplay;
    public GameObject mSideShowDlg;
    public GameObject mSideShowRejectDlg;
    public GameObject mControlsHideTarget;
    public GameObject mControlsShowTarget;
    public GameObject mMyWinAnimator;
    public GameObject mQuitDlg;
    public GameObject mSeeCardsButton;
    public GameObject mChipsKartDlg;
    public GameObject mDealerSelDlg;
    public GameObject mIAPResultDlg;
    public GameObject mNochipsDlg;
    public GameObject mDealer;
	public GameObject mGiftPrefab;
    public GameObject mInviteNotification;
    public GameObject mHelpDlg;
    public GameObject mLeaderboardBtn;
    public UIToggle mSoundToggle;
    public UILabel mRoomNameLabel;
    public GameObject mSpinner;
    public UILabel mXPValue;
    public UILabel mLevelValue;
    public UILabel mWinsValue;

	/// <summary>
	/// Start fills these with GetComponent on this same GameObject, so each dialog or panel
	/// component must sit on the object that carries this script.
	/// </summary>
	private ProgressDlg mProgressDlg;
	private NotificationDlg mNotificationDlg;
    private UserProfileDlg mUserProfileDlg;
    private DealerInfoDlg mDealerInfoDlg;
	private GiftDlg mGiftDlg;
    private LevelUpDlg mLevelUpDlg;
    private InviteDlg mInviteDlg;
    private Leaderboard mLeaderboard;
    private ChatPanel mChatPanel;
    private SettingsPanel mSettingsPanel;
    private AdHelper mAdHelper;

    private LabelEx mBoardNotification;

    /// <summary>
    /// Set by loadTableProperties from PlayerPrefs. The master sends mBootAmountUI, cast to int,
    /// together with the pot limit, max bet and table flags to each player who joins.
    /// </summary>
    private long mBootAmount;
    private long mBootAmountUI;
    private long mPotLimit;
    private float mPlayerTimer;
    private int mMaxBet;
    private int mMaxBlinds;
    private int mBlindStake;
    private int mSeenStake;
    private int mCurrentStake;

    private bool mIsNoLimitTable;
    private bool mIsFastTable;
    /// <summary>
    /// Read on resume from a pause: the turn timer is only drained while it is this client's turn
    /// in a running game.
    /// </summary>
    private bool mIsMyTurn;
    private bool mIsSideShowEnabled;
    private bool mIsSideShowRequested;
    private bool mShouldQuitScene;
	private bool misPreparingForNewGame;
	/// <summary>
	/// When true, the back key closes every dialog instead of opening the quit dialog. initPhoton
	/// sets it while the progress dialog is up.
	/// </summary>
	private bool mIsShowingDlg;

    /// <summary>
    /// Both hold Time.realtimeSinceStartup in seconds, taken on pause and on resume. Their
    /// difference is used to drain the turn timer.
    /// </summary>
    private float mTimeDuringPause;
    private float mTimeNow;

    private WebClient mWebClient;
    private SoundManager mSoundMgr;

    /// <summary>
    /// Starts as true and is replaced in Start by the stored preference. playSound checks it before
    /// each sound.
    /// </summary>
    private bool mIsSoundEnabled = true;

	private Gamer mThisPlayer;
	private ExitGames.Client.Photon.Hashtable mCustProperties;
    private string mDealerName;

    private string mGiftingPlayerSeat;
    private string mChatTextColor;
    private int mChatCounter;

	private bool mIsInvitingFriends;

    private string REMOVE_ADS_SKU_ANDROID = "remove.ads";

    private int MAX_GAME_PLAY_TIME = 30;


    /// <summary>
    /// Maps seat names to the tag strings p1 to p5. The seat-tag custom property is passed straight
    /// to FindGameObjectWithTag below, so it must hold a tag that exists in the scene.
    /// </summary>
    private Dictionary<string, string> mSeatToTagMap = new Dictionary<string, string>()
    {
        {"seat_top_right", "p1"}, {"seat_lower_right", "p2"}, {"seat_front", "p3"}, {"seat_lower_left", "p4"}, {"seat_top_left", "p5"}
    };

    /// <summary>
    /// Chat text colour for each seat tag, so the messages from one seat all share one colour.
    /// </summary>
    private Dictionary<string, Color> mSeatToChatTxtColorMap = new Dictionary<string, Color>()
    {
        {"p1", Color.yellow}, {"p2", Color.cyan}, {"p3", Color.green}, {"p4", Color.magenta}, {"p5", Color.red}
    };

    /// <summary>
    /// Links each seat tag to one of the Constants dealer seat positions.
    /// </summary>
    private Dictionary<string, int> mSeatTagToPosMap = new Dictionary<string, int>()
    {
        {"p1", Constants.SEAT_DEALER_TOP_RIGHT}, {"p2", Constants.SEAT_DEALER_LOWER_RIGHT}, {"p3", Constants.SEAT_DEALER_FRONT}, {"p4", Constants.SEAT_DEALER_LOWER_LEFT},
        {"p5", Constants.SEAT_DEALER_TOP_LEFT}
    };

    /// <summary>
    /// Holds seat tags. OnMasterClientSwitched refills it with Add after Clear, and the disconnect
    /// handler removes entries one at a time.
    /// </summary>
    private List<string> mOccupiedSeats = new List<string>();
    private List<GameObject> mSpawnedChips = new List<GameObject>();

	private List<GameObject> mSpawnedGifts = new List<GameObject>();

    private List<GameObject> mCards = new List<GameObject>();
    private List<GameObject> mDealtCards = new List<GameObject>();
    private List<GameObject> mDealtCardsForOthers = new List<GameObject>();

	private List<Invitation> mInvitations = new List<Invitation>();

	private List<Gamer> mNWPlayers = new List<Gamer>();
	private List<Gamer> mOnBoardPlayers = new List<Gamer>();

	private int mTimer;
	private int mSecs;
	private int mDealerDealCount = 1;
	private int mLastDealingPlayerSeatpos = -1;
	private int mTempTimer = -1;

    private bool mIsShowingChatPanel = true;
    private bool mIsSeated;
    private bool mIsGameStarted;
    private bool mIsTimerStarted;
    private bool mIsShowPlayTimer;
    private bool mIsGuest;

    /// <summary>
    /// The player whose turn it is. The disconnect handler compares IDs with it to tell whether the
    /// leaving player held the turn.
    /// </summary>
    private PhotonPlayer mCurrentPlayer;
    private PhotonPlayer mSideShowReqPlayer;
    private PhotonPlayer mSideShowRequestee;

    private PhotonPlayer mPreviousPlayer;

    /// <summary>
    /// Subscribes to static events. OnDisable removes the same handlers, so a disabled or destroyed
    /// controller drops off both invocation lists.
    /// </summary>
    private void OnEnable()
    {
        GoogleIAB.NotificationReceived += onAndroidNotificationRecvd;
        Spinner.OnFreeChipSpinComplete += onFreeChipsSpinComplete;
    }

    private void OnDisable()
    {
        GoogleIAB.NotificationReceived -= onAndroidNotificationRecvd;
        Spinner.OnFreeChipSpinComplete -= onFreeChipsSpinComplete;
    }

    /// <summary>
    /// The one path for sound effects in this class. When sound is off, the call is dropped before
    /// it reaches SoundManager.
    /// </summary>
    private void playSound(int whichSound)
    {
        if (mIsSoundEnabled)
        {
            mSoundMgr.playSound(whichSound);
        }
    }

	/// <summary>
	/// The order matters. Components and scene objects are looked up first, because initPhoton
	/// needs mProgressDlg and OnConnectedToPhoton later reads mThisPlayer. The deck is read only
	/// after DeckManager.initialize has run.
	/// </summary>
	private void Start () {

        mProgressDlg = GetComponent<ProgressDlg>();
		mNotificationDlg = GetComponent <NotificationDlg>();
        mUserProfileDlg = GetComponent<UserProfileDlg>();
        mDealerInfoDlg = GetComponent<DealerInfoDlg>();
        mChatPanel = GetComponent<ChatPanel>();
        mGiftDlg = GetComponent<GiftDlg>();
        mSettingsPanel = GetComponent<SettingsPanel>();
        mLevelUpDlg = GetComponent<LevelUpDlg>();
        mInviteDlg = GetComponent<InviteDlg>();
        mLeaderboard = GetComponent<Leaderboard>();

		mBoardNotification = mNotificationLabel.GetComponent<LabelEx>();
		// GameObject.Find returns null when no object has that name. The "WebClient", "AudioClips"
		// and "Player" objects must therefore exist, or GetComponent throws here.
		mWebClient = GameObject.Find("WebClient").GetComponent<WebClient>();
        mSoundMgr = GameObject.Find("AudioClips").GetComponent<SoundManager>();

        // Defaults to 0, meaning not a guest. Guests cannot see the leaderboard button, and
        // OnJoinedLobby always sends them to a random room.
        mIsGuest = PlayerPrefs.GetInt(Constants.PREF_KEY_IS_GUEST, 0) == 1 ? true : false;
		mLeaderboardBtn.SetActive(!mIsGuest);

        mThisPlayer = GameObject.Find("Player").GetComponent<Gamer>();

		// Not silent, so the "Connecting ..." dialog shows and mIsShowingDlg turns true. A back
		// press during connection then closes dialogs rather than asking to quit.
		initPhoton(false);

        HOTween.Init(false, true, false);
        GetComponent<DeckManager>().initialize();

        mCards = DeckManager.Instance.CardDeck;

        // Keeps the device screen on for the whole match.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Defaults to 1, meaning sound on, when no preference was ever saved. The toggle is synced
        // so the UI matches the flag.
        mIsSoundEnabled = PlayerPrefs.GetInt(Constants.PREF_IS_SOUND_ENABLED, 1) == 1 ? true : false;
        mSoundToggle.value = mIsSoundEnabled;

        // The continuous-win counter is reset to zero each time this scene starts.
        PlayerPrefs.SetInt("contWinCount", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Looks up the "GoogleIAB" object by name on every call and forwards the active or inactive
    /// state to it.
    /// </summary>
    private void setAppState(bool isActive)
    {
        GoogleIAB googleIAB = GameObject.Find("GoogleIAB").GetComponent<GoogleIAB>();
        googleIAB.setAppState(isActive);
    }

    private void testSort()
	{
		List<int> lst = new List<int>();
		lst.Add(1);	lst.Add(4);	lst.Add(0);	lst.Add(3);	lst.Add(5);	lst.Add(2);
		// tmpLst refers to the same list as lst, not a copy, so Sort reorders lst itself.
		List<int> tmpLst = lst;

		int resValue = 6;
		tmpLst.Sort(new sorter());
        // BinarySearch uses the default int comparer, not sorter. For a value not in the list it
        // returns a negative number, the bitwise complement of the insertion index.
        int resIndex = tmpLst.BinarySearch(resValue);
		LogDebug.Log("ResIndex: " + resIndex);
	}

    /// <summary>
    /// Builds two throwaway Gamer components on new GameObjects, gives them hands in the
    /// colon-separated card form that getCardsObjFromString reads, and logs the name TeenPatti
    /// returns as the highest hand.
    /// </summary>
    private void test() {
        string p1Str = "AS:AD:7C";
        string p2Str = "JD:JS:2S";

        GameObject player1O = new GameObject();
        GameObject player2O = new GameObject();

        Gamer p1 = player1O.AddComponent<Gamer>();
        p1.mName = "g1";
        p1.setCards(getCardsObjFromString(p1Str));

        Gamer p2 = player2O.AddComponent<Gamer>();
        p2.mName = "g2";
        p2.setCards(getCardsObjFromString(p2Str));

        List<Gamer> lstGamers = new List<Gamer>();
        lstGamers.Add(p1);
        lstGamers.Add(p2);

        TeenPatti teenPatti = new TeenPatti();
        Gamer winner = teenPatti.getHighestCardGamer(lstGamers);
        LogDebug.Log("Winner: " + winner.mName);
    }

    /// <summary>
    /// Fallback values apply when a key was never saved: boot 2, pot limit "4096", max bet 256 and
    /// max blinds 4. The two table flags fall back to off.
    /// </summary>
    private void loadTableProperties()
    {
        mBootAmount = PlayerPrefs.GetInt(Constants.PREF_KEY_BOOT_AMOUNT, 2);
        mBootAmountUI = mBootAmount;

        string potLimitStr = PlayerPrefs.GetString(Constants.PREF_KEY_POT_LIMIT, "4096");
        // The pot limit is stored as a string and parsed with long.Parse, which throws on text
        // that is not a number.
        mPotLimit = long.Parse(potLimitStr);

        mMaxBet = PlayerPrefs.GetInt(Constants.PREF_KEY_MAX_BET, 256);
        mIsNoLimitTable = PlayerPrefs.GetInt(Constants.PREF_KEY_IS_NO_LIMIT_TABLE) == 1 ? true : false;
        mIsFastTable = PlayerPrefs.GetInt(Constants.PREF_KEY_IS_FAST_TABLE) == 1 ? true : false;
        mMaxBlinds = PlayerPrefs.GetInt(Constants.PREF_KEY_MAX_BLINDS, 4);

        // The blind stake equals the boot and the seen stake is twice that. For example, boot 2
        // gives blind 2 and seen 4.
        mBlindStake = (int)mBootAmount;
        mSeenStake = mBlindStake*2;
    }

    /// <summary>
    /// Runs every frame. The play timer display is refreshed only while mIsShowPlayTimer is set.
    /// </summary>
    private void Update () {

        if (mIsShowPlayTimer) {
            showPlayTimer ();
        }

        // Unity reports the Android back button as KeyCode.Escape. In a room it goes through the
        // dialog logic in onBackPressed; elsewhere the client disconnects if connected and returns
        // to PostLoginScene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            LogDebug.Log("onBackPressed......");
            playSound(Constants.SFX_BUTTON_CLICK);
            if (PhotonNetwork.inRoom)
            {
                onBackPressed();
            }
            else
            {
                if (PhotonNetwork.connected)
                {
                    PhotonNetwork.Disconnect();
                }
                Application.LoadLevel("PostLoginScene");
            }
        }
    }

    /// <summary>
    /// Each gain or loss of focus is forwarded to GoogleIAB. On regaining focus it also checks for
    /// pending notifications.
    /// </summary>
    private void OnApplicationFocus(bool isFocused)
    {
        setAppState(isFocused);

        if (isFocused)
        {
            GoogleIAB googleIAB = GameObject.Find("GoogleIAB").GetComponent<GoogleIAB>();
            googleIAB.checkForNotifications();
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        LogDebug.Log("GAME PAUSED: " + isPaused);

		// Returns before any other step, so leaving the app to invite friends does not leave the
		// room, pass on the master role or record a pause time.
		if(mIsInvitingFriends)
		{
			return;
		}

        if (PhotonNetwork.connected && isPaused)
        {
            // When alone in the room there is nobody to hand over to, so the client leaves,
            // disconnects and reloads GameScene.
            if (PhotonNetwork.playerList.Length == 1)
            {
                PhotonNetwork.LeaveRoom();
                PhotonNetwork.Disconnect();
                Application.LoadLevel("GameScene");
            }
            else
            {
                // The flag is read before switchMasterClient runs, so the RPC carries the role the
                // pausing player held. Only a pausing master hands over the role and sends the
                // RPC.
                bool isMasterClient = PhotonNetwork.player.isMasterClient;
                if (isMasterClient)
                {
                    switchMasterClient();
                    photonView.RPC("onPlayerPause", PhotonTargets.Others, PhotonNetwork.player, isMasterClient);
                    // Sends the queued RPC now instead of waiting for the next network update,
                    // which a suspended app may not get.
                    PhotonNetwork.SendOutgoingCommands();
                }
            }
        }

        // Guests skip the app-state and notification calls to GoogleIAB on pause and resume.
        if (!mIsGuest)
        {
            setAppState(!isPaused);

            if (!isPaused)
            {
                GoogleIAB googleIAB = GameObject.Find("GoogleIAB").GetComponent<GoogleIAB>();
                googleIAB.checkForNotifications();
            }
        }

        if (PhotonNetwork.inRoom)
        {
            if (isPaused)
            {
                mTimeDuringPause = Time.realtimeSinceStartup;
                LogDebug.Log("PAUSED TIME: " + mTimeDuringPause);
            }
            else
            {
                mTimeNow = Time.realtimeSinceStartup;
                LogDebug.Log("RESUME TIME: " + mTimeNow);
                // On resume, the turn timer loses 0.033 of its fill per second paused, which
                // empties a full timer in about 30 seconds. For example, 10 seconds away at fill
                // 0.9 gives 0.9 − 0.33 = 0.57.
                if (mIsGameStarted && mIsMyTurn)
                {
                    float fillAmountPerSec = 0.033f;
                    float diff = mTimeNow - mTimeDuringPause;

                    diff *= fillAmountPerSec;

                    float timerUIFill = mTimerUI.GetComponent<UISprite>().fillAmount;
                    timerUIFill -= diff;

                    mTimerUI.GetComponent<UISprite>().fillAmount = timerUIFill;
                }
            }
        }
    }

    /// <summary>
    /// Hands the master role to the first non-local entry in playerList. If this client is alone,
    /// nothing changes.
    /// </summary>
    private void switchMasterClient()
    {
        foreach (PhotonPlayer pp in PhotonNetwork.playerList)
        {
            if (!pp.isLocal)
            {
                PhotonNetwork.SetMasterClient(pp);
                break;
            }
        }
    }

    /// <summary>
    /// Priority order: first the gift purchase sub-dialog, then every flagged dialog at once, then
    /// the quit dialog. Each hide method is called whether or not its dialog is open, so each must
    /// accept an already hidden dialog.
    /// </summary>
    public void onBackPressed()
    {
		if(mGiftDlg.mIsShowingPurchaseDlg)
		{
			mGiftDlg.hidePurchaseGiftDlg();
			return;
		}

        if (mIsShowingDlg)
        {
            mIsShowingDlg = false;

            onHideChipsKart();
            onHideIAPResultDlg();
            onHideDealerInfo();
            onHideDealersSelDlg();
            onHideProfileDlg();
            mGiftDlg.hide();
            onQuitGameNO();
            hideTableRulesDlg();
            hideInviteDlg();
			hideLeaderboard();
            onHideHelp();
            onHideLevelUpDlg();
			hideInviteDlg();
            return;
        }

        showQuitDlg();
    }

    /// <summary>
    /// Only logs the event; the content and type are not read.
    /// </summary>
    private void onPhotonEvent(byte eventCode, System.Object content, int type)
    {
        Debug.Log("onPhotonEvent!!!!!!");
    }

    /// <summary>
    /// Closes the same set of dialogs as the back key, though not the invite dialog or leaderboard,
    /// so the error notice appears over a bare table.
    /// </summary>
    private void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        LogDebug.Log("Failed To Connect To Photon: " + cause.ToString());
        mShouldQuitScene = true;

        mProgressDlg.hide();

        mIsShowingDlg = false;

        onHideChipsKart();
        onHideIAPResultDlg();
        onHideDealerInfo();
        onHideDealersSelDlg();
        onHideProfileDlg();
        mGiftDlg.hide();
        onQuitGameNO();
        hideTableRulesDlg();

        mNotificationDlg.show("Error", "Could not connect to the server, try again!");
    }

    /// <summary>
    /// Runs the same teardown and error message as a failed first connect, for a connection that
    /// drops later.
    /// </summary>
    private void OnConnectionFail(DisconnectCause cause)
    {
        LogDebug.Log("Connection Fail: " + cause.ToString());
        mShouldQuitScene = true;


        mProgressDlg.hide();

        mIsShowingDlg = false;

        onHideChipsKart();
        onHideIAPResultDlg();
        onHideDealerInfo();
        onHideDealersSelDlg();
        onHideProfileDlg();
        mGiftDlg.hide();
        onQuitGameNO();
        hideTableRulesDlg();

        mNotificationDlg.show("Error", "Could not connect to the server, try again!");
    }

    private void OnDisconnectedFromPhoton()
    {
    }

    /// <summary>
    /// Allows up to 15 resends before Photon gives up on the connection. Setting playerName here is
    /// what makes player.name readable on other clients, as in the "left while dealing" notice.
    /// </summary>
    private void OnConnectedToPhoton()
    {
        LogDebug.Log("Connected to Photon");
        mProgressDlg.setMessage("Joining Room ...");

        PhotonNetwork.MaxResendsBeforeDisconnect = 15;
        PhotonNetwork.playerName = mThisPlayer.mName;
    }

    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        LogDebug.Log("OnPhotonPlayerConnected");
        LogDebug.Log("Count: " + PhotonNetwork.playerList.Length);

        // Only the master answers a joiner. It sends the joiner who the master is and the table
        // rules this master loaded, so every seat plays with the same stakes.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("onKnowYourMaster", player, PhotonNetwork.player);
            photonView.RPC("onSetTableProperties", player, (int)mBootAmountUI, mPotLimit, mMaxBet, mIsNoLimitTable, mIsFastTable);
        }
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        LogDebug.Log("OnPhotonPlayerDisConnected " + player.name);

        // Expects every player to carry this flag as a bool; the cast needs a stored bool value.
        bool isCardDealing = (bool)player.customProperties[Constants.PHOTON_CUST_PROP_KEY_IS_DEALING_CARDS];
        LogDebug.Log("IS DEALING: " + isCardDealing);
        if (isCardDealing)
        {
            // A deal cut short cannot finish, so this client's coroutines, including any dealing
            // animation, are stopped and the loose cards are cleared. Only the master schedules
            // the restart, by method name after 3 seconds and only if at least two players remain.
            StopAllCoroutines();
            string notiText = player.name + " left while dealing, starting the game again!";
            mBoardNotification.setText(notiText);
            clearDanglingCards();

            if (PhotonNetwork.isMasterClient)
            {
                if (PhotonNetwork.playerList.Length > 1)
                {
                    LogDebug.Log("$$$$$$$$$$$$$$$$$$$$");
                    Invoke("newGameStartTimer", 3);
                }
                else
                {
                    mBoardNotification.setText("Waiting");
                }
            }
        }

        // Read before the flags below are reset, so wasOnBoard keeps the leaver's seated state
        // from before the reset.
        bool wasOnBoard = (bool)player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED];
        LogDebug.Log("DISCONNECTED, wasOnboard =  " + wasOnBoard);
        // The leaving player is marked packed, off board, not having seen cards and not seated.
        // Active-player counts after this point therefore exclude them.
        updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED, true, player);
        updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD, false, player);
        updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS, false, player);
        updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED, false, player);

        // Every client clears the vacated seat and hides its gift slot, not only the master.
        string seatTag = (string)player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
        if (!string.IsNullOrEmpty(seatTag))
        {
            clearOfflineSeat(seatTag);

            GameObject go = GameObject.FindGameObjectWithTag(seatTag);
            if (go != null)
            {
                PlayerPosition pPos = go.GetComponent<PlayerPosition>();
                pPos.mGiftPos.SetActive(false);
            }
        }

        // Only the master keeps mOccupiedSeats. OnMasterClientSwitched rebuilds it on whichever
        // client takes over.
        if (PhotonNetwork.isMasterClient)
        {
            string key = Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG;

            if (player.customProperties.ContainsKey(key))
            {
                string seat = (string)player.customProperties[key];
                if (mOccupiedSeats.Contains(seat))
                {
                    mOccupiedSeats.Remove(seat);
                }
            }
        }

        // If one active player is left in a running game, that player wins. Only the master sends
        // onAnnounceWinner to all clients, so the winner is announced once, with the boot amount.
        if (getActivePlayersCount() == 1 && mIsGameStarted)
        {
            LogDebug.Log("HERE 1");
            mSeeCardsButton.SetActive(false);
            hideControls();
            hidePlayTimer();

            PhotonPlayer winner = getActivePlayers()[0];
            string sTag = (string)winner.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];

            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("onAnnounceWinner", PhotonTargets.All, winner, sTag, mBootAmount);
            }

            mTimerUI.SetActive(false);
        }
        else if (wasOnBoard && mIsGameStarted && mCurrentPlayer != null && mCurrentPlayer.ID == player.ID)
        {
            LogDebug.Log("HERE 2");
            hideControls();
            photonView.RPC("onEndPlayTimer", PhotonTargets.All);
            PhotonPlayer previousPlayer = getPreviousPlayer(player);
            photonView.RPC("onTurnOver", PhotonTargets.All, previousPlayer);
        }

        // Move the cards back and empty the seat
        if (wasOnBoard)
        {
            movebackCards(player);

            if (!string.IsNullOrEmpty(seatTag))
            {

                GameObject go1 = GameObject.FindGameObjectWithTag(seatTag);
                if (go1 != null)
                {
                    PlayerPosition pPos = go1.GetComponent<PlayerPosition>();
                    if (pPos != null)
                    {
                        // Resets the win animation to its first frame before hiding it, so a later
                        // win starts playing from the beginning.
                        pPos.mWinAnimator.GetComponent<UISpriteAnimation>().ResetToBeginning();
                        pPos.mWinAnimator.SetActive(false);
                        pPos.clearCards();
						pPos.mGiftPos.SetActive(false);
                    }
                }

                deHighlightSeat(seatTag);
            }
        }

        // Alone in the room: all coroutines stop, this client's own cards go back if any were
        // dealt, its seat visuals are cleared and the table shows "Waiting...".
        if (PhotonNetwork.playerList.Length == 1)
        {
            StopAllCoroutines();

            string crdStr = (string)PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS];
            if (!string.IsNullOrEmpty(crdStr))
            {
                movebackCards(PhotonNetwork.player);
            }

            string sTag = (string)PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
            if (!string.IsNullOrEmpty(sTag))
            {
                GameObject go2 = GameObject.FindGameObjectWithTag(sTag);
                if (go2 != null)
                {
                    PlayerPosition pPos = go2.GetComponent<PlayerPosition>();
                    if (pPos != null)
                    {
                        pPos.mWinAnimator.GetComponent<UISpriteAnimation>().ResetToBeginning();
                        pPos.mWinAnimator.SetActive(false);
                        pPos.clearCards();
                    }
                }
            }

            mSeeCardsButton.SetActive(false);
            mBoardNotification.setText("Waiting...");
        }

        PhotonPlayer[] arrPlayers = PhotonNetwork.playerList;
        // NOW Start new game according to the number of players onBoard
        if (getActivePlayersCount() == 0 && arrPlayers.Length >= 2)
        {
            int onBoardCount = 0;
            // Players without a seat tag are skipped, so every seated player is counted.
            for (int ctr = 0; ctr < arrPlayers.Length; ctr++)
            {
                PhotonPlayer pPlayer = arrPlayers[ctr];
                string seat = (string)pPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
                if (string.IsNullOrEmpty(seat))
                {
                    continue;
                }
                onBoardCount++;
            }

            // Needs at least two seated players. Only the master schedules the start, after a 3
            // second delay.
            if (onBoardCount >= 2)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    Invoke("newGameStartTimer", 3);
                }
            }
        }
    }

    private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        LogDebug.Log("OnMasterClientSwitched, master: " + newMasterClient.ID);
        PhotonPlayer[] arrPlayers = PhotonNetwork.playerList;

        // The new master rebuilds the seat list from each player's seat-tag property. Clearing
        // first means seats copied from earlier state do not appear twice.
        if (PhotonNetwork.isMasterClient)
        {
            // add seated player info
            mOccupiedSeats.Clear();
            foreach (PhotonPlayer player in arrPlayers)
            {
                string key = Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG;
                if (player.customProperties.ContainsKey(key))
                {
                    string seatTag = (string)player.customProperties[key];
                    mOccupiedSeats.Add(seatTag);
                }
            }
        }

        // A master switch that leaves a single player in the room puts the table back into its
        // waiting state.
        if (arrPlayers.Length == 1)
        {
            mBoardNotification.setText("Waiting...");
        }
    }

    private void OnJoinedLobby()
    {
        LogDebug.Log("OnJoinedLobby");

        // Guests always join a random room. Other players take a pending invitation first, then a
        // private table, and otherwise a random room.
        if (mIsGuest)
        {
            connectToRandomRoom();
        }
        else
        {

			bool isOnInvitation = PlayerPrefs.GetInt(Constants.PREF_KEY_IS_ON_INVITATION, 0)==1 ? true : false;
			LogDebug.Log("isOnInvitation: " + isOnInvitation);
            if (isOnInvitation)
            {
				
                string invitedRoom = PlayerPrefs.GetString(Constants.PREF_KEY_INVITED_ROOM);
				LogDebug.Log("isOnInvitation: " + invitedRoom);
				connectToInvitedRoom(invitedRoom);
			}
			else
			{
				bool isPrivateTable = PlayerPrefs.GetInt(Constants.PREF_KEY_IS_PRIVATE_TABLE,0) == 1 ? true : false;
				if(isPrivateTable)
				{
					// Unity's int Random.Range leaves out the maximum, so the suffix lies in the
					// range 111 to 9998.
					string roomID = mThisPlayer.mServerID + Random.Range(111,9999);
					createPrivateRoom(roomID);
				}else{
					connectToRandomRoom();
				}
			}
        }
    }

    /// <summary>
    /// Connects to Photon; OnJoinedLobby then picks the room. isSilent skips the progress dialog,
    /// which OnJoinedRoom hides again.
    /// </summary>
    private void initPhoton(bool isSilent)
    {
        if (!isSilent)
        {
            mIsShowingDlg = true;
            mProgressDlg.show("Connecting ...");
        }

        if (!PhotonNetwork.connected)
        {
            // Connects only when not already connected. If already connected, this call only shows
            // the dialog.
            PhotonNetwork.ConnectUsingSettings("1.0");
        }
    }

    private void connectToRandomRoom()
    {
        LogDebug.Log("connectToRandomRoom");
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// No open room was found, so a new visible one is created for the five seats. The server
    /// names it.
    /// </summary>
    private void connectToOrCreateRoom()
    {
        LogDebug.Log("connectToOrCreateRoom");
        // Up to five players, one for each seat tag in the maps above.
        PhotonNetwork.CreateRoom(null, new RoomOptions() { maxPlayers = 5, isVisible = true }, TypedLobby.Default);
    }

    /// <summary>
    /// The invitation flag is cleared once used, so the next table opens the usual way.
    /// </summary>
    private void connectToInvitedRoom(string room)
    {
        LogDebug.Log("connectToInvitedRoom: " + room);
        // Saved before joining, so the flag is already cleared even if the join fails.
        PlayerPrefs.SetInt(Constants.PREF_KEY_IS_ON_INVITATION, 0);
        PlayerPrefs.Save();
        PhotonNetwork.JoinRoom(room);
    }

    /// <summary>
    /// An invisible room: random joins never find it, invited friends join it by name.
    /// </summary>
    private void createPrivateRoom(string roomID)
    {
        LogDebug.Log("createPrivateRoom: " + roomID);
        // Also limited to five players. Its name is the ID built in OnJoinedLobby, so the room can
        // be joined by name.
        PhotonNetwork.CreateRoom(roomID, new RoomOptions() { maxPlayers = 5, isVisible = false }, TypedLobby.Default);
    }
}
