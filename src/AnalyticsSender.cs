/*
 * Stamps device, install, environment and social data onto each AnalyticsEvent and hands the event
 * to every registered analytics worker. It also keeps persistent counters in PlayerPrefs. Init
 * must run before SendEvent. Init creates the worker list, starts the Adjust SDK when a platform
 * token is set, reads the Android id, requests the device id through a callback and records or
 * loads the install time. AddSocialData stores a profile and friend counts that later events copy;
 * until it is called, the user fields stay unset. Each counter getter returns 0 for a missing key,
 * and each Increase method reads, adds one and writes back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AnalyticsSender : MonoBehaviour
{
	private const string EVENT_ID_KEY = "event_id";
	private const string GAMES_COUNT_KEY = "games_count";
	private const string NORMAL_TRIES_KEY = "normal_tries";
	private const string JAR_TRIES_KEY = "jar_tries";
	private const string TIME_TRIES_KEY = "time_tries";
	private const string INNER_TRANSACTION_ID_KEY = "inner_transaction_id";
	private const string OUT_TRANSACTION_ID_KEY = "out_transaction_id";
	private const string VIRAL_ID_KEY = "viral_id";
	private const string INSTALL_TIME_KEY = "install_time";

	/// <summary>
	/// Created in Init. SendEvent loops over it, so calling SendEvent before Init throws on the
	/// null list.
	/// </summary>
	private List<IAnalyticsWorker> _workers;
	public FieldReplayReason FReplayReason;
	public static TransactionItem Item;
	public static TransactionReason Reason;

	public DeviceIdBridge IdBridge;

	public string AndroidAppId;
	public string iOSAppId;

	private string android_id;
	/// <summary>
	/// Set only by the OnDeviceIdToken callback. Until that runs, events fall back to
	/// SystemInfo.deviceUniqueIdentifier.
	/// </summary>
	private string device_id;
	public string bundle_version;
	private string install_time;

	private SocialProfile _profile;
	private int app_friends;
	private int inv_friends;
	private int all_friends;

	public bool Sandbox;
	public bool Test;
	public string AdjustAndroidToken;
	public string AdjsutIosToken;

	/// <summary>
	/// Maps a transaction item to the price of its bonus package. None, and any value without a
	/// case, gives 0.
	/// </summary>
	public static int GetPriceOpenItem(TransactionItem item)
	{
		switch(item)
		{
		case TransactionItem.None:
		{
			return 0;
		}
		case TransactionItem.Package1:
		{
			return UserDataHolder.GetBonusPackagePrice(BonusPackageType.Package1);
		}
		case TransactionItem.Package2:
		{
			return UserDataHolder.GetBonusPackagePrice(BonusPackageType.Package2);
		}
		case TransactionItem.Package3:
		{
			return UserDataHolder.GetBonusPackagePrice(BonusPackageType.Package3);
		}
		case TransactionItem.Package4:
		{
			return UserDataHolder.GetBonusPackagePrice(BonusPackageType.Package4);
		}
		case TransactionItem.Package5:
		{
			return UserDataHolder.GetBonusPackagePrice(BonusPackageType.Package5);
		}
		case TransactionItem.Package6:
		{
			return UserDataHolder.GetBonusPackagePrice(BonusPackageType.Package6);
		}
		case TransactionItem.Package7:
		{
			return UserDataHolder.GetBonusPackagePrice(BonusPackageType.Package7);
		}
		case TransactionItem.Package8:
		{
			return UserDataHolder.GetBonusPackagePrice(BonusPackageType.Package8);
		}
		}
		return 0;
	}

	public void Init()
	{
		_workers = new List<IAnalyticsWorker>();

		CustomWorkerAnalyticsInitData customData = new CustomWorkerAnalyticsInitData();
		// Android uses AndroidAppId. Every other platform, including the editor, uses iOSAppId and
		// the iOS token below.
		customData.App = Application.platform == RuntimePlatform.Android ? AndroidAppId : iOSAppId;
		string key = string.Empty;
		if(Application.platform == RuntimePlatform.Android)
		{
			key = AdjustAndroidToken;
		}
		else
		{
			key = AdjsutIosToken;
		}
		// Adjust starts only when the chosen token is non-empty. With Sandbox set it runs in the
		// sandbox environment with Info logging; otherwise it runs in production with Warn
		// logging.
		if(!string.IsNullOrEmpty(key))
		{
			if(Sandbox)
			{
				Adjust.appDidLaunch(key, com.adjust.sdk.AdjustUtil.AdjustEnvironment.Sandbox, com.adjust.sdk.AdjustUtil.LogLevel.Info, true);
			}
			else
			{
				Adjust.appDidLaunch(key, com.adjust.sdk.AdjustUtil.AdjustEnvironment.Production, com.adjust.sdk.AdjustUtil.LogLevel.Warn, false);
			}
		}

		CustomAnalyticsWorker worker = new CustomAnalyticsWorker(customData);
		_workers.Add(worker);

		IdBridge.Init();
		android_id = IdBridge.GetAndroidID();
		// The id arrives later through OnDeviceIdToken, so events sent before then use the
		// fallback id.
		IdBridge.Getidfv_gadid(OnDeviceIdToken);
		
		// The install time is written once, on the first Init, as local time in yyyy.MM.dd
		// HH:mm:ss format. Later runs load it back. Clearing PlayerPrefs resets it.
		if(!PlayerPrefs.HasKey(INSTALL_TIME_KEY))
		{
			install_time = System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
			PlayerPrefs.SetString(INSTALL_TIME_KEY, install_time);
		}
		else
		{
			install_time = PlayerPrefs.GetString(INSTALL_TIME_KEY);

		}
	}

	private void OnDeviceIdToken(string id)
	{
		device_id = id;
	}

	public static string OSVersion
	{
		get
		{
			// On iOS the "iPhone OS " prefix is stripped. On Android the API level is read through
			// JNI from Build.VERSION.SDK_INT, so the result is a number such as "30" rather than a
			// release name. Other platforms get the full operatingSystem text.
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				System.IntPtr version = AndroidJNI.FindClass("android.os.Build$VERSION");
				System.IntPtr sdkInt = AndroidJNI.GetStaticFieldID(version, "SDK_INT", "I");
				return AndroidJNI.GetStaticIntField(version, sdkInt).ToString();
			}

			return SystemInfo.operatingSystem;
		}
	}
	
	private void AddMitaroTrackerMetadata(AnalyticsEvent ev)
	{
		if(Sandbox)
		{
			ev.environment = "sandbox";
		}
		else
		{
			ev.environment = "production";
		}
		// Test overrides Sandbox: with Test set, the environment is "test" whatever Sandbox says.
		if(this.Test)
		{
			ev.environment = "test";
		}
		if(!string.IsNullOrEmpty(device_id))
		{
			ev.idfv_gadid = device_id;
		}
		else
		{
			ev.idfv_gadid = SystemInfo.deviceUniqueIdentifier;
		}
		ev.app_id = Application.platform == RuntimePlatform.Android ? AndroidAppId : iOSAppId;
		ev.android_id = android_id;
		ev.app_version = bundle_version;
		ev.device_language = Application.systemLanguage.ToString();
		ev.device_manufacturer = SystemInfo.deviceModel;
		ev.device_model = SystemInfo.deviceModel;
		ev.screen_resolution = string.Format("{0}x{1}", Screen.width, Screen.height);
		ev.os_name = SystemInfo.operatingSystem;
		ev.os_version = OSVersion;
		ev.location_star_total = UserDataHolder.GetTotalStars();

		// game_count is set only while the scene named "game" is loaded. In any other scene it
		// keeps the 0 it had from construction.
		if( Application.loadedLevelName == "game" )
		{
			ev.game_count = GetGamesCount(); 
		}
		
		ev.install_time = install_time;

		if(_profile != null)
		{
			ev.uid = _profile.Uid;
			ev.user_friends_app = app_friends;
			ev.user_friends_invitable = inv_friends;
			ev.user_friends_total = all_friends;
			ev.user_city_app = _profile.City;
			ev.user_age_app = _profile.Age;
			ev.user_country_app = _profile.Country;
			// Sex values 0, 1 and 2 map to "z", "f" and "m". Any other value leaves
			// user_gender_app null.
			switch(_profile.Sex)
			{
			case 0:
			{
				ev.user_gender_app = "z";
				break;
			}
			case 1:
			{
				ev.user_gender_app = "f";
				break;
			}
			case 2:
			{
				ev.user_gender_app = "m";
				break;
			}
			}
		}
	}
	/// <summary>
	/// Only stores the data; events built later copy it. The total is the sum of the two counts, so
	/// 4 in-app and 10 invitable friends give 14.
	/// </summary>
	public void AddSocialData(SocialProfile profile, int inAppFriendsCount, int invFriendsCount)
	{
		_profile = profile;
		app_friends = inAppFriendsCount;
		inv_friends = invFriendsCount;
		all_friends = app_friends + inv_friends;
	}
	
	public void SendEvent(AnalyticsEvent ev)
	{
		// Metadata is written into the caller's object, and every worker receives that same filled
		// object.
		AddMitaroTrackerMetadata(ev);
		foreach(IAnalyticsWorker worker in _workers)
		{
			worker.SendObject(ev);
		}
	}
	
	/*
	 * Event ID
	 */
	public int GetEventID()
	{
		// Gives 0 on the first call. After that it gives one more than the stored value and stores
		// it, so a stored 7 gives 8. Each call uses up an id.
		int id = 0;
		if(PlayerPrefs.HasKey(EVENT_ID_KEY))
		{
			id = PlayerPrefs.GetInt(EVENT_ID_KEY) + 1;
		}
		PlayerPrefs.SetInt(EVENT_ID_KEY, id);
		return id;
	}
	/*
	 * Games count
	 */ 
	public int GetGamesCount()
	{
		if(PlayerPrefs.HasKey(GAMES_COUNT_KEY))
		{
			return PlayerPrefs.GetInt(GAMES_COUNT_KEY);
		}
			return 0;
	}
	
	public void IncreaseGamesCount()
	{
		// A missing key counts as 0, so the first call stores 1. This differs from GetEventID,
		// which hands out 0 first.
		int count = GetGamesCount();
		count ++;
		PlayerPrefs.SetInt(GAMES_COUNT_KEY, count);
	}
	
	/*
	 * Normal mode tries
	 */ 
	public int GetNormalModeTriesCount()
	{
		if(PlayerPrefs.HasKey(NORMAL_TRIES_KEY))
		{
			return PlayerPrefs.GetInt(NORMAL_TRIES_KEY);
		}
		return 0;
	}
	
	public void IncreaseNormalModeTriesCount()
	{
		// Uses the same read, add one and store step as IncreaseGamesCount, under its own key.
		int count = GetNormalModeTriesCount();
		count ++;
		PlayerPrefs.SetInt(NORMAL_TRIES_KEY, count);
	}
	
	/*
	 * Inner Transaction ID
	 */
	public int GetInnerTransactionId()
	{
		if(PlayerPrefs.HasKey(INNER_TRANSACTION_ID_KEY))
		{
			return PlayerPrefs.GetInt(INNER_TRANSACTION_ID_KEY);
		}
		return 0;
	}
	
	public void IncreaseInnerTransactionId()
	{
		// Every Increase method writes only its own key, so the counters never affect one another.
		int count = GetInnerTransactionId();
		count ++;
		PlayerPrefs.SetInt(INNER_TRANSACTION_ID_KEY, count);
	}
	/*
	 * Out Transaction ID;
	 */ 
	public int GetOutTransactionId()
	{
		if(PlayerPrefs.HasKey(OUT_TRANSACTION_ID_KEY))
		{
			return PlayerPrefs.GetInt(OUT_TRANSACTION_ID_KEY);
		}
		return 0;
	}
	
	public void IncreaseOutTransactionId()
	{
		int count = GetOutTransactionId();
		count ++;
		PlayerPrefs.SetInt(OUT_TRANSACTION_ID_KEY, count);
	}
	/*
	 * Viral Id
	 */ 
	public int GetViralId()
	{
		if(PlayerPrefs.HasKey(VIRAL_ID_KEY))
		{
			return PlayerPrefs.GetInt(VIRAL_ID_KEY);
		}
		return 0;
	}
	
	/// <summary>
	/// After n calls GetViralId returns n, since the counter starts from 0.
	/// </summary>
	public void IncreaseViralId()
	{
		int count = GetViralId();
		count ++;
		PlayerPrefs.SetInt(VIRAL_ID_KEY, count);
	}
}
