/*
 * Gathers the game's shared fixed values in one static class: saved-preference keys, server
 * endpoint paths and JSON field names, network room property keys, request and sound ids, theme
 * and asset names, and the tables for table stakes, experience levels, gifts and in-app items.
 * Other classes read these members by name, for example DealerInfoDlg looks up a dealer's display
 * name in DEALER_SPRITE_TO_NAME_MAP. Only two things are built rather than written out: the
 * chained seat indices and the seat tag table, which the static constructor fills when the class
 * is first used. The const members are fixed at compile time, while the static fields further down
 * are ordinary fields that any code can read and also reassign.
 */
using System;
using System.Collections.Generic;
using System.Collections;

/**
 * Constants CS.
 */
public class Constants {

    //Pref keys
    public const string PREF_KEY_IS_DEV_REGISTERED = "isDevRegistered";
    /// <summary>
    /// Keys for locally saved values; changing one of these strings leaves anything already stored
    /// under the old key unread.
    /// </summary>
    public const string PREF_KEY_IS_SOUND_ENABLED = "isd";
    public const string PREF_KEY_IS_FROM_POST_SCENE = "isFromPostScene";
    //public Access member
    public const string GCM_SENDER_ID = "YOUR_GCM_SENDER_ID";

    //www callback
    public const int WWW_REQ_LOGIN = 1;
    /// <summary>
    /// Request ids run from 1 to 8 with no gaps and no repeats; a new request needs a number not
    /// yet used, since two requests sharing an id cannot be told apart by value.
    /// </summary>
    public const int WWW_REQ_GET_USER = 2;
    public const int WWW_REQ_REG_DEVICE = 3;
    public const int WWW_REQ_UPDATE_GAME_STAT = 4;
    public const int WWW_REQ_LOGOUT = 5;
    public const int WWW_REQ_GET_FRIENDS = 6;
    public const int WWW_REQ_JOIN_TABLE = 7;
    public const int WWW_REQ_GET_LEADERBOARD = 8;

    //Random credit
    public const int MAX_BONUS_CREDITS = 10000;
    /// <summary>
    /// Bounds of the random bonus, 500 up to 10000 credits; MIN must stay below MAX for the range
    /// between them to be non-empty.
    /// </summary>
    public const int MIN_BONUS_CREDITS = 500;
    /// <summary>
    /// Saved keys for the credit balance and the daily bonus bookkeeping: daily amount, last played
    /// date and last bonus given.
    /// </summary>
    public const string CREDITS_PREFS_KEY = "credits";
    public const string DAILY_CREDITS_KEY = "dailyCredits";
    public const string LAST_PLAYED_DATE_KEY = "lastPlayedDate";
    public const string LAST_BONUS_CREDITS_KEY = "lastBonus";

    //XP
    public const int XP_CONTINUOUS_WINS = 50;
    /// <summary>
    /// Experience awarded per event, for example 500 for a store purchase and 100 for a daily
    /// login.
    /// </summary>
    public const int XP_STORE_PURCHASE  = 500;
    public const int XP_WATCH_VIDEO = 60;
    public const int XP_DEALER_CHANGE   = 70;
    public const int XP_DAILY_LOGIN     = 100;
    /// <summary>
    /// XP_LEVELS further down grows by 1000 more at each step: 0, 1000, 3000, 6000, 10000, so the
    /// entry at index k is 1000·k·(k+1)/2, giving 190000 at index 19, the last of its 20 entries.
    /// </summary>
    public const string PREF_KEY_XP     = "xp";
    public const string PREFS_CONTINUOUS_WIN_COUNTER = "contWinCount";

    //URL
    public const string URL_ENDPOINT_LOGIN = "users/login";
    /// <summary>
    /// Every endpoint except the login path ends in "auth_token=", so the session token has to be
    /// appended as the very last text; with a token "abc" the stats path ends in "auth_token=abc".
    /// </summary>
    public const string URL_ENDPOINT_GAME_STATS = "users/me/stats.json?auth_token=";
    public const string URL_ENDPOINT_LOGOUT = "users/me/logout.json?auth_token=";
    public const string URL_ENDPOINT_REG_DEVICE = "users/me/register/device.json?auth_token=";
    public const string URL_ENDPOINT_FRIEND_LIST = "users/me/friends.json?auth_token=";
    public const string URL_ENDPOINT_JOIN_TABLE = "users/me/notifications/jointable.json?auth_token=";

