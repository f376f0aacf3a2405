/*
 * Keeps the player's saved profile in static state and answers every query about progress,
 * currency, bonus items, lives and timed offers from it. LoadUserData reads the record and then
 * recalculates the daily gift, the video-lives token, lives, the special offers and
 * cross-promotion from stored timestamps. RefreshDataAfterUnpause reruns those recalculations.
 * Gameplay code then calls StartBattle and EndBattle around each level, and the purchase and
 * reward methods in between. Most mutators push the record back through
 * PlayerPrefsSaver.WriteUserData, and those that change coins raise OnCoinsChanged so listeners
 * can redraw balances.
 */
using UnityEngine;
using System;

public class UserDataHolder
{
    /// <summary>
    /// The single loaded save record. It stays null until LoadUserData runs, and most members
    /// dereference it without a null check.
    /// </summary>
    private static UserData _userData;
    /// <summary>
    /// Filled by LoadOptions and persisted by SaveOptions, separately from the user record.
    /// </summary>
    public static UserOptions Options;

    public static int PreviousSeason = -1;
    public static int LastPlayedSeason = -1;

    /// <summary>
    /// Seconds elapsed in the current life-restore cycle. CalcualteLives sets it, and it is pinned
    /// at LIVE_RESTORE_TIME when lives are full or unlimited. IncreaseTimer adds one per call.
    /// </summary>
    private static float _timer;
    /// <summary>
    /// Life count taken at StartBattle, before the life is spent, then raised alongside real
    /// restores and capped at MAX_LIVES. It is not saved.
    /// </summary>
    private static int _fakeLives;
    /// <summary>
    /// Seconds since the stored Unlimited start time. CalcualteLives sets it, and IncreaseTimer
    /// advances it while unlimited lives are active.
    /// </summary>
    private static int _unlimitedTime;
    private static bool _isUnlimitedEnabled;

    /// <summary>
    /// Raised by FireOnCoinsChangedEvent after any coin balance change made here.
    /// </summary>
    public static event Action OnCoinsChanged;

    public static Vector3 PreviousMapPosition;

    /// <summary>
    /// Map index of the previous PlayerPlayLevel call. It starts at -1, so the first call always
    /// counts as a new map.
    /// </summary>
    private static int lastMap=-1;

    /// <summary>
    /// Counts consecutive replays of one map. Switching maps resets tryoutNumber to 0, and
    /// replaying the same map adds one. For example, playing map 5 three times in a row leaves it
    /// at 0, 1 and then 2.
    /// </summary>
    public static void PlayerPlayLevel (int currentMap) {
        if(lastMap != currentMap) {
            lastMap = currentMap;
            tryoutNumber = 0;
        } else {
            ++tryoutNumber;
        }
    }

    public static void ResetTryouts() {
        tryoutNumber = 0;
    }

    /// <summary>
    /// The token is set to true when the daily video lives are consumed, so availability is its
    /// negation.
    /// </summary>
    public static bool isDailyLivesForVideoAvailable() {
        return ! _userData.LivesForVideoToken;
    }

    /// <summary>
    /// Offers moves for a video once the same map has been replayed at least MAX_TRYOUT_VIDEO times
    /// without switching. ConsumeMovesForVideo and ResetTryouts start the count again.
    /// </summary>
    public static bool MovesForVideoAvailable() {
        return tryoutNumber >= Constants.MAX_TRYOUT_VIDEO;
    }

    public static void ConsumeMovesForVideo() {
        tryoutNumber = 0;
    }

    private static bool _firstAction;
    private static bool _secondAction;
    private static bool _vipAction;

    /// <summary>
    /// Consecutive-replay counter maintained by PlayerPlayLevel. It is not saved.
    /// </summary>
    private static int tryoutNumber;

    /// <summary>
    /// TotalPurchased grows only through ReportPurchaseForAction.
    /// </summary>
    public static bool isPurchasedSmth() {
        return _userData.TotalPurchased > 0;
    }

    public static bool IsSelectionTutorialComplete () {
        return _userData.TutorialSelectionComplete;
    }

    /// <summary>
    /// Each Report...Complete method sets its flag and writes the record at once, so the tutorial
    /// is not shown again after a restart.
    /// </summary>
    public static void ReportSelectionTutorialCompleted () {
        _userData.TutorialSelectionComplete = true;
        WriteUserData ();
    }

    public static bool IsNormalModeCompleted () {
        return _userData.TutorialNormalModeComplete;
    }

    public static void ReportNormalModeTutorialComplete () {
        _userData.TutorialNormalModeComplete = true;
        WriteUserData ();
    }

    public static bool IsJarModeCompleted () {
        return _userData.TutorialJarModeComplete;
    }

    public static void ReportJarModeTutorialComplete () {
        _userData.TutorialJarModeComplete = true;
        WriteUserData ();
    }

    public static bool IsTimeModeTutorialComplete () {
        return _userData.TutorialTimeModeComplete;
    }

    public static void ReportTimeModeTutorialComplete () {
        _userData.TutorialTimeModeComplete = true;
        WriteUserData ();
    }


    public static bool GetUnlimitedState()
    {
        return _isUnlimitedEnabled;
    }

    public static int GetUnlimitedTime()
    {
        return _unlimitedTime;
    }

    /// <summary>
    /// Returns 0 rather than throwing when the record is not loaded yet.
    /// </summary>
    public static int GetLives () {
        if (_userData != null)
            return _userData.Lives;

        return 0;
    }

    public static int GetFakeLives () {
        return _fakeLives;
    }

    /// <summary>
    /// Finds the furthest playable level and counts conches per opened season. Returns null when
    /// the record or its seasons are missing.
    /// </summary>
    public static OpenedLevelData GetOpenedLevel () {
        if (_userData == null || _userData.Seasons == null)
            return null;

        int conches = 0;
        int level = 0;
        int season = 0;

        OpenedLevelData data = new OpenedLevelData ();

        // Until the first level of the first season is won, the result stays at season 0, level 0
        // and no conches are counted.
        if (!_userData.Seasons [0].Levels [0].Win) {

        }

        else {

            // For each opened season, every won level moves the pointer to the following level.
            // After the last level, the pointer moves to the next season's first level if that
            // season is open, and otherwise stays on the last level. The last win in the last
            // opened season sets the result. Example: in a 20-level season with levels 0–4 won,
            // the result is season 0, level 5.
            for (int i = 0; i < _userData.Seasons.Length; i++) {
                if (_userData.Seasons [i].IsOpened) {
                    conches = 0;
                    for (int ilevel = 0; ilevel < _userData.Seasons [i].Levels.Length; ilevel++) {
                        if (_userData.Seasons [i].Levels [ilevel].Win) {
                            if ((ilevel + 1) < _userData.Seasons [i].Levels.Length) {
                                level = ilevel + 1;
                                season = i;
                            } else {
                                int nextSeason = (i + 1);
                                if (nextSeason < _userData.Seasons.Length && _userData.Seasons [nextSeason].IsOpened) {
                                    level = 0;
                                    season = nextSeason;
                                } else {
                                    level = ilevel;
                                    season = i;
                                }
                            }
                            // Each level can add up to three conches: one for Win, one for stored
                            // Moves above zero and one for stored Time above zero.
                            conches++;
                        }
                        if (_userData.Seasons [i].Levels [ilevel].Moves > 0) {
                            conches++;
                        }
                        if (_userData.Seasons [i].Levels [ilevel].Time > 0) {
                            conches++;
                        }

                    }

                    // Only opened seasons get an entry written; other indices keep whatever
                    // OpenedLevelData starts with.
                    data.Conches [i] = conches;
                }
            }
        }

        data.OpenedLevel = level;
        data.OpenedSeason = season;

        return data;

    }

