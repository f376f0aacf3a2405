/// <summary>
/// Holds the game's tuning numbers as constants: board size, piece scores, prices, rewards, timers,
/// limits and store or social links. Of these, AnalyticsEvent reads MAX_LEVEL_IN_SEASON to number
/// levels across seasons.
/// </summary>
public class Constants
{
	public const int CELL_SIZE = 64;
	public const int ITEM_SPEED = 750;
	public const int FIELD_SIZE = 8;
	public const int LONG_COUNT = 4;
	public const int SUPER_LONG_COUNT = 5;
	
	public const int BOOT_POINTS = 5000;
	public const int FISH_POINTS = 100;
	public const int FISH_TARGET_POINTS = 500;
	public const int JAR_POINTS = 1000;
	public const int PACKAGE_POINTS = 1000;
	public const int INFECTED_POINTS = 500;
	public const int LOCKED_POINTS = 300;
	public const int WEB_POINTS = 600;
	public const int TILE_POINTS = 50;
	public const int LONG_POINTS = 100;
	public const int CROSS_POINTS = 200;
	public const int SUPER_LONG_POINTS = 500;
	
	public const int BONUS_PRICE_HOOP = 300;
	public const int BONUS_PRICE_DOLPHIN= 400;
	public const int BONUS_PRICE_TORNADO = 500;
	
	public const int MOVES_PRICE = 100;
	public const int MOVES_RESTORED = 5;
	public const int AD_MOVES_RESTORED = 3;
	public const int TIME_RESTORED = 10;
	public const int DRAGON_COMBOS = 10;
	public const int HELPER_STEPS = 3;
	
	public const int MAX_TRYOUT_VIDEO = 5;
	public const int AD_LIVES_FOR_VIDEO = 1;
	public const int MAX_LIVES = 5;
	/// <summary>
	/// AnalyticsEvent numbers a level as season * 12 + level + 1. Season 0, level 0 is 1, and the
	/// last level of the 56th season is 55*12+11+1 = 672.
	/// </summary>
	public const int MAX_LEVEL_IN_SEASON = 12;
	public const int MAX_BONUS_LEVEL_COUNT = 6;
	public const int MAX_SEASON_COUNT = 56;
	public const int MAX_SEASONS_IN_PAGE = 10;
	public const int CONCHES_TO_BOUNS = 20;
	public const int DEFAULT_COINS = 250;
	/// <summary>
	/// Both values are in minutes: 1440 is 24 hours and 2880 is 48 hours.
	/// </summary>
	public const int GIFT_MIN_MINUTES = 1440;
	public const int GIFT_MAX_MINUTES = 2880;
	public const int SEASON_PRICE = 400;
	
	/// <summary>
	/// 4320 minutes is 72 hours.
	/// </summary>
	public const int ACTION_TIME_MINUTES = 4320;
	public const int ACTION_TIME_MINUTES_MAX = 1580;
	public const int ACTION_VIP_MONEY = 20;
	
	public const int AUTH_REWARD = 500;
	public const int LIVE_RESTORE_TIME = 1800;
	/// <summary>
	/// 259200 is 144 times LIVE_RESTORE_TIME's 1800.
	/// </summary>
	public const int UNLIMITED_TIME = 259200;
	
	public const int COINS_1 = 200;
	public const int COINS_1_FREE = 0;
	public const int COINS_2 = 700;
	public const int COINS_2_FREE = 200;
	public const int COINS_3 = 3000;
	public const int COINS_3_FREE = 500;
	public const int COINS_4 = 7500;
	public const int COINS_4_FREE = 2500;
	
	public const int ACTION_1_COINS = 700;
	public const int ACTION_2_COINS = 1500;
	public const int ACTION_1_PURCHASE = 200;
	public const int ACTION_1_ADD = 500;
	public const int ACTION_2_PURCHASE = 500;
	public const int ACTION_2_ADD = 1000;
	public const int ACTION_LEVEL_11_COINS = 2000;
	public const int ACTION_CHEST_COINS = 200;
	public const int LIVES_PRICE = 100;
	
	/// <summary>
	/// The packages alternate between two tiers: odd numbers cost 400 with size 3, even numbers
	/// cost 2000 with size 18.
	/// </summary>
	public const int PACKAGE_1 = 400;
	public const int PACKAGE_1_SIZE = 3;
	public const int PACKAGE_2 = 2000;
	public const int PACKAGE_2_SIZE = 18;
	public const int PACKAGE_3 = 400;
	public const int PACKAGE_3_SIZE = 3;
	public const int PACKAGE_4 = 2000;
	public const int PACKAGE_4_SIZE = 18;
	public const int PACKAGE_5 = 400;
	public const int PACKAGE_5_SIZE = 3;
	public const int PACKAGE_6 = 2000;
	public const int PACKAGE_6_SIZE = 18;
	public const int PACKAGE_7 = 400;
	public const int PACKAGE_7_SIZE = 3;
	public const int PACKAGE_8 = 2000;
	public const int PACKAGE_8_SIZE = 18;
	
	public const int DUMMY2_SCORE = 6000;
	
	public const int QUEST_COINS = 500;
	
	/// <summary>
	/// 1440 minutes is 24 hours.
	/// </summary>
	public const int REQUEST_MINUTES = 1440;
	public const int MAX_REQUESTS = 20;
	public const int REQUEST_COINS = 10;
	
	public const int TUTORIAL_HOOP = 5;
	public const int TUTORIAL_DOLPHIN = 8;
	public const int TUTORIAL_TORNADO = 12;
	public const int LEVEL_SPECIAL_OFFER = 38;
	
	public const string APP_LINK_FB = "https://apps.facebook.com/goodiesgame";
	public const string APP_LINK_VK = "http://vk.com/appYOUR_VK_APP_ID";
	public const string APP_LINK_OK = "http://ok.ru/game/goodies";
	public const string RATE_URL = "market://details?id=com.mitaro.goodies";
	public const string RATE_URL_IOS = "itms-apps://itunes.apple.com/app/idYOUR_APPSTORE_APP_ID";
	
	public const int FACT_PLAY_COUNTS = 5;
	public const string EngCollectionName = "Eng";
	public const string RusCollectionName = "Ru";

	public const int EVERYDAY_GIFT_1 = 10;
	public const int EVERYDAY_GIFT_2 = 30;
	public const int EVERYDAY_GIFT_3 = 50;
	public const int EVERYDAY_GIFT_4 = 100;
	public const int EVERYDAY_GIFT_5 = 4;
	public const int COINS_FROM_FRIEND = 10;

	public const int MAX_SOUND_TONE = 8;

	public const int MESSAGE_LIVE_TIME = 48;

	public const int INFECTED_STEPS = 2;
	public const int LEVEL_TOP_COUNT = 3;

	public const int AD_REWARD = 25;

	public const float MAP_INACTION_TIME = 60.0f;
	/// <summary>
	/// 1 * 24 * 60 * 60 evaluates to 86400, the number of seconds in one day.
	/// </summary>
	public const float MAP_INACTION_DELAY_TIME = 1 * 24 * 60 * 60;

	public const int CROSSPROMO_MIN_LEVEL = 5;
	/// <summary>
	/// 1440 minutes is 24 hours.
	/// </summary>
	public const int CROSSPROMO_MIN_MINUTES = 1440;
}