    // JSON response
    public const string KEY_NAME = "name";
    /// <summary>
    /// Field names as they appear in the server's JSON; they must match that spelling exactly, and
    /// some differ from the constant name, e.g. KEY_HIGHEST_LEVEL is "highest_chip_level" and
    /// KEY_FRIENDS_IDS is "friend_ids".
    /// </summary>
    public const string KEY_CHIPS = "chips";
    public const string KEY_ID = "id";
    public const string KEY_LEVEL = "level";
    public const string KEY_HIGHEST_LEVEL = "highest_chip_level";
    public const string KEY_HANDS_PLAYED = "hands_played";
    public const string KEY_LARGEST_POT_WON = "largest_pot_won";
    public const string KEY_IMAGE_URL = "image_url";
    public const string KEY_FB_ID = "fb_id";
    public const string KEY_AUTH_TOKEN = "auth_token";
    public const string KEY_FB_ACCESS_TOKEN = "fb_access_token";
    public const string KEY_DEVICE_TOKEN = "device_token";
    public const string KEY_DEVICE_TYPE = "device_type";
    public const string KEY_ONLINE_STATUS = "online_status";
    public const string KEY_FRIENDS_IDS = "friend_ids";
    public const string KEY_FRIENDS = "friends";
    public const string KEY_XP = "xp";

    //Invite
    public const string INVITE_HOST = "host";
    /// <summary>
    /// Keys carried in a table invitation: who hosts it, which room, the host's picture and the
    /// table's boot value.
    /// </summary>
    public const string INVITE_ROOM = "roomName";
    public const string INVITE_PROFILE_PIC = "profilePic";
    public const string INVITE_BOOT_VALUE = "bootValue";

    //Vungle
    public const string VUNGLE_ANDROID_ID = "YOUR_VUNGLE_ANDROID_APP_ID";
    public const string VUNGLE_IOS_ID = "YOUR_VUNGLE_IOS_APP_ID";

    //FB
    public const string FB_CANVAS_APP_ID = "YOUR_FACEBOOK_APP_ID";

    //Flurry
    public const string FLURRY_API_KEY_ANDROID = "YOUR_FLURRY_ANDROID_API_KEY";
    public const string FLURRY_API_KEY_IOS = "YOUR_FLURRY_IOS_API_KEY";
    /// <summary>
    /// Analytics event names, one for each way of entering the game, Facebook login or guest play.
    /// </summary>
    public const string FLURRY_EVENT_FB_LOGIN = "FACEBOOK_LOGIN";
    public const string FLURRY_EVENT_PLAY_AS_GUEST = "PLAY_AS_GUEST";

    //Sfx
    public const int SFX_CARD_DEAL = 0;
    /// <summary>
    /// Sound ids run from 0 to 8 with no gaps, nine in all, so each can also serve as a position in
    /// a nine-slot list.
    /// </summary>
    public const int SFX_INVITE_NOTIFICATION = 1;
    public const int SFX_BUTTON_CLICK = 2;
    public const int SFX_PACK = 3;
    public const int SFX_WIN = 4;
    public const int SFX_BONUS = 5;
    public const int SFX_LOSE = 6;
    public const int SFX_CHAT = 7;
    public const int SFX_CHIPS = 8;


    //Dealer Seat Index
    public static int SEAT_DEALER_TOP_LEFT = 1;
    /// <summary>
    /// Unlike the const members above, these are plain static fields whose initializers run in
    /// textual order, so each line reads the value just set above it: top left 1, lower left 2,
    /// front 3, lower right 4, top right 5. Moving a line above the one it builds on would make it
    /// read 0 and shift every seat after it.
    /// </summary>
    public static int SEAT_DEALER_LOWER_LEFT = SEAT_DEALER_TOP_LEFT + 1;
    public static int SEAT_DEALER_FRONT = SEAT_DEALER_LOWER_LEFT + 1;
    public static int SEAT_DEALER_LOWER_RIGHT = SEAT_DEALER_FRONT + 1;
    public static int SEAT_DEALER_TOP_RIGHT = SEAT_DEALER_LOWER_RIGHT + 1;