    /// <summary>
    /// Integer division maps a global level number to a zero-based season. For example, with 20
    /// levels per season, level 45 falls in season 2.
    /// </summary>
    public static int GetSeasonNumberFromLevel (int levelNumber) {
        return levelNumber / Constants.MAX_LEVEL_IN_SEASON;
    }

    /// <summary>
    /// Derives which mode is unlocked from saved progress. More than 1 star unlocks Jar, and stored
    /// Moves above zero together with more than 2 stars unlocks Time. For example, 3 stars with
    /// Moves 0 gives Jar, and 3 stars with Moves 1 gives Time.
    /// </summary>
    public static LevelType GetOpenedLevelType (int season, int level) {
        LevelType type = LevelType.Normal;

        if (_userData.Seasons [season].Levels [level].Stars > 1) {
            type = LevelType.Jar;
        }

        if (_userData.Seasons [season].Levels [level].Moves > 0 && _userData.Seasons [season].Levels [level].Stars > 2) {
            type = LevelType.Time;
        }

        return type;
    }

    public static bool IsSeasonOpened (int season) {
        return _userData.Seasons [season].IsOpened;
    }

    /// <summary>
    /// Counts the Score conch by Score above zero, where GetOpenedLevel counts it by Win.
    /// </summary>
    public static int GetConchesForLevel (int season, int level) {
        int conches = 0;
        if (_userData.Seasons [season].Levels [level].Score > 0) {
            conches++;
        }
        if (_userData.Seasons [season].Levels [level].Moves > 0) {
            conches++;
        }
        if (_userData.Seasons [season].Levels [level].Time > 0) {
            conches++;
        }

        return conches;
    }

    public static int GetConchesForSeason (int season) {
        int conches = 0;
        for (int i = 0; i < _userData.Seasons [season].Levels.Length; i++) {
            if (_userData.Seasons [season].Levels [i].Score > 0) {
                conches++;
            }
            if (_userData.Seasons [season].Levels [i].Moves > 0) {
                conches++;
            }
            if (_userData.Seasons [season].Levels [i].Time > 0) {
                conches++;
            }
        }

        return conches;
    }

    public static int GetStarsForLevel (int season, int level) {
        return _userData.Seasons [season].Levels [level].Stars;
    }

    /// <summary>
    /// Out-of-range season indices give 0 stars instead of throwing.
    /// </summary>
    public static int GetStarsForSeason (int season) {
        if (season < 0 || season >= _userData.Seasons.Length)
            return 0;

        int stars = 0;
        for (int i = 0; i < _userData.Seasons [season].Levels.Length; i++) {
            stars += _userData.Seasons [season].Levels [i].Stars;
        }

        return stars;
    }

    /// <summary>
    /// Sums stars over every level of every season, without bonus levels. Returns 0 when nothing is
    /// loaded.
    /// </summary>
    public static int GetTotalStars () {
        if (_userData == null || _userData.Seasons == null)
            return 0;

        int stars = 0;
        for (int season = 0; season < _userData.Seasons.Length; season++) {
            for (int i = 0; i < _userData.Seasons [season].Levels.Length; i++) {
                stars += _userData.Seasons [season].Levels [i].Stars;
            }
        }

        return stars;
    }


    /// <summary>
    /// The type argument is not consulted; any normal-mode start counts as a play, because
    /// StartBattle raises PlayCount only for Normal.
    /// </summary>
    public static bool IsLevelPlayedBefore (int season, int level, LevelType type) {

        return _userData.Seasons [season].Levels [level].PlayCount > 0;
    }

    /// <summary>
    /// Returns the stored attempt count for the mode plus one, so a level never started reports
    /// attempt 1. Unknown types report 1.
    /// </summary>
    public static int GetLevelAttempt (int season, int level, LevelType type) {
        switch (type) {
            case LevelType.Normal:
                return (_userData.Seasons [season].Levels [level].PlayCount + 1);
            case LevelType.Jar:
                return _userData.Seasons [season].Levels [level].JarAttempts + 1;
            case LevelType.Time:
                return _userData.Seasons [season].Levels [level].TimeAttempts + 1;
            default:
                return 1;
        }

    }

    /// <summary>
    /// Win is shared by all modes, so the type argument makes no difference here.
    /// </summary>
    public static bool IsLevelPassed (int season, int level, LevelType type) {
        return _userData.Seasons [season].Levels [level].Win;
    }

    public static bool IsLevelPassed (int season, int level) {
        return IsLevelPassed (season, level, LevelType.Normal);
    }

    public static int GetScoreForLevel (int season, int level) {
        return _userData.Seasons [season].Levels [level].Score;
    }

    /// <summary>
    /// A bonus chest counts as opened once its bonus level has a nonzero score, which EndBattle
    /// stores on a bonus win.
    /// </summary>
    public static bool GetChestState (int season, int level) {
        return !(_userData.Seasons [season].BonusLevels [level].Score == 0);
    }

    /// <summary>
    /// Thresholds grow linearly with the bonus index: level 0 needs CONCHES_TO_BOUNS and level 2
    /// needs three times that.
    /// </summary>
    public static int GetConchesForBonusLevel (int level) {
        return (level + 1) * Constants.CONCHES_TO_BOUNS;
    }

    public static int GetCoins () {
        if (_userData != null)
            return _userData.Coins;

        return 0;
    }

