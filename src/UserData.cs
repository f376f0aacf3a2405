/*
 * Holds one player's saved state (lives, coins, boosters, timers kept as formatted strings,
 * tutorial flags and per-season progress) and converts it to and from a JSON string. The
 * constructor sets first-run defaults, ReadFormJson overwrites them from stored text, and
 * ToJsonString writes every field back; PlayerPrefsSaver pairs these with its Read and Write
 * methods. Seasons is a fixed-size array of PlayerData.Season. The progress tree is serialized by
 * delegating to each season's and level's own conversion methods.
 */
using System;
using JsonObject;
using UnityEngine;

public class UserData
{
    private const string LIVES_KEY = "lives";
    private const string UNLIMITED_KEY = "unlimited";
    private const string SEASONS_KEY = "seasons";
    private const string LAST_LIVE_TIME_KEY = "live_time";
    private const string COINS_KEY = "coins";
    private const string LAST_SOCIAL_TYPE_KEY = "last_social_type";
    private const string LAST_SOCIAL_USER_ID_KEY = "last_social_user_id";
    private const string HOOP_KEY = "hoops";
    private const string DOLPHINS_KEY = "dolphins";
    private const string TORNADOS_KEY = "tornados";
    private const string HANDS_KEY = "hands";
    private const string VISIT_TIME_KEY = "visit_time";
    private const string LIVES_FOR_VIDEO_TIME_KEY = "lives_for_video_time";
    private const string DAY_GIFT_KEY = "day_gift";
    private const string GIFT_TOKEN_KEY = "gift_token";
    private const string LIVES_FOR_VIDEO_TOKEN_KEY = "lives_for_video_token";
    //zenvifen
    private const string EXTRA_MOVES_GIFT_KEY = "extra_moves_gift";
    private const string ACTION_TIME_KEY = "special_action_time";
    private const string FIRST_ACTION_PURCHASED_KEY = "frist_action_purchased";
    private const string TOTAL_PURCHASED_KEY = "total_purchased";

    /// <summary>
    /// Format for every time stored as a string here: a four-digit year, month and day separated by
    /// dots, then 24-hour hours, minutes and seconds.
    /// </summary>
    public const string TIME_PATTERN = "yyyy.MM.dd HH:mm:ss";

    private const string TUTORIAL_SELECTION_COMPLETE_KEY = "tutorial_selection";
    private const string TUTORIAL_NORMAL_MODE_COMPLETE_KEY = "tutorial_normal";
    private const string TUTORIAL_JAR_MODE_COMPLETE_KEY = "tutorial_jar";
    private const string TUTORIAL_TIME_MODE_COMPLETE_KEY = "tutorial_time";

    private const string APPLICATION_FIRST_LAUNCH_KEY = "application_first_launch";

    private const string MOVES_FROM_FRIENDS_TIME_KEY = "moves_from_friends_time";

    private const string LAST_IN_ACTION_KEY = "last_in_action";

    private const string AMOUNT_BONUSES_USED_KEY = "amount_bonuses_used";

    private const string CROSSPROMO_TOKEN_KEY = "crosspromo_token";
    private const string CROSSPROMO_TIME_KEY = "crosspromo_time";

    public int Lives;
    public string Unlimited;
    public PlayerData.Season[] Seasons;
    public SocialNetworkType LastSocialType;
    public string LastSocialUserId;
    public string LiveTime;
    public int Hoops;
    public int Dolphins;
    public int Tornados;
    public int Hands;
    public int Coins;
    public int DayGift;
    public string VisitTime;
    public string LivesForVideoTime;
    public string SpecialActionTime;
    public bool FistActionPurchased;
    public bool GiftToken;
    public bool LivesForVideoToken;

    //Tutorial
    public bool TutorialSelectionComplete;
    public bool TutorialNormalModeComplete;
    public bool TutorialJarModeComplete;
    public bool TutorialTimeModeComplete;

    public float TotalPurchased;

    public int ExtraMovesGift;

    public bool ApplicationFirstLaunch;

    public string MovesFromFriendsTime;

    public string CrossPromoTime;
    public bool CrossPromoToken;

    /// <summary>
    /// Not set by the constructor, so it stays null until ReadFormJson assigns it.
    /// </summary>
    public string LastInActionTime;    

    public int AmountBonusesUsed;
	