    /**
     * Themes of Card Front.
     */
    public static int NO_OF_CARD_FRONT_THEMES = 6; //change for addding card themes
    /// <summary>
    /// The count above is 6, matching the six named sets, and the prefix on the last line agrees
    /// with them: "set_0" plus 4 gives "set_04". The prefix only fits single digits; a tenth theme
    /// would come out as "set_010" rather than "set_10".
    /// </summary>
    public static string CARD_FRONT_THEME_SET_1 = "set_01";
    public static string CARD_FRONT_THEME_SET_2 = "set_02";
    public static string CARD_FRONT_THEME_SET_3 = "set_03";
    public static string CARD_FRONT_THEME_SET_4 = "set_04";
    public static string CARD_FRONT_THEME_SET_5 = "set_05";
    public static string CARD_FRONT_THEME_SET_6 = "set_06";
    public static string CARD_FRONT_THEME_SET_ = "set_0";

    /**
     * Themes of Card Back.
     */
    public static int NO_OF_CARD_BACK_THEMES = 7;//change for addding card themes
    /// <summary>
    /// Seven back themes, matching the count of 7; the prefix "back_0" plus 7 gives "back_07".
    /// CARD_BACK_THEME at the end is a separate string, "background_", not built from "back_0".
    /// </summary>
    public static string CARD_BACK_THEME_1 = "back_01";
    public static string CARD_BACK_THEME_2 = "back_02";
    public static string CARD_BACK_THEME_3 = "back_03";
    public static string CARD_BACK_THEME_4 = "back_04";
    public static string CARD_BACK_THEME_5 = "back_05";
    public static string CARD_BACK_THEME_6 = "back_06";
    public static string CARD_BACK_THEME_7 = "back_07";
    public static string CARD_BACK_THEME_ = "back_0";
    public static string CARD_BACK_THEME = "background_";

    /**
     * Themes of Background.
     */
    public static int NO_OF_BACKGROUND_THEMES = 5;//change for addding card themes
    /// <summary>
    /// Five background themes; the prefix "background_bg0" plus 2 gives "background_bg02", and like
    /// the card prefixes it only fits numbers up to 9.
    /// </summary>
    public static string BACKGROUND_THEME_1 = "background_bg01";
    public static string BACKGROUND_THEME_2 = "background_bg02";
    public static string BACKGROUND_THEME_3 = "background_bg03";
    public static string BACKGROUND_THEME_4 = "background_bg04";
    public static string BACKGROUND_THEME_5 = "background_bg05";
    public static string BACKGROUND_THEME = "background_bg0";

    /**
     * User current backgound theme.
     */
    public static String PREF_CURRENT_BACKGROUND_THEME = "current_background_theme";
    /// <summary>
    /// Keys under which the chosen card back and card front theme names are saved.
    /// </summary>
    public static String PREF_CURRENT_CARD_BACK_THEME = "current_card_back_theme";
    public static String PREF_CURRENT_CARD_FRONT_THEME = "current_card_front_theme";

    /**
    * Useful Pref keys.
    */
    public static string PREF_TIMER = "pref_timer";
    public static string PREF_SCORE = "pref_score";
    public static string PREF_DRAW_MODE = "pref_draw_mode";
    public static string PREF_IS_FIRST_LAUNCH = "pref_is_first_launch";
    public static string PREF_IS_GAME_WON = "pref_is_game_won";
    /// <summary>
    /// This sound key is the string "isSfxEnabled", a separate stored value from
    /// PREF_KEY_IS_SOUND_ENABLED declared near the top.
    /// </summary>
    public static string PREF_IS_SOUND_ENABLED = "isSfxEnabled";
    public static string PREF_IS_RESUME_GAME = "pref_is_resume_game";
    public static string PREF_ADS_REMOVED = "ads_Removed";
    public static string PREF_KEY_CARD_BG = "cardBg";
    public static string PREF_KEY_GAME_BG = "gameBg";
    /// <summary>
    /// Copies the value of PREF_KEY_IS_FROM_POST_SCENE, so both names read and write the same
    /// stored entry, "isFromPostScene".
    /// </summary>
    public static string PREF_KEY_IS_FROM_POST_SCENCE = PREF_KEY_IS_FROM_POST_SCENE;

