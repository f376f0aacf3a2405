/*
 * Builds one analytics record as a flat set of public fields and turns it into an object
 * dictionary, a string dictionary or a JSON string. The constructor takes a snapshot of the
 * player's coins, summed bonus count, lives, current level and furthest opened level, so the
 * record shows state at creation time, not at send time. Callers fill the event fields next.
 * AnalyticsSender.SendEvent then adds device, environment and social fields, and each worker reads
 * the finished object through ToDictionary or one of its wrappers.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsEvent:IAnalycicsObject
{
	/// <summary>
	/// These are the output key names. ToDictionary uses each one once, and Dictionary.Add throws
	/// on a repeated key, so every constant must stay distinct. event_name is written under the key
	/// "event", not "event_name".
	/// </summary>
	private const string EVENT_ID_KEY = "event_id";
	private const string EVENT_TIME_KEY = "event_time";
	private const string EVENT_NAME_KEY = "event";
	private const string EVENT_CATEGORY_KEY = "event_category";
	private const string EVENT_LABEL_KEY = "event_label";
	private const string EVENT_VALUE_KEY = "event_value";
	private const string EVENT_COUNT_KEY = "event_count";
	private const string COIN_OPERATIONS_KEY = "coin_operations";
	private const string ITEM_OPERATIONS_KEY = "item_operations";
	private const string VALUE2_KEY = "value2";
	private const string VALUE3_KEY = "value3";
	private const string VALUE4_KEY = "value4";
	private const string VALUE5_KEY = "value5";
	private const string VALUE6_KEY = "value6";
	private const string TEXT1_KEY = "text1";
	private const string SCREEN_KEY = "screen";
	private const string SCREEN_RESOLUTION_KEY = "screen_resolution";
	private const string BALANCE_COIN_KEY = "balance_coin";
	private const string BALANCE_ITEM_KEY = "balance_item";
	private const string BALANCE_ATTEMPTS_KEY = "balance_attempts";
	private const string LOCATION_STAR_TOTAL_KEY = "location_star_total";
	private const string LEVEL_KEY = "level";
	private const string LEVEL_LABEL_KEY = "level_label";
	private const string MAX_LEVEL_KEY = "max_level";
	private const string GAME_COUNT_KEY = "game_count";
	
	/// <summary>
	/// Keys for device, install and user profile data. AnalyticsSender fills these fields in place
	/// before the event reaches the workers.
	/// </summary>
	private const string APP_VERSION_KEY = "app_version";
	private const string ENVIRONMENT_KEY = "environment";
	private const string IDFV_GADID_KEY = "idfv_gadid";
	private const string ANDROID_ID_KEY ="android_id";
	private const string DEVICE_LANGUAGE_KEY = "device_language";
	private const string DEVICE_MANUFACTURER_KEY = "device_manufacturer";
	private const string DEVICE_MODEL_KEY = "device_model";
	private const string UID_KEY = "uid";
	private const string USER_AGE_APP_KEY = "user_age_app";
	private const string USER_GENDER_APP_KEY = "user_gender_app";
	private const string USER_COUNTRY_APP_KEY = "user_country_app";
	private const string USER_CITY_APP_KEY = "user_city_app";
	private const string USER_FRIENDS_TOTAL_KEY = "user_friends_total";
	private const string USER_FRIENDS_APP_KEY = "user_friends_app";
	private const string USER_FRIENDS_INVITABLE_KEY = "user_friends_invitable";
	private const string INSTALL_TIME_KEY = "install_time";
	private const string APP_ID_KEY = "app_id";
	private const string OS_NAME_KEY = "os_name";
	private const string OS_VERSION_KEY = "os_version";

	/// <summary>
	/// A field nobody sets keeps its default, null or 0, and is emitted with that value rather than
	/// left out.
	/// </summary>
	public string event_id;
	public string event_name;
	public string event_category;
	public string event_label;
	public int event_value;
	public int event_count;
	public int coin_operations;
	public int item_operations;
	public int value2;
	public int value3;
	public int value4;
	public int value5;
	public int value6;
	public string text1;
	public string screen;
	public int balance_coin;
	public int balance_item;
	public int balance_attempts;
	public int location_star_total;
	public int level;
	public string level_label;
	public int max_level;
	public int game_count;
	public string app_id;
	public string app_version;
	public string environment;
	public string idfv_gadid;
	public string android_id;
	public string device_language;
	public string device_manufacturer;
	public string device_model;
	public string screen_resolution;
	public string os_name;
	public string os_version;
	public string install_time;
	public string uid;
	public int user_age_app;
	public string user_gender_app;
	public string user_country_app;
	public string user_city_app;
	public int user_friends_total;
	public int user_friends_app;
	public int user_friends_invitable;

	/// <summary>
	/// Balances are read when the object is built. Create the event after the action it reports has
	/// changed coins or lives if the record must show the new amounts.
	/// </summary>
	public AnalyticsEvent()
	{
		balance_coin = UserDataHolder.GetCoins();
		// balance_item is one total over four bonus types, not a per-type count. For example, 2
		// MagicWand, 0 Tail, 1 Tornado and 3 Hand give 6.
		balance_item = UserDataHolder.GetBonus(BonusTypes.MagicWand) + UserDataHolder.GetBonus(BonusTypes.Tail) + 
			UserDataHolder.GetBonus(BonusTypes.Tornado) + UserDataHolder.GetBonus(BonusTypes.Hand);
		balance_attempts = UserDataHolder.GetLives();
		event_label = string.Empty;
		level = AppController.GetInstance().currentLevel;

		// A negative currentLevel is clamped to 0, so the record never carries a negative level.
		if(level < 0)
		{
			level = 0;
		}
		level_label = "z";
		OpenedLevelData data = UserDataHolder.GetOpenedLevel();
		if(data != null)
		{
			// Numbers the furthest opened level across seasons, counting from 1. Season 2, level 5
			// gives 2*12+5+1 = 30. When GetOpenedLevel returns null, max_level stays 0.
			max_level = data.OpenedSeason * Constants.MAX_LEVEL_IN_SEASON + data.OpenedLevel + 1;
		}
	}
	
	public string ToJsonString()
	{
		JsonObject.JSON json = new JsonObject.JSON();
		// The JSON output is built from the same dictionary as ToDictionary, so both outputs
		// always carry the same keys.
		json.fields = ToDictionary();
		return json.serialized;
	}
	
	public Dictionary<string, string> ToStringDictionary()
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		Dictionary<string, object> objectDic = ToDictionary();
		foreach(KeyValuePair<string, object> pair in objectDic)
		{
			// A null field becomes an empty string and an int becomes its decimal text, so level
			// 30 becomes "30". No key is dropped.
			dic.Add(pair.Key, pair.Value != null ? pair.Value.ToString() : string.Empty);
		}
		return dic;
	}
	
	public Dictionary<string, object> ToDictionary()
	{
		// Builds a new dictionary on each call with the same 43 keys whatever the field values
		// are, so a reader can count on every key being present.
		Dictionary<string, object> dic = new Dictionary<string, object>();
		
		dic.Add(EVENT_ID_KEY, event_id);
		dic.Add(EVENT_NAME_KEY, event_name);
		dic.Add(EVENT_CATEGORY_KEY, event_category);
		dic.Add(EVENT_LABEL_KEY, event_label);
		dic.Add(EVENT_VALUE_KEY, event_value);
		dic.Add(EVENT_COUNT_KEY, event_count);
		dic.Add(COIN_OPERATIONS_KEY, coin_operations);
		dic.Add(ITEM_OPERATIONS_KEY, item_operations);
		dic.Add(VALUE2_KEY ,value2);
		dic.Add(VALUE3_KEY, value3);
		dic.Add(VALUE4_KEY, value4);
		dic.Add(VALUE5_KEY, value5);
		dic.Add(VALUE6_KEY, value6);
		dic.Add(TEXT1_KEY, text1);
		dic.Add(SCREEN_KEY, screen);
		dic.Add(BALANCE_COIN_KEY, balance_coin);
		dic.Add(BALANCE_ITEM_KEY, balance_item);
		dic.Add(BALANCE_ATTEMPTS_KEY, balance_attempts);
		dic.Add(LOCATION_STAR_TOTAL_KEY, location_star_total);
		dic.Add(LEVEL_KEY, level);
		dic.Add(LEVEL_LABEL_KEY, level_label);
		dic.Add(MAX_LEVEL_KEY, max_level);
		dic.Add(GAME_COUNT_KEY, game_count);
		dic.Add(APP_ID_KEY, app_id);
		dic.Add(APP_VERSION_KEY, app_version);
		dic.Add(ENVIRONMENT_KEY, environment);
		dic.Add(IDFV_GADID_KEY, idfv_gadid);
		dic.Add(ANDROID_ID_KEY, android_id);
		dic.Add(DEVICE_LANGUAGE_KEY, device_language);
		dic.Add(DEVICE_MANUFACTURER_KEY, device_manufacturer);
		dic.Add(DEVICE_MODEL_KEY, device_model);
		dic.Add(SCREEN_RESOLUTION_KEY, screen_resolution);
		dic.Add(INSTALL_TIME_KEY, install_time);
		dic.Add(OS_NAME_KEY, os_name);
		dic.Add(OS_VERSION_KEY, os_version);
		dic.Add(UID_KEY, uid);
		dic.Add(USER_AGE_APP_KEY, user_age_app);
		dic.Add(USER_GENDER_APP_KEY, user_gender_app);
		dic.Add(USER_COUNTRY_APP_KEY, user_country_app);
		dic.Add(USER_CITY_APP_KEY, user_city_app);
		dic.Add(USER_FRIENDS_TOTAL_KEY, user_friends_total);
		dic.Add(USER_FRIENDS_APP_KEY, user_friends_app);
		dic.Add(USER_FRIENDS_INVITABLE_KEY, user_friends_invitable);
		return dic;
	}
}