    /// <summary>
    /// First-run defaults: MAX_LIVES lives, one of each booster, DEFAULT_COINS coins, and LiveTime
    /// and SpecialActionTime stamped with local DateTime.Now. Every season is created, with only
    /// the first opened. Fields not set here, such as GiftToken, TotalPurchased and the tutorial
    /// flags, keep their false or zero defaults.
    /// </summary>
    public UserData()
    {        
        Lives = Constants.MAX_LIVES;
        Hoops = 1;
        Dolphins = 1;
        Tornados = 1;
        Hands = 1;
        Unlimited = string.Empty;
        VisitTime = string.Empty;
        LivesForVideoTime = string.Empty;
        LastSocialType = SocialNetworkType.None;
        LastSocialUserId = string.Empty;
        SpecialActionTime = DateTime.Now.ToString(TIME_PATTERN);

        ExtraMovesGift = 0;
        Seasons = new PlayerData.Season[Constants.MAX_SEASON_COUNT];        
        LiveTime = DateTime.Now.ToString(TIME_PATTERN);
        Coins = Constants.DEFAULT_COINS;
        DayGift = 0;

        CrossPromoToken = false;
        CrossPromoTime = string.Empty;

        // Every slot gets a Season, so ReadFormJson and ToJsonString can index any entry without
        // null checks. Only index 0 starts opened.
        for (int i = 0; i < Seasons.Length; i++)
        {
            Seasons[i] = new PlayerData.Season();
            if (i == 0)
            {
                Seasons[i].IsOpened = true;
            }
        }

        ApplicationFirstLaunch = true;

        MovesFromFriendsTime = string.Empty;
    }

    /// <summary>
    /// Parses the string and overwrites almost every field unconditionally, so a key missing from
    /// the text replaces the constructor default with whatever the JSON reader returns for it. Only
    /// ApplicationFirstLaunch and MovesFromFriendsTime are guarded by ContainsKey and keep their
    /// defaults when their keys are absent.
    /// </summary>
    public void ReadFormJson(string inputJson)
    {
        JSON json = new JSON(inputJson);
        Lives = json.ToInt(LIVES_KEY);
        LiveTime = json.ToString(LAST_LIVE_TIME_KEY);
        Coins = json.ToInt(COINS_KEY);
        Unlimited = json.ToString(UNLIMITED_KEY);
        VisitTime = json.ToString(VISIT_TIME_KEY);
        LivesForVideoTime = json.ToString(LIVES_FOR_VIDEO_TIME_KEY);
        // Stored as the enum's int value, mirroring the cast in ToJsonString.
        LastSocialType = (SocialNetworkType)json.ToInt(LAST_SOCIAL_TYPE_KEY);
        LastSocialUserId = json.ToString(LAST_SOCIAL_USER_ID_KEY);
        Hoops = json.ToInt(HOOP_KEY);
        Dolphins = json.ToInt(DOLPHINS_KEY);
        Tornados = json.ToInt(TORNADOS_KEY);
        Hands = json.ToInt(HANDS_KEY);
        DayGift = json.ToInt(DAY_GIFT_KEY);
        GiftToken = json.ToBoolean(GIFT_TOKEN_KEY);
        LivesForVideoToken = json.ToBoolean(LIVES_FOR_VIDEO_TOKEN_KEY);
        SpecialActionTime = json.ToString(ACTION_TIME_KEY);
        ExtraMovesGift = json.ToInt(EXTRA_MOVES_GIFT_KEY);
        FistActionPurchased = json.ToBoolean(FIRST_ACTION_PURCHASED_KEY);
        TotalPurchased = json.ToFloat(TOTAL_PURCHASED_KEY);
        TutorialSelectionComplete = json.ToBoolean(TUTORIAL_SELECTION_COMPLETE_KEY);
        TutorialNormalModeComplete = json.ToBoolean(TUTORIAL_NORMAL_MODE_COMPLETE_KEY);
        TutorialJarModeComplete = json.ToBoolean(TUTORIAL_JAR_MODE_COMPLETE_KEY);
        TutorialTimeModeComplete = json.ToBoolean(TUTORIAL_TIME_MODE_COMPLETE_KEY);
        AmountBonusesUsed = json.ToInt(AMOUNT_BONUSES_USED_KEY);

        // Indexes Seasons by stored position, so the stored array must not be longer than
        // MAX_SEASON_COUNT. Slots past the stored count keep their constructor state. For example,
        // with 2 stored seasons, Seasons[0] and [1] are read and every later slot stays default,
        // with only slot 0 opened.
        JSON[] seasons = json.ToArray<JSON>(SEASONS_KEY);
        for (int i = 0; i < seasons.Length; i++)
        {
            Seasons[i].ReadFormJson(seasons[i]);
        }

        // Guarded so that text lacking this key leaves the constructor's true in place.
        if (json.fields.ContainsKey(APPLICATION_FIRST_LAUNCH_KEY))
        {
            ApplicationFirstLaunch = json.ToBoolean(APPLICATION_FIRST_LAUNCH_KEY);
        }
        if (json.fields.ContainsKey(MOVES_FROM_FRIENDS_TIME_KEY))
        {
            MovesFromFriendsTime = json.ToString(MOVES_FROM_FRIENDS_TIME_KEY);
        }
        LastInActionTime = json.ToString(LAST_IN_ACTION_KEY);
        CrossPromoToken = json.ToBoolean(CROSSPROMO_TOKEN_KEY);
        CrossPromoTime = json.ToString(CROSSPROMO_TIME_KEY);
    }