    /**
     * Custom property keys
     */
    public static string PHOTON_CUST_PROP_KEY_PLAYER_NAME = "playerName";
    /// <summary>
    /// Keys of player and room custom properties shared through the network room; every client must
    /// use the same strings, so renaming one breaks reading the values set by others.
    /// </summary>
    public static string PHOTON_CUST_PROP_KEY_PLAYER_PIC = "playerPic";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_SEAT_POS = "playerSeatPos";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG = "playerSeatTag";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_IS_SEATED = "isPlayerSeated";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_IS_OFFLINE = "isOffline";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_MONEY = "playerMoney";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_BET_MONEY = "betMoney";
    public static string PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD = "isOnBoardPlayer";
    public static string PHOTON_CUST_PROP_KEY_IS_PLAYER_SEEN_CARDS = "isPlayerSeenCards";
    public static string PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED = "hasPacked";
    /// <summary>
    /// The key for a player's dealt cards; the keys next to it hold the winning hand type and whose
    /// turn it is.
    /// </summary>
    public static string PHOTON_CUST_PROP_KEY_PLAYER_CARDS = "playerCards";
    public static string PHOTON_CUST_PROP_KEY_IS_PLAYER_WIN_TYPE = "winType";
    public static string PHOTON_CUST_PROP_KEY_IS_MY_TURN = "isMyTurn";
    public static string PHOTON_CUST_PROP_KEY_IS_GAME_STARTED = "isGameStarted";
    public static string PHOTON_CUST_PROP_KEY_XP = "xp";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_LEVEL = "playerLevel";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_HANDS_WON = "playerHandsWon";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_HANDS_PLAYED = "playerHandsPlayed";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_LARGEST_POT_WON = "playerLargestPotWon";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_HIGHEST_CHIP_LEVEL = "playerHighestChipLevel";
    public static string PHOTON_CUST_PROP_KEY_PLAYER_FB_ID = "fbID";
    /// <summary>
    /// Room-level flags: whether a game has started and whether cards are currently being dealt.
    /// </summary>
    public static string PHOTON_CUST_PROP_KEY_IS_DEALING_CARDS = "isDealing";

    /**
     * Seat Tag Mapping
     */
    public static Hashtable SEAT_TAG_MAP = new Hashtable();
    /// <summary>
    /// Runs once, before the class is first used and after every static field initializer in the
    /// class, including the ones declared below it, so SEAT_TAG_MAP is already an empty table here.
    /// Hashtable.Add throws ArgumentException on a repeated key, so each tag may appear only once.
    /// </summary>
    static Constants() {
        // Tags run opposite to the SEAT_DEALER numbering: p1 is the top right seat
        // (SEAT_DEALER_TOP_RIGHT is 5) and p5 the top left (SEAT_DEALER_TOP_LEFT is 1). Hashtable
        // returns values as object, so readers need a cast to string.
        SEAT_TAG_MAP.Add("p1", "seat_top_right");
        SEAT_TAG_MAP.Add("p2", "seat_lower_right");
        SEAT_TAG_MAP.Add("p3", "seat_front");
        SEAT_TAG_MAP.Add("p4", "seat_lower_left");
        SEAT_TAG_MAP.Add("p5", "seat_top_left");
    }

    //Create table prefs
    public static string PREF_KEY_BOOT_AMOUNT = "bootAmount";
    /// <summary>
    /// Saved settings for creating a table: boot amount, pot limit, maximum bet, limit and speed
    /// flags, and blinds.
    /// </summary>
    public static string PREF_KEY_POT_LIMIT = "potLimit";
    public static string PREF_KEY_MAX_BET = "maxBet";
    public static string PREF_KEY_IS_NO_LIMIT_TABLE = "isNoLimitTable";
    public static string PREF_KEY_IS_FAST_TABLE = "isFastTable";
    public static string PREF_KEY_MAX_BLINDS = "maxBlinds";
    public static string PREF_KEY_SOUND = "soundValue";
    public static string PREF_KEY_IS_FROM_GAME_SCENE = "isFromGameScene";
    public static string PREF_KEY_IS_FIRST_LAUNCH = "isFirstLnch";
    public static string PREF_KEY_IS_GUEST = "isGuest";
    /// <summary>
    /// Guest profile keys cover the same statistics as the player room properties above: money,
    /// level, hands won and played, largest pot and highest chip level.
    /// </summary>
    public static string PREF_KEY_GUEST_NAME = "guest_name";
    public static string PREF_KEY_GUEST_AVATAR = "guest_avatar";
    public static string PREF_KEY_GUEST_MONEY = "guest_money";
    public static string PREF_KEY_GUEST_LEVEL = "guest_levels";
    public static string PREF_KEY_GUEST_HANDS_WON = "guest_hands_won";
    public static string PREF_KEY_GUEST_HANDS_PLAYED = "guest_hands_played";
    public static string PREF_KEY_GUEST_LARGEST_POT_WON = "guest_largest_pot_win";
    public static string PREF_KEY_GUEST_HIGHEST_CHIP_LEVEL = "guest_high_chip_level";
    /// <summary>
    /// Saved dealer choice, the tip given to the dealer and how many games that dealer has dealt,
    /// the count DealerInfoDlg shows.
    /// </summary>
    public static string PREF_KEY_DEALER = "dealer";
    public static string PREF_KEY_DEALER_TIP = "dealerTip";
    public static string PREF_KEY_DEALER_DEAL_COUNT = "dealerDealCount";
    public static string PREF_KEY_IS_ON_INVITATION = "isOnInvite";
    public static string PREF_KEY_INVITED_ROOM = "invitedRoom";
    public static string PREF_KEY_IS_PRIVATE_TABLE = "isPrivateTable";