    /// <summary>
    /// Maps bonus types to their save fields: MagicWand to Dolphins, Tail to Hoops, Tornado to
    /// Tornados and Hand to Hands. UseBonus, CheckBonus and BuyBonusPackage use the same mapping.
    /// </summary>
    public static int GetBonus (BonusTypes type) {
        if (_userData != null) {
            switch (type) {
                case BonusTypes.MagicWand:
                    return _userData.Dolphins;
                case BonusTypes.Tail:
                    return _userData.Hoops;
                case BonusTypes.Tornado:
                    return _userData.Tornados;
                case BonusTypes.Hand:
                    return _userData.Hands;
                default:
                    return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Subtracts the price given by GetBonusPrice; the balance is compared only in CheckCoins. Hand
    /// is priced 0, so using it this way costs nothing.
    /// </summary>
    public static void UseBonusWithCoins (BonusTypes type) {
        int price = GetBonusPrice (type);
        _userData.Coins -= price;
        WriteUserData ();
        FireOnCoinsChangedEvent ();
    }

    public static int GetBonusPrice (BonusTypes type) {
        switch (type) {
            case BonusTypes.Tail:
                return 300;
            case BonusTypes.MagicWand:
                return 400;
            case BonusTypes.Tornado:
                return 500;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Each count is lowered only while above zero, so it cannot go negative. The record is written
    /// even when nothing changed.
    /// </summary>
    public static void UseBonus (BonusTypes type) {
        switch (type) {
            case BonusTypes.MagicWand:
                if (_userData.Dolphins > 0)
                    _userData.Dolphins--;
                break;
            case BonusTypes.Tail:
                if (_userData.Hoops > 0)
                    _userData.Hoops--;
                break;
            case BonusTypes.Tornado:
                if (_userData.Tornados > 0)
                    _userData.Tornados--;
                break;
            case BonusTypes.Hand:
                if (_userData.Hands > 0)
                    _userData.Hands--;
                break;
        }

        WriteUserData ();
    }


    /// <summary>
    /// Odd-numbered packages give 3 items for 400 coins and even-numbered ones give 18 for 2000.
    /// Packages 1–2 are Tail, 3–4 MagicWand and 5–6 Tornado, while 7 and any other value are Hand.
    /// GetBonusPackagePrice and GetBonusTransactionPrice repeat the same prices and need to change
    /// together with this table.
    /// </summary>
    public static PackagePurchased BuyBonusPackage (BonusPackageType type) {
        PackagePurchased package = new PackagePurchased ();

        BonusTypes bonus = BonusTypes.MagicWand;
        switch (type) {
            case BonusPackageType.Package1:
                package.Price = 400;
                package.Count = 3;
                bonus = BonusTypes.Tail;
                break;
            case BonusPackageType.Package2:
                package.Price = 2000;
                package.Count = 18;
                bonus = BonusTypes.Tail;
                break;
            case BonusPackageType.Package3:
                package.Price = 400;
                package.Count = 3;
                bonus = BonusTypes.MagicWand;
                break;
            case BonusPackageType.Package4:
                package.Price = 2000;
                package.Count = 18;
                bonus = BonusTypes.MagicWand;
                break;
            case BonusPackageType.Package5:
                package.Price = 400;
                package.Count = 3;
                bonus = BonusTypes.Tornado;
                break;
            case BonusPackageType.Package6:
                package.Price = 2000;
                package.Count = 18;
                bonus = BonusTypes.Tornado;
                break;
            case BonusPackageType.Package7:
                package.Price = 400;
                package.Count = 3;
                bonus = BonusTypes.Hand;
                break;
            default:
                package.Price = 2000;
                package.Count = 18;
                bonus = BonusTypes.Hand;
                break;
        }

        // Credits the items through the same type-to-field mapping used by GetBonus.
        switch (bonus) {
            case BonusTypes.MagicWand:
                _userData.Dolphins += package.Count;
                break;
            case BonusTypes.Tail:
                _userData.Hoops += package.Count;
                break;
            case BonusTypes.Tornado:
                _userData.Tornados += package.Count;
                break;
            case BonusTypes.Hand:
                _userData.Hands += package.Count;
                break;
        }

        package.BonusType = bonus;

        // Coins are taken without a balance comparison, and the event fires before the record is
        // written.
        _userData.Coins -= package.Price;

        FireOnCoinsChangedEvent ();
        WriteUserData ();

        return package;
    }

    /// <summary>
    /// Price table matching BuyBonusPackage. For example, Package2 gives 2000, and unknown values
    /// fall to 2000.
    /// </summary>
    public static int GetBonusPackagePrice (BonusPackageType type) {
        int price = 0;
        switch (type) {
            case BonusPackageType.Package1:
                price = 400;
                break;
            case BonusPackageType.Package2:
                price = 2000;
                break;
            case BonusPackageType.Package3:
                price = 400;
                break;
            case BonusPackageType.Package4:
                price = 2000;
                break;
            case BonusPackageType.Package5:
                price = 400;
                break;
            case BonusPackageType.Package6:
                price = 2000;
                break;
            case BonusPackageType.Package7:
                price = 400;
                break;
            default:
                price = 2000;
                break;
        }

        return price;
    }

    /// <summary>
    /// Same price table keyed by TransactionItem instead of BonusPackageType.
    /// </summary>
    public static int GetBonusTransactionPrice (TransactionItem item) {
        int price = 0;
        switch (item) {
            case TransactionItem.Package1:
                price = 400;
                break;
            case TransactionItem.Package2:
                price = 2000;
                break;
            case TransactionItem.Package3:
                price = 400;
                break;
            case TransactionItem.Package4:
                price = 2000;
                break;
            case TransactionItem.Package5:
                price = 400;
                break;
            case TransactionItem.Package6:
                price = 2000;
                break;
            case TransactionItem.Package7:
                price = 400;
                break;
            default:
                price = 2000;
                break;
        }

        return price;
    }

    /// <summary>
    /// Flat 100-coin charge, persisted before listeners are notified.
    /// </summary>
    public static void BuyMoves () {
        _userData.Coins -= 100;
        WriteUserData ();
        FireOnCoinsChangedEvent ();
    }

    /// <summary>
    /// Fills lives to MAX_LIVES and returns a package describing that, with Price 0 and Lives set.
    /// </summary>
    public static PackagePurchased RestoreLives () {
        PackagePurchased package = new PackagePurchased ();
        package.Price = 0;
        package.Count = Constants.MAX_LIVES;
        package.Lives = true;

        _userData.Lives = package.Count;

        // Recomputes the timer and unlimited state for the now-full count; CalcualteLives also
        // writes the record at this point.
        CalcualteLives ();

        // This 100-coin deduction happens after CalcualteLives has written the record, and this
        // method makes no further write.
        _userData.Coins -= 100;

        FireOnCoinsChangedEvent ();

        return package;
    }

    /// <summary>
    /// Adds gifted lives capped at MAX_LIVES. For example, 3 lives plus 4 with a cap of 5 gives 5.
    /// It then recalculates and reports the gift to analytics.
    /// </summary>
    public static void RestoreLivesWithFriends (int count) {
        int lives = _userData.Lives + count;
        if (lives > Constants.MAX_LIVES)
            lives = Constants.MAX_LIVES;

        _userData.Lives = lives;
        CalcualteLives ();

        SendTakeLivesFromFriends (count);
    }

    /// <summary>
    /// Sends an analytics event for lives received from friends, except while the current level
    /// version is Bonus.
    /// </summary>
    private static void SendTakeLivesFromFriends (int count) {
        AppController ctl = AppController.GetInstance ();

        if (ctl.currentLevelVersion == LevelType.Bonus) {
            return;
        }

        AnalyticsEvent e = new AnalyticsEvent ();
        e.event_id = "5.6";
        e.event_name = "restore attempt";
        e.event_category = "friend gift";
        e.event_label = "get " + count + " attempts";

        e.screen = "mailbox";
        e.event_value = count;
        // Seconds left until the next life, based on how far the current restore cycle has run.
        float timeLeft = (Constants.LIVE_RESTORE_TIME - GetTimer ());
        e.value2 = (int)timeLeft;
        e.event_count = ViralController.GetViralActionId ();

        ctl.AnalyticsSender.SendEvent (e);

    }

    public static bool CheckCoins (int price) {
        return _userData.Coins >= price;
    }

    /// <summary>
    /// Types outside the four known ones report false.
    /// </summary>
    public static bool CheckBonus (BonusTypes type) {
        switch (type) {
            case BonusTypes.MagicWand:
                return _userData.Dolphins > 0;
            case BonusTypes.Tail:
                return _userData.Hoops > 0;
            case BonusTypes.Tornado:
                return _userData.Tornados > 0;
            case BonusTypes.Hand:
                return _userData.Hands > 0;
        }
        return false;
    }

    /// <summary>
    /// The order matters: the gift and token calculations only change the in-memory record, and
    /// CalcualteLives then writes it. Changes made afterwards by CalcualteTimeAction and
    /// CalculateCrossPromo reach storage with the next write.
    /// </summary>
    public static void LoadUserData () {

        _userData = PlayerPrefsSaver.ReadUserData ();
        CalculateEverydayGift ();
        CalculateEverydayLivesForVideoGift ();
        CalcualteLives ();
        CalcualteTimeAction ();
        CalculateCrossPromo ();
    }

    public static void WriteUserData () {
        PlayerPrefsSaver.WriteUserData (_userData);
    }

    /// <summary>
    /// Applies a finished level to the saved record and reports what the result unlocked. The mode
    /// is read before and after the update, so a newly unlocked mode can be detected.
    /// </summary>
    public static EndBattleResult EndBattle (LevelEndData data) {

        Debug.Log ("end battle!");

        EndBattleResult endData = new EndBattleResult ();

        LevelType statusMode = GetOpenedLevelType (data.Season, data.LevelNumber);

        if (data.IsWin) {
            endData.levelWinData = data;

            // Winning the very first level in any mode marks that mode's tutorial complete and
            // writes it immediately.
            if (data.Season == 0 && data.LevelNumber == 0) {

                switch (data.Type) {
                    case LevelType.Normal:
                        ReportNormalModeTutorialComplete ();
                        break;
                    case LevelType.Jar:
                        ReportJarModeTutorialComplete ();
                        break;
                    case LevelType.Time:
                        ReportTimeModeTutorialComplete ();
                        break;

                }

            }

            // Normal, Jar and Time results go to the regular level. A Bonus result goes to the
            // season's BonusLevels entry under the same LevelNumber.
            if (data.Type != LevelType.Bonus) {

                switch (data.Type) {
                    case LevelType.Normal:
                        // First-win flags are decided before Win is stored. IsNewLevel means the
                        // next level in this season is still unwon. IsNewSeason means this was the
                        // season's last level and the next season is open but its first level is
                        // unwon.
                        if (!_userData.Seasons [data.Season].Levels [data.LevelNumber].Win) {
                            endData.IsFristWin = true;

                            int nextLevel = data.LevelNumber + 1;
                            if (nextLevel < _userData.Seasons [data.Season].Levels.Length) {
                                if (!_userData.Seasons [data.Season].Levels [nextLevel].Win) {
                                    endData.IsNewLevel = true;
                                }
                            } else {
                                int nextSeason = data.Season + 1;
                                if (nextSeason < _userData.Seasons.Length && _userData.Seasons [nextSeason].IsOpened) {
                                    if (!_userData.Seasons [nextSeason].Levels [0].Win) {
                                        endData.IsNewSeason = true;
                                    }
                                }
                            }

                            endData.Conch = true;

                            // The zero-based indices 9, 19, 29 and 39 are the 10th, 20th, 30th and
                            // 40th levels. They flag FriendSecured on the first normal win.
                            if (data.LevelNumber == 9 || data.LevelNumber == 19 || data.LevelNumber == 29 || data.LevelNumber == 39) {
                                endData.FriendSecured = true;
                            }
                        }
                        // Stars and score keep only the best value seen. The Win assignment that
                        // follows runs on every normal win, whatever the score comparison gave.
                        if (data.Stars > _userData.Seasons [data.Season].Levels [data.LevelNumber].Stars)
                            _userData.Seasons [data.Season].Levels [data.LevelNumber].Stars = data.Stars;
                        if (data.Points > _userData.Seasons [data.Season].Levels [data.LevelNumber].Score)
                            _userData.Seasons [data.Season].Levels [data.LevelNumber].Score = data.Points;
                            _userData.Seasons [data.Season].Levels [data.LevelNumber].Win = data.IsWin;
                        break;
                    case LevelType.Jar:
                        // A Jar win grants a conch only while stored Moves is still 0. A reported
                        // 0 is raised to 1 so that the stored value becomes nonzero and marks the
                        // mode as done.
                        if (_userData.Seasons [data.Season].Levels [data.LevelNumber].Moves == 0) {
                            endData.Conch = true;
                        }
                        if (data.Moves == 0)
                            data.Moves = 1;
                        if (data.Moves > _userData.Seasons [data.Season].Levels [data.LevelNumber].Moves)
                            _userData.Seasons [data.Season].Levels [data.LevelNumber].Moves = data.Moves;
                        break;
                    case LevelType.Time:
                        // Time mode follows the same rule with Time in place of Moves.
                        if (_userData.Seasons [data.Season].Levels [data.LevelNumber].Time == 0) {
                            endData.Conch = true;
                        }
                        if (data.Time == 0)
                            data.Time = 1;
                        if (data.Time > _userData.Seasons [data.Season].Levels [data.LevelNumber].Time)
                            _userData.Seasons [data.Season].Levels [data.LevelNumber].Time = data.Time;
                        break;
                }
            }
                else {
                    // The coin reward from GetBonusLevelRevard is paid only the first time a bonus
                    // level is scored. Score keeps the best value, while Stars, Moves and Time are
                    // overwritten each time.
                    if (_userData.Seasons [data.Season].BonusLevels [data.LevelNumber].Score == 0) {
                        endData.Treasure = true;
                        _userData.Coins += GetBonusLevelRevard (data.LevelNumber);
                    }
                    if (data.Points > _userData.Seasons [data.Season].BonusLevels [data.LevelNumber].Score)
                        _userData.Seasons [data.Season].BonusLevels [data.LevelNumber].Score = data.Points;
                    _userData.Seasons [data.Season].BonusLevels [data.LevelNumber].Stars = data.Stars;
                    _userData.Seasons [data.Season].BonusLevels [data.LevelNumber].Moves = data.Moves;
                    _userData.Seasons [data.Season].BonusLevels [data.LevelNumber].Time = data.Time;
                }
            
            // Any win returns one life, up to MAX_LIVES.
            if (_userData.Lives < Constants.MAX_LIVES)
                _userData.Lives++;

            WriteUserData ();

            LevelType statusCurrentMode = GetOpenedLevelType (data.Season, data.LevelNumber);

            // NewMode 1 means the win unlocked Jar, and 2 means it unlocked Time. For example, a
            // normal win raising stars from 1 to 2 changes the type from Normal to Jar and gives
            // 1.
            switch (statusMode) {
                case LevelType.Normal:
                    if (statusCurrentMode == LevelType.Jar)
                        endData.NewMode = 1;
                    break;
                case LevelType.Jar:
                    if (statusCurrentMode == LevelType.Time)
                        endData.NewMode = 2;
                    break;
            }

        } else {
            // A loss also keeps the best stars and score, and leaves Win and the Jar mark (Moves)
            // as they are; this path does not write to storage itself.
            endData.levelLoseData = data;

            if (data.Stars > _userData.Seasons [data.Season].Levels [data.LevelNumber].Stars)
                _userData.Seasons [data.Season].Levels [data.LevelNumber].Stars = data.Stars;
            if (data.Points > _userData.Seasons [data.Season].Levels [data.LevelNumber].Score)
                _userData.Seasons [data.Season].Levels [data.LevelNumber].Score = data.Points;

        }

        // Coins change on this path only through the bonus treasure reward.
        if (endData.Treasure)
            FireOnCoinsChangedEvent ();

        return endData;
    }

    /// <summary>
    /// Recomputes lives, unlimited state and _timer from stored timestamps and the clock, then
    /// writes the record. Unlimited lives apply when the Unlimited start time lies between 0 and
    /// 259200 seconds (three days) in the past.
    /// </summary>
    public static void CalcualteLives () {

        bool isUnlimited = false;
        if (!string.IsNullOrEmpty (_userData.Unlimited)) {
            DateTime includeUnlimitedTime = DateTime.Parse (_userData.Unlimited);
            TimeSpan unlimitedSpan = DateTime.Now - includeUnlimitedTime;
            if (unlimitedSpan.TotalSeconds > 0 && unlimitedSpan.TotalSeconds < 259200) {
                isUnlimited = true;
                _unlimitedTime = (int)unlimitedSpan.TotalSeconds;
            }
        }

        _isUnlimitedEnabled = isUnlimited;

        if (isUnlimited) {
            _userData.Lives = Constants.MAX_LIVES;
        } else {
            // Regeneration runs only below MAX_LIVES; the full case pins the timer to
            // LIVE_RESTORE_TIME.
            if (_userData.Lives < Constants.MAX_LIVES)
            {
                DateTime startLivesTime = DateTime.Parse (_userData.LiveTime);
                TimeSpan span = DateTime.Now - startLivesTime;

                // Whole restore periods since LiveTime, truncated toward zero. For example, with a
                // restore time of R seconds and 2.5R elapsed, the factor is 2.
                int increaseLiveFactor = (int)(span.TotalSeconds / Constants.LIVE_RESTORE_TIME);

                // The stored LiveTime moves forward by at most five whole periods, and lives grow
                // by the full factor, capped at MAX_LIVES. In the 2.5R example, LiveTime moves
                // forward 2R and two lives are added.
                if (span.TotalSeconds > Constants.LIVE_RESTORE_TIME) {

                    int turnFactor = increaseLiveFactor;
                    if (turnFactor < 0)
                        turnFactor = 0;
                    if (turnFactor > 5)
                        turnFactor = 5;

                    DateTime newDateTime = startLivesTime.Add (new TimeSpan (0, 0, turnFactor * Constants.LIVE_RESTORE_TIME));

                    _userData.LiveTime = newDateTime.ToString ("yyyy.MM.dd HH:mm:ss");

                    if (increaseLiveFactor > 0) {
                        int newLive = _userData.Lives + increaseLiveFactor;
                        int fake = _fakeLives + increaseLiveFactor;
                        if (newLive > Constants.MAX_LIVES) {
                            _userData.Lives = Constants.MAX_LIVES;
                        } else {
                            _userData.Lives = newLive;
                        }

                        if (fake > Constants.MAX_LIVES) {
                            _fakeLives = Constants.MAX_LIVES;
                        } else {
                            _fakeLives = fake;
                        }
                    }

                }

                // While lives are still below the cap, _timer becomes the seconds into the current
                // period. In the 2.5R example, 2.5R mod 2R leaves 0.5R.
                if (_userData.Lives < Constants.MAX_LIVES) {
                    if (increaseLiveFactor > 0) {
                        _timer = (float)span.TotalSeconds % (increaseLiveFactor * Constants.LIVE_RESTORE_TIME);
                    } else {
                        // A negative span, meaning LiveTime lies in the future, resets LiveTime to
                        // now and restarts the timer from zero.
                        if (span.TotalSeconds < 0) {
                            _userData.LiveTime = DateTime.Now.ToString ("yyyy.MM.dd HH:mm:ss");
                            _timer = 0;
                        } else {
                            _timer = (float)span.TotalSeconds;
                        }
                    }
                } else {
                    _timer = Constants.LIVE_RESTORE_TIME;
                }

            } else {
                _timer = Constants.LIVE_RESTORE_TIME;
            }
        }

        WriteUserData ();
    }

    /// <summary>
    /// After more than GIFT_MIN_MINUTES since the recorded visit, the daily gift unlocks again and
    /// extra moves clear. A visit within GIFT_MAX_MINUTES advances the streak through 0–4, wrapping
    /// from 4 back to 0, and a later visit restarts it at 0. VisitTime is rewritten only when the
    /// minimum gap has passed, or when it was empty.
    /// </summary>
    private static void CalculateEverydayGift () {
        if (!string.IsNullOrEmpty (_userData.VisitTime)) {
            DateTime lastTimeVisit = DateTime.Parse (_userData.VisitTime);
            TimeSpan visitSpan = DateTime.Now - lastTimeVisit;
            if (visitSpan.TotalMinutes > Constants.GIFT_MIN_MINUTES) {
                _userData.GiftToken = false;
                _userData.ExtraMovesGift = 0;

                if (visitSpan.TotalMinutes < Constants.GIFT_MAX_MINUTES) {
                    if (_userData.DayGift + 1 < 5)
                        _userData.DayGift++;
                    else
                        _userData.DayGift = 0;
                } else {
                    _userData.DayGift = 0;
                }

                _userData.VisitTime = DateTime.Now.ToString ("yyyy.MM.dd HH:mm:ss");
            }
        } else {
            _userData.VisitTime = DateTime.Now.ToString ("yyyy.MM.dd HH:mm:ss");
        }
    }

    /// <summary>
    /// The token clears after more than 24 hours since LivesForVideoTime. That time is rewritten on
    /// every call, so the gap is measured from the previous load or unpause.
    /// </summary>
    private static void CalculateEverydayLivesForVideoGift () {
        if (!string.IsNullOrEmpty (_userData.LivesForVideoTime)) {
            DateTime lastTimeVisit = DateTime.Parse (_userData.LivesForVideoTime);
            TimeSpan visitSpan = DateTime.Now - lastTimeVisit;
            if (visitSpan.TotalMinutes > (24 * 60)) {
                _userData.LivesForVideoToken = false;
            }
            _userData.LivesForVideoTime = DateTime.Now.ToString ("yyyy.MM.dd HH:mm:ss");
        } else {
            _userData.LivesForVideoTime = DateTime.Now.ToString ("yyyy.MM.dd HH:mm:ss");
        }
    }

    /// <summary>
    /// No offer flag is touched until more than 4320 minutes (three days) have passed since
    /// SpecialActionTime. Players with TotalPurchased of 20 or more get the VIP offer instead of
    /// the first or second one.
    /// </summary>
    private static void CalcualteTimeAction () {
        if (!string.IsNullOrEmpty (_userData.SpecialActionTime)) {
            DateTime lastTimeVisit = DateTime.Parse (_userData.SpecialActionTime);
            TimeSpan visitSpan = DateTime.Now - lastTimeVisit;
            if (visitSpan.TotalMinutes > 4320) {
                if (_userData.TotalPurchased < 20f) {
                    if (!_userData.FistActionPurchased) {
                        _firstAction = true;
                    } else {
                        if (visitSpan.TotalMinutes > 1580) {
                            _secondAction = false;
                        } else {
                            _firstAction = true;
                        }
                    }
                } else {
                    _vipAction = true;
                }
            }
        }
    }

    /// <summary>
    /// Clears the cross-promo token and restamps the time when no time is stored or
    /// CROSSPROMO_MIN_MINUTES have passed.
    /// </summary>
    private static void CalculateCrossPromo () {
        if (!string.IsNullOrEmpty (_userData.CrossPromoTime)) {
            DateTime lastTimeVisit = DateTime.Parse (_userData.CrossPromoTime);
            TimeSpan visitSpan = DateTime.Now - lastTimeVisit;
            if (visitSpan.TotalMinutes >= Constants.CROSSPROMO_MIN_MINUTES) {
                _userData.CrossPromoToken = false;
                _userData.CrossPromoTime = DateTime.Now.ToString ("yyyy.MM.dd HH:mm:ss");
            }
        } else {
            _userData.CrossPromoToken = false;
            _userData.CrossPromoTime = DateTime.Now.ToString ("yyyy.MM.dd HH:mm:ss");
        }
    }

    /// <summary>
    /// Same recalculation sequence as LoadUserData, but without rereading storage.
    /// </summary>
    public static void RefreshDataAfterUnpause()
    {
        CalculateEverydayGift();
        CalculateEverydayLivesForVideoGift();
        CalcualteLives();
        CalcualteTimeAction();
        CalculateCrossPromo();
    }

    /// <summary>
    /// Spends a life only when one is available. When lives were full, LiveTime restarts at this
    /// moment, because full lives never advance it and regeneration has to count from the first
    /// spent life.
    /// </summary>
    public static void StartBattle () {
        if (_userData.Lives > 0) {
            _fakeLives = _userData.Lives;
            if (_userData.Lives == Constants.MAX_LIVES) {
                _userData.LiveTime = DateTime.Now.ToString ("yyyy.MM.dd HH:mm:ss");
            }

            AppController control = AppController.GetInstance();
            AppController.GetAnalyticsSender().IncreaseGamesCount();

            if(AppController.GetInstance().currentLevelVersion == LevelType.Normal) {
                AppController.GetAnalyticsSender().IncreaseNormalModeTriesCount();
            }

            // Attempt counters follow the current level version. Normal raises both PlayCount and
            // NormalAttempts, while Bonus raises no counter but still costs a life.
            switch (control.currentLevelVersion) {
                case LevelType.Normal:
                        _userData.Seasons[control.currentSeason].Levels[control.currentLevel].PlayCount++;
                        _userData.Seasons[control.currentSeason].Levels[control.currentLevel].NormalAttempts++;
                    break;
                case LevelType.Jar:
                    _userData.Seasons[control.currentSeason].Levels[control.currentLevel].JarAttempts++;
                    break;
                case LevelType.Time:
                    _userData.Seasons[control.currentSeason].Levels[control.currentLevel].TimeAttempts++;
                    break;

            }

            _userData.Lives--;
        }

        // Runs even when no life was spent, so the timer and unlimited state are refreshed and the
        // record is saved.
        CalcualteLives ();

    }

    public static float GetTimer () {
        return _timer;
    }

    public static void IncreaseTimer () {
        _timer++;
        if (_isUnlimitedEnabled) {
            _unlimitedTime++;
        }
    }

    /// <summary>
    /// Sets every bonus count to 10 and refills lives. It also opens seasons 0 to season−1 and
    /// marks their levels fully completed, stopping in the last of those seasons at index level.
    /// For example, Cheat(2, 5) completes all of season 0 and levels 0–4 of season 1.
    /// </summary>
    public static void Cheat (int season, int level) {

        _userData.Lives = Constants.MAX_LIVES;
        _userData.Dolphins = 10;
        _userData.Hoops = 10;
        _userData.Tornados = 10;
        _userData.Hands = 10;

        for (int i = 0; i < season; i++) {
            _userData.Seasons [i].IsOpened = true;
            for (int ilevel = 0; ilevel < _userData.Seasons [i].Levels.Length; ilevel++) {
                if ((i + 1) >= season && ilevel >= level)
                    break;

                _userData.Seasons [i].Levels [ilevel].Moves = 1;
                _userData.Seasons [i].Levels [ilevel].Score = 1;
                _userData.Seasons [i].Levels [ilevel].Stars = 3;
                _userData.Seasons [i].Levels [ilevel].Time = 1;
                _userData.Seasons [i].Levels [ilevel].Win = true;
                _userData.Seasons [i].Levels [ilevel].PlayCount = 1;
            }


        }
        WriteUserData ();

    }

    /// <summary>
    /// Replaces all seasons with fresh ones, opening only season 0, and sets each bonus count to 3.
    /// </summary>
    public static void CheatClear () {
        _userData.Seasons = new PlayerData.Season[Constants.MAX_SEASON_COUNT];

        for (int i = 0; i < _userData.Seasons.Length; i++) {
            _userData.Seasons [i] = new PlayerData.Season ();

            if (i == 0)
                _userData.Seasons [i].IsOpened = true;

        }

        _userData.Dolphins = 3;
        _userData.Hoops = 3;
        _userData.Tornados = 3;
        _userData.Hands = 3;
        WriteUserData ();

    }

    /// <summary>
    /// Credits coins from the purchase type's table, writes the record, then notifies listeners.
    /// </summary>
    public static void AddPurchase (PurchaseType type) {
        Debug.Log (type + " purchased");
        int coins = GetCoinsFromPurchaseType (type);

        _userData.Coins += coins;
        WriteUserData ();

        FireOnCoinsChangedEvent ();
    }

    public static void OnSucessLoginedFirstTime () {
        _userData.Coins += Constants.AUTH_REWARD;
        WriteUserData ();

        FireOnCoinsChangedEvent ();
    }

    /// <summary>
    /// The table covers coin packs and special purchases. Any unlisted type credits 200.
    /// </summary>
    public static int GetCoinsFromPurchaseType (PurchaseType type) {
        switch (type) {
            case PurchaseType.CoinsPackage1:

                return 200;
            case PurchaseType.CoinsPackage2:

                return 700;
            case PurchaseType.CoinsPackage3:

                return 3000;
            case PurchaseType.CoinsPackage4:

                return 7500;
            case PurchaseType.Action1:
                return 700;
            case PurchaseType.Action2:
                return 1500;
            case PurchaseType.Chest:
                return 200;
            case PurchaseType.Level11:
                return 2000;
        }

        return 200;
    }

    public static void LoadOptions () {
        Options = PlayerPrefsSaver.ReadUserOptions ();
    }

    public static void SaveOptions () {
        PlayerPrefsSaver.WriteUserOptions (Options);
    }

    /// <summary>
    /// The null check keeps the event from throwing when no listener is attached.
    /// </summary>
    private static void FireOnCoinsChangedEvent () {
        if (OnCoinsChanged != null) {
            OnCoinsChanged ();
        }
    }

    /// <summary>
    /// Returns the level after the given one. On a season's last level it returns the next season's
    /// first level if that season is open. Otherwise it keeps the current position and sets
    /// IsNextSeasonLocked, and IsLastSeason is set when no further season exists.
    /// </summary>
    public static NextLevelData GetNextLevel (int currentSeason, int currentLevel) {
        NextLevelData data = new NextLevelData ();

        int nextLevel = (currentLevel + 1);

        if (nextLevel < _userData.Seasons [currentSeason].Levels.Length) {
            data.NextLevel = nextLevel;
            data.NextSeason = currentSeason;
        } else {
            int season = (currentSeason + 1);
            data.IsLastSeason = (season >= _userData.Seasons.Length);

            if(!data.IsLastSeason && _userData.Seasons [season].IsOpened) {
                data.NextLevel = 0;
                data.NextSeason = season;
            } else {
                data.NextLevel = currentLevel;
                data.NextSeason = currentSeason;
                data.IsNextSeasonLocked = true;
            }

            
        }

        return data;
    }

    /// <summary>
    /// Bonus indices 0–5 pay 100, 200, 500, 800, 1100 and 1500 coins, and any other index pays 0.
    /// </summary>
    public static int GetBonusLevelRevard (int bonusLevelIndex) {

        switch (bonusLevelIndex) {
            case 0:
                return 100;
            case 1:
                return 200;
            case 2:
                return 500;
            case 3:
                return 800;
            case 4:
                return 1100;
            case 5:
                return 1500;
        }


        return 0;
    }

    
    #region SpecialAction
    public static bool GetLivesForVideoData () {
        return _userData.LivesForVideoToken;
    }
    #endregion

    #region EverydayGift
    /// <summary>
    /// Returns -1 when today's gift was already taken, and otherwise the streak day 0–4 for
    /// ConsumeEveryDayGift.
    /// </summary>
    public static int GetEverdayGiftData () {
        return ((_userData.GiftToken) ? ( -1) : (_userData.DayGift));
    }
    #endregion

    #region EverydayLivesForVideo
    /// <summary>
    /// Sets the token in memory only; it reaches storage with the next write.
    /// </summary>
    public static void ConsumeEveryDayLivesForVideoGift () {
        _userData.LivesForVideoToken = true;
    }
    #endregion

    #region MovesFromFriends
    /// <summary>
    /// Marks the gift taken and pays the reward for giftDay. Days 0–3 add coins, and day 4 adds one
    /// of each bonus item. Any other day pays nothing but still sets the token and saves.
    /// </summary>
    public static PackagePurchased ConsumeEveryDayGift (int giftDay) {
        PackagePurchased package = new PackagePurchased ();
        package.Price = 0;

        _userData.GiftToken = true;

        switch (giftDay) {
            case 0:
                _userData.Coins += Constants.EVERYDAY_GIFT_1;
                package.Count = Constants.EVERYDAY_GIFT_1;
                break;
            case 1:
                _userData.Coins += Constants.EVERYDAY_GIFT_2;
                package.Count = Constants.EVERYDAY_GIFT_2;
                break;
            case 2:
                _userData.Coins += Constants.EVERYDAY_GIFT_3;
                package.Count = Constants.EVERYDAY_GIFT_3;
                break;
            case 3:
                _userData.Coins += Constants.EVERYDAY_GIFT_4;
                package.Count = Constants.EVERYDAY_GIFT_4;
                break;
            case 4:
                _userData.Hands++;
                _userData.Tornados++;
                _userData.Dolphins++;
                _userData.Hoops++;
                package.Count = Constants.EVERYDAY_GIFT_5;

                break;
        }

        WriteUserData ();
        FireOnCoinsChangedEvent ();
        return package;
    }

    /// <summary>
    /// Hands out the stored extra-move gift once, clearing and saving it. CalculateEverydayGift
    /// also clears it when a new gift period starts.
    /// </summary>
    public static int ConsumeEverydayGiftMoves()
    {
        if(_userData.ExtraMovesGift>0)
        {
            int moves = _userData.ExtraMovesGift;
            _userData.ExtraMovesGift = 0;
            WriteUserData();
            return moves;
        }
        return 0;
    }


    #endregion

    #region  CROSS_PROMO

    /// <summary>
    /// Returns -1 while the promo was already consumed or the player is still in the first season
    /// below CROSSPROMO_MIN_LEVEL, and 1 otherwise.
    /// </summary>
    public static int GetCrossPromoData () {

        OpenedLevelData data = GetOpenedLevel();

        if (_userData.CrossPromoToken || (data.OpenedSeason <= 0 && data.OpenedLevel < Constants.CROSSPROMO_MIN_LEVEL))
            return -1;
        return 1;


    }

    public static void ConsumeCrossPromo () {
        _userData.CrossPromoToken = true;
        WriteUserData ();
    }

    #endregion

    #region SEASONS

    /// <summary>
    /// Opens the season at index 1, the one after the starting season.
    /// </summary>
    public static void OpenFirstSeasonForFree () {

        _userData.Seasons [1].IsOpened = true;
        WriteUserData ();

    }


    /// <summary>
    /// When stars is false, opening costs 400 coins. The event fires in either case.
    /// </summary>
    public static void OpenSeason (int season, bool stars) {

        _userData.Seasons [season].IsOpened = true;

        if (!stars)
            _userData.Coins -= 400;
        FireOnCoinsChangedEvent ();
        WriteUserData ();

    }

    #endregion

    #region UNLIM_ACTION

    /// <summary>
    /// Accumulates real-money spend, which isPurchasedSmth and CalcualteTimeAction read.
    /// </summary>
    public static void ReportPurchaseForAction (float price, PurchaseType type) 
    {
        _userData.TotalPurchased += price;
        WriteUserData();
    }

    public static bool GetFirstAction () {
        return _firstAction;
    }

    public static bool GetSecondAction () {
        return _secondAction;
    }

    public static bool GetVipAction () {
        return _vipAction;
    }

    #endregion

    #region MULTIPLAEYR

    public static void OnQuestRewardCompleted () {
        _userData.Coins += Constants.QUEST_COINS;
        FireOnCoinsChangedEvent ();
        WriteUserData ();
    }

    /// <summary>
    /// Pays REQUEST_COINS for each sent request. For example, 3 requests pay three times the
    /// constant.
    /// </summary>
    public static void OnRequestSended (int count) {
        _userData.Coins += Constants.REQUEST_COINS * count;
        FireOnCoinsChangedEvent ();
        WriteUserData ();
    }

    public static void SetLastSocialType (SocialNetworkType type) {
        _userData.LastSocialType = type;
    }

    public static void SetLastSocialUserId (string uid) {
        _userData.LastSocialUserId = uid;
    }

    public static SocialNetworkType GetLastSocialType () {
        return _userData.LastSocialType;
    }

    public static string GetLastSocialUserId () {
        return _userData.LastSocialUserId;
    }

    /// <summary>
    /// Clears all level and bonus-level progress, closes every season except the first and keeps
    /// currency and items. Nothing is written here.
    /// </summary>
    public static void ResetUserProgress () {
        for (int i = 0; i < _userData.Seasons.Length; i++) {
            _userData.Seasons [i].IsOpened = false;
            for (int ilevel = 0; ilevel < _userData.Seasons [i].Levels.Length; ilevel++) {
                _userData.Seasons [i].Levels [ilevel].Score = 0;
                _userData.Seasons [i].Levels [ilevel].PlayCount = 0;
                _userData.Seasons [i].Levels [ilevel].Stars = 0;
                _userData.Seasons [i].Levels [ilevel].Moves = 0;
                _userData.Seasons [i].Levels [ilevel].Time = 0;
                _userData.Seasons [i].Levels [ilevel].Win = false;
            }
            for (int ilevel = 0; ilevel < _userData.Seasons [i].BonusLevels.Length; ilevel++) {
                _userData.Seasons [i].BonusLevels [ilevel].Score = 0;
                _userData.Seasons [i].BonusLevels [ilevel].PlayCount = 0;
                _userData.Seasons [i].BonusLevels [ilevel].Stars = 0;
                _userData.Seasons [i].BonusLevels [ilevel].Moves = 0;
                _userData.Seasons [i].BonusLevels [ilevel].Time = 0;
                _userData.Seasons [i].BonusLevels [ilevel].Win = false;
            }
        }
        _userData.Seasons [0].IsOpened = true;
    }

    /// <summary>
    /// Builds the server progress model from the leading run of opened seasons, stopping at the
    /// first closed one. It exports only play count, score and win per level. Reuses the given
    /// object when one is passed.
    /// </summary>
    public static ServerDataModel.SocialPlayerData GetSocialPlayerProgress (ServerDataModel.SocialPlayerData data = null) {
        if (data == null)
            data = new ServerDataModel.SocialPlayerData ();
        int counter = 0;
        for (int i = 0; i < _userData.Seasons.Length; i++) {
            if (!_userData.Seasons [i].IsOpened)
                break;
            counter++;
        }

        Debug.Log ("Seasons opened: " + counter);

        data.user.seasons = new ServerDataModel.SeasonData[counter];

        for (int i = 0; i < counter; i++) {
            if (_userData.Seasons [i].IsOpened == false)
                break;
            data.user.seasons [i] = new ServerDataModel.SeasonData ();
            data.user.seasons [i].season_id = i + 1;
            data.user.seasons [i].checkpoints = new ServerDataModel.CheckpointData[_userData.Seasons [i].Levels.Length];

            for (int ilevel = 0; ilevel < _userData.Seasons [i].Levels.Length; ilevel++) {
                data.user.seasons [i].checkpoints [ilevel] = new ServerDataModel.CheckpointData ();
                // Checkpoint ids are global and one-based. For example, with 20 levels per season,
                // season index 1 and level index 0 give id 21.
                data.user.seasons [i].checkpoints [ilevel].checkpoint_id = (ilevel + 1) + i * Constants.MAX_LEVEL_IN_SEASON;
                data.user.seasons [i].checkpoints [ilevel].checkpoint_number = ilevel + 1;
                data.user.seasons [i].checkpoints [ilevel].play_count = _userData.Seasons [i].Levels [ilevel].PlayCount;
                data.user.seasons [i].checkpoints [ilevel].point = _userData.Seasons [i].Levels [ilevel].Score;
                data.user.seasons [i].checkpoints [ilevel].win = _userData.Seasons [i].Levels [ilevel].Win;
            }
        }

        return data;

    }

    /// <summary>
    /// Replaces local level progress with the server copy. It clears main levels, though not bonus
    /// levels, then opens each season present in the data and skips entries beyond local bounds.
    /// Stars are recomputed from score for won levels. Nothing is written here.
    /// </summary>
    public static void SetUserData (ServerDataModel.SocialPlayerData socialPlayerData) {
        for (int i = 0; i < _userData.Seasons.Length; i++) {
            _userData.Seasons [i].IsOpened = false;
            for (int ilevel = 0; ilevel < _userData.Seasons [i].Levels.Length; ilevel++) {
                _userData.Seasons [i].Levels [ilevel].Score = 0;
                _userData.Seasons [i].Levels [ilevel].PlayCount = 0;
                _userData.Seasons [i].Levels [ilevel].Stars = 0;
                _userData.Seasons [i].Levels [ilevel].Moves = 0;
                _userData.Seasons [i].Levels [ilevel].Time = 0;
                _userData.Seasons [i].Levels [ilevel].Win = false;
            }
        }
        _userData.Seasons [0].IsOpened = true;
        for (int i = 0; i < socialPlayerData.user.seasons.Length; i++) {
            if (i >= _userData.Seasons.Length)
                continue;
            _userData.Seasons [i].IsOpened = true;
            for (int ilevel = 0; ilevel < socialPlayerData.user.seasons [i].checkpoints.Length; ilevel++) {
                if (ilevel >= _userData.Seasons [i].Levels.Length)
                    continue;
                _userData.Seasons [i].Levels [ilevel].Score = socialPlayerData.user.seasons [i].checkpoints [ilevel].point;
                _userData.Seasons [i].Levels [ilevel].PlayCount = socialPlayerData.user.seasons [i].checkpoints [ilevel].play_count;
                _userData.Seasons [i].Levels [ilevel].Win = socialPlayerData.user.seasons [i].checkpoints [ilevel].win;
                if (_userData.Seasons [i].Levels [ilevel].Win) {
                    _userData.Seasons [i].Levels [ilevel].Stars = AppController.GetInstance ().GetStarsForLevel (i, ilevel, socialPlayerData.user.seasons [i].checkpoints [ilevel].point);
                } else {
                    _userData.Seasons [i].Levels [ilevel].Stars = 0;
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// The stored flag is overridden to false as soon as the second season is open or the first
    /// level shows any win, score or play.
    /// </summary>
    public static bool IsApplicationFirstLaunch()
    {
        bool state = _userData.ApplicationFirstLaunch;

        if(_userData.Seasons[1].IsOpened)
            state = false;

        if(_userData.Seasons[0].Levels[0].Win || _userData.Seasons[0].Levels[0].Score > 0 || _userData.Seasons[0].Levels[0].PlayCount > 0)
            state = false;

        return state;
    }

    public static void SetApplicationFirstLaunch(bool state)
    {
        _userData.ApplicationFirstLaunch = state;
    }

    #region Video

    /// <summary>
    /// The result type chosen for the video that was shown. GiveAdReward pays according to it.
    /// </summary>
    public static VideoResultAction videoResult;
    public static VideoResultAction expectedVideoResult;
    /// <summary>
    /// Called by GiveAdReward for FreeMoves and needs to be assigned before that case runs.
    /// </summary>
    public static Action reward;

    public static void GiveAdReward()
    {
        switch(videoResult)
        {
            case VideoResultAction.FreeMoves:
                reward();
                break;
            case VideoResultAction.FreeLifes:
                // The video life is added with no comparison against MAX_LIVES.
                _userData.Lives++;
                WriteUserData();
                break;
            case VideoResultAction.FreeCoins:
                _userData.Coins += Constants.AD_REWARD;
                FireOnCoinsChangedEvent();
                WriteUserData();
                break;
        }
    }

    #endregion

    public static TaskController taskControllerForAnalytics;
    public static string screenAnalytics;
    public static int coinsActiveForAnalytics;
    #region MoveFromFRIEND

    public static void SetMovesFromFriendsTime (string timeStamp) {
        _userData.MovesFromFriendsTime = timeStamp;
    }

    public static string GetMovesFromFriendsTime () {
        return _userData.MovesFromFriendsTime;
    }


    public static int invintationCounter;

    #endregion



    /// <summary>
    /// Shows the window when no time is recorded or more than 86400 seconds (one day) have passed.
    /// The stored text is parsed with the exact format that WriteInActionTime produces.
    /// </summary>
    public static bool IsShowInActionWindow()
    {
        if (_userData != null && _userData.LastInActionTime != null && _userData.LastInActionTime.Length > 0)
        {

            DateTime lastInActionTime = DateTime.ParseExact(_userData.LastInActionTime, "yyyy.MM.dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            TimeSpan showInActionDiff = DateTime.Now.Subtract(lastInActionTime);
            if (showInActionDiff.TotalSeconds <= 86400)
            {
                return false;
            }
        }

        return true;
    }

    public static void WriteInActionTime()
    {
        _userData.LastInActionTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
        WriteUserData();
    }

    public static int GetAmountBonusesUsed()
    {
        return _userData.AmountBonusesUsed;
    }

    /// <summary>
    /// Adds one use and saves immediately.
    /// </summary>
    public static void AddAmountBonusesUsed()
    {
        _userData.AmountBonusesUsed++;
        WriteUserData();
    }

}