    /// <summary>
    /// Serializes each season first through PlayerData.Season.ToJsonObject, then adds every field
    /// under the same key ReadFormJson reads. ApplicationFirstLaunch and MovesFromFriendsTime are
    /// always written, so after one save the ContainsKey guards in ReadFormJson find them.
    /// </summary>
    public string ToJsonString()
    {
        JSON inJSON = new JSON();
        JSON[] seasons = new JSON[Seasons.Length];
        for (int i = 0; i < Seasons.Length; i++)
        {
            seasons[i] = Seasons[i].ToJsonObject();
        }
        inJSON.fields.Add(LIVES_KEY, Lives);
        inJSON.fields.Add(SEASONS_KEY, seasons);
        inJSON.fields.Add(LAST_LIVE_TIME_KEY, LiveTime);
        inJSON.fields.Add(COINS_KEY, Coins);
        inJSON.fields.Add(UNLIMITED_KEY, Unlimited);
        // The enum is cast to int so ReadFormJson can cast the stored number back.
        inJSON.fields.Add(LAST_SOCIAL_TYPE_KEY, (int)LastSocialType);
        inJSON.fields.Add(LAST_SOCIAL_USER_ID_KEY, LastSocialUserId);
        inJSON.fields.Add(HOOP_KEY, Hoops);
        inJSON.fields.Add(DOLPHINS_KEY, Dolphins);
        inJSON.fields.Add(TORNADOS_KEY, Tornados);
        inJSON.fields.Add(HANDS_KEY, Hands);
        inJSON.fields.Add(VISIT_TIME_KEY, VisitTime);
        inJSON.fields.Add(LIVES_FOR_VIDEO_TIME_KEY, LivesForVideoTime);
        inJSON.fields.Add(DAY_GIFT_KEY, DayGift);
        inJSON.fields.Add(GIFT_TOKEN_KEY, GiftToken);
        inJSON.fields.Add(LIVES_FOR_VIDEO_TOKEN_KEY, LivesForVideoToken);
        inJSON.fields.Add(EXTRA_MOVES_GIFT_KEY, ExtraMovesGift);
        inJSON.fields.Add(ACTION_TIME_KEY, SpecialActionTime);
        inJSON.fields.Add(FIRST_ACTION_PURCHASED_KEY, FistActionPurchased);
        // Stored as a float and read back with ToFloat.
        inJSON.fields.Add(TOTAL_PURCHASED_KEY, TotalPurchased);
        inJSON.fields.Add(TUTORIAL_SELECTION_COMPLETE_KEY, TutorialSelectionComplete);
        inJSON.fields.Add(TUTORIAL_NORMAL_MODE_COMPLETE_KEY, TutorialNormalModeComplete);
        inJSON.fields.Add(TUTORIAL_JAR_MODE_COMPLETE_KEY, TutorialJarModeComplete);
        inJSON.fields.Add(TUTORIAL_TIME_MODE_COMPLETE_KEY, TutorialTimeModeComplete);
        inJSON.fields.Add(APPLICATION_FIRST_LAUNCH_KEY, ApplicationFirstLaunch);
        inJSON.fields.Add(MOVES_FROM_FRIENDS_TIME_KEY, MovesFromFriendsTime);
        inJSON.fields.Add(LAST_IN_ACTION_KEY, LastInActionTime);
        inJSON.fields.Add(AMOUNT_BONUSES_USED_KEY, AmountBonusesUsed);
        inJSON.fields.Add(CROSSPROMO_TOKEN_KEY, CrossPromoToken);
        inJSON.fields.Add(CROSSPROMO_TIME_KEY, CrossPromoTime);
        return inJSON.serialized;
    }
}