    /**
     * DEALERS for choosing dealer
     */
    public static string[] DEALERS = { "dealer1", "dealer2", "dealer3", "dealer4", "dealer5", "dealer6", "dealer7" };

    /**
     * AVATARS for chooosing profile pictures.
     */
    public static string[] AVATARS = { 
        "female1", "female2", "female3", "female4", "female5", "female6", 
        "male1", "male2", "male3", "male4", "male5", "male6"
    };

    /// <summary>
    /// Hand kinds with underlying values 0 (None) up to 6 (Trail) in declared order; a HandType
    /// field that is never set holds None.
    /// </summary>
    public enum HandType {
        None,
        HighCard,
        Pair,
        SameColor,
        Sequence,
        PureSequence,
        Trail
    };

    /**
     * Boot amt.
     */
    public static int[] BOOT_AMOUNTS = { 2, 4, 8, 10, 20, 40, 50, 80, 100, 200, 400, 500, 800, 1000, 2000, 5000, 6000, 10000, 20000, 25000, 50000};
    /// <summary>
    /// BOOT_AMOUNTS above, POT_LIMITS and MAX_BETS hold 21 entries each, so any index valid in one
    /// is valid in all three; at index 2 they hold 8, 8192 and 1024. A new entry added to only one
    /// array would leave that index out of range for the other two.
    /// </summary>
    public static long[] POT_LIMITS = { 4096, 8192, 10240, 20480, 40960, 81920, 102400, 163840, 204800, 409600, 819200, 1024000, 1638400, 2048000, 4096000, 10240000, 12288000, 10240000, 20480000, 40960000, 40960000};
    public static int[] MAX_BETS = { 256, 512, 1024, 1280, 2560, 5120, 6400, 10240, 12800, 25600, 51200, 64000, 102400, 128000, 256000, 640000, 768000, 640000, 1280000, 1600000, 3200000};

    /**
     * IAP details
     */
    public static string GOOGLE_BASE64 = "YOUR_GOOGLE_PLAY_LICENSE_KEY_BASE64";
    /// <summary>
    /// Maps item id to chip amount as text, so the number has to be parsed before use, e.g.
    /// "chips_2.5m" gives "2500000". Ids not listed, such as "Remove_Ads" in IOS_IAP_ITEMS, have no
    /// entry, and the Dictionary indexer throws KeyNotFoundException for them.
    /// </summary>
    public static Dictionary<string, string> IAP_ITEM_TO_VALUE_MAP = new Dictionary<string, string>() {
        { "chips_10k", "10000" },
        { "chips_100k", "100000" },
        { "chips_500k", "500000" },
        { "chips_1m", "1000000" },
        { "chips_2.5m", "2500000" },
        { "chips_10m", "10000000" }
    };
    /// <summary>
    /// Same keys as the map above, paired with a short display label, e.g. "chips_2.5m" to "2.5M";
    /// a new item needs an entry in both maps.
    /// </summary>
    public static Dictionary<string, string> IAP_ITEM_TO_VALUESTR_MAP = new Dictionary<string,string>() {
        { "chips_10k", "10K" },
        { "chips_100k", "100K" },
        { "chips_500k", "500K" },
        { "chips_1m", "1M" },
        { "chips_2.5m", "2.5M" },
        { "chips_10m", "10M" }
    };

    /**
     * Dealer strings
     */
    public static Dictionary<string, string> DEALER_SPRITE_TO_NAME_MAP = new Dictionary<string, string> {
        { "dealer1", "Dealer 1" },
        { "dealer2", "Dealer 2" },
        { "dealer3", "Dealer 3" },
        { "dealer4", "Dealer 4" },
        { "dealer5", "Dealer 5" },
        { "dealer6", "Dealer 6" },
        { "dealer7", "Dealer 7" }
    };

    /**
    * Gifts
    */
    public static string[] GIFTS_DRESS = {
        "Dress01", "Dress02", "Dress03", "Dress04", "Dress05",
        "Dress06", "Dress07", "Dress08", "Dress09", "Dress10",
        "Dress11", "Dress12", "Dress13", "Dress14", "Dress15"};

    /// <summary>
    /// The gift lists differ in length (15 dresses, 17 drinks, 16 flags, 15 flowers, 15 food, 16
    /// smileys), so an index valid in one list may be out of range in another.
    /// </summary>
    public static string[] GIFTS_DRINKS = {
        "Drink01", "Drink02", "Drink03", "Drink04", "Drink05",
        "Drink06", "Drink07", "Drink08", "Drink09", "Drink10",
        "Drink11", "Drink12", "Drink13", "Drink14", "Drink15",
        "Drink16", "Drink17"};

    public static string[] GIFTS_FLAGS = {
        "Flag_Australia", "Flag_Brazil", "Flag_Canada", "Flag_China", "Flag_France", 
        "Flag_Germany", "Flag_India", "Flag_Italy", "Flag_Japan", "Flag_Mexico",
        "Flag_Portugal", "Flag_Russia", "Flag_Spain", "Flag_United_Arab_Emirates", "Flag_United_Kingdom",
        "Flag_United_States"};

    public static string[] GIFTS_FLOWERS = {
        "Flower01", "Flower02", "Flower03", "Flower04", "Flower05",
        "Flower06", "Flower07", "Flower08", "Flower09", "Flower10",
        "Flower11", "Flower12", "Flower13", "Flower14", "Flower15"};

    public static string[] GIFTS_FOOD = {
        "Food01", "Food02", "Food03", "Food04", "Food05",
        "Food06", "Food07", "Food08", "Food09", "Food10",
        "Food11", "Food12", "Food13", "Food14", "Food15"};

    public static string[] GIFTS_SMILEY = {
        "Smiley01", "Smiley02", "Smiley03", "Smiley04", "Smiley05",
        "Smiley06", "Smiley07", "Smiley08", "Smiley09", "Smiley10",
        "Smiley11", "Smiley12", "Smiley13", "Smiley14", "Smiley15",
        "Smiley16"};

    /**
     * Android App Store URL
     */
    public static string ANDROID_APP_URL = "https://play.google.com/store/apps/details?id=com.teen.patti.indian.poker";

    /**
     * List of IAP items for iOS
     */
    public static string[] IOS_IAP_ITEMS = { "chips_10k", "chips_100k", "chips_500k", "chips_1m", "chips_10m", "chips_2.5m", "Remove_Ads"};

    /**
     * WWW Response messages and entpoints
     */
    public static string WWW_RESP_MSG_LOGIN = "onUserLogInSuccess";
    /// <summary>
    /// Each request kind has a success name and a failure name, for login, device registration,
    /// friends and leaderboard; whoever receives them has to match these strings exactly.
    /// </summary>
    public static string WWW_RESP_MSG_DEV_REG = "onDeviceRegSuccess";
    public static string WWW_RESP_MSG_LOGIN_FAILURE = "onUserLogInFailure";
    public static string WWW_RESP_MSG_DEV_REG_FAILURE = "onDeviceRegFailure";
    public static string WWW_RESP_MSG_GET_FRIENDS_SUCCESS = "onFriendsRetrieveSuccess";
    public static string WWW_RESP_MSG_GET_FRIENDS_FAILURE = "onFriendsRetrieveFailure";
    public static string WWW_RESP_MSG_GET_LEADERBOARD_SUCCESS = "onLeaderboardRetrieveSuccess";
    public static string WWW_RESP_MSG_GET_LEADERBOARD_FAILURE = "onLeaderboardRetrieveFailure";

    /**
     * XP levels
     */
    public static int[] XP_LEVELS = { 0, 1000, 3000, 6000, 10000, 15000, 21000, 28000, 36000, 45000, 55000, 66000, 78000, 91000, 105000, 120000, 136000, 153000, 171000, 190000};

    /// <summary>
    /// Shared mutable state rather than a constant: it starts false and any code may set it; the
    /// server base address below is likewise a plain static field that can be reassigned.
    /// </summary>
    public static bool IS_URL_REDIRECTED = false;
    public static string URL_TEENPATTI_SERVER = "https://teenpatti-server.example/";
    /// <summary>
    /// Starts at 0; declared as long, so amounts beyond int's limit of 2147483647 still fit.
    /// </summary>
    public static long AMOUNT_BEFORE_PLAY = 0;
}
