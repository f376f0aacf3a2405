using System;
using System.Collections.Generic;
using System.Globalization;
using ServerDataModel;
using ViralDataModel;

/// <summary>
/// Keeps the viral state (friends, requests, mail, the viral action counter) and saves it through
/// PlayerPrefsSaver after every change.
/// </summary>
public static class ViralController
{
	private static ViralData _data = new ViralData();

	public static void Init()
	{
		_data = PlayerPrefsSaver.ReadViralData();
		if (RemoveExpiredMessages())
		{
			Write();
		}
	}

	public static void RefreshDataAfterUnpause()
	{
		if (RemoveExpiredMessages())
		{
			Write();
		}
	}

	/// <summary>
	/// The mail the server holds for the player, received at login, replaces the list kept.
	/// </summary>
	public static void AddLivesMessages(List<MailPrize> messages)
	{
		_data.Messages = new List<MailPrize>(messages);
		RemoveExpiredMessages();
		Write();
	}

	/// <summary>
	/// The in-app friends coins can still be taken from today.
	/// </summary>
	public static void AddFriendWithCoin(List<string> friendIds)
	{
		_data.FriendsWithCoin = new List<string>(friendIds);
		Write();
	}

	public static void ReportCountFriendWithoutCoin(int count)
	{
		_data.FriendsWithoutCoinCount = count;
		Write();
	}

	public static void Report3FriendsInGame()
	{
		_data.ThreeFriendsInGame = true;
		Write();
	}

	/// <summary>
	/// The mail belongs to the account that logged out.
	/// </summary>
	public static void ReportLogout()
	{
		_data.Messages.Clear();
		Write();
	}

	public static void ReportClearFriends()
	{
		_data.FriendsWithCoin.Clear();
		_data.FriendsWithoutCoinCount = 0;
		Write();
	}

	public static void ReportAskLives()
	{
		_data.AskLivesCount++;
		_data.LastAskLivesTime = DateTime.Now.ToString(UserData.TIME_PATTERN);
		Write();
	}

	/// <summary>
	/// A mail pack has been answered (SocialWorker.ConsumeMessagePack).
	/// </summary>
	public static void ReportSendLives()
	{
		_data.SendLivesCount++;
		Write();
	}

	/// <summary>
	/// The mail window's answered mail leaves the list and the count.
	/// </summary>
	public static void RemoveMessages(List<int> ids)
	{
		_data.Messages.RemoveAll((MailPrize message) => ids.Contains(message.id));
		Write();
	}

	/// <summary>
	/// The mail not yet answered, for the mail window.
	/// </summary>
	public static List<MailPrize> GetMessages()
	{
		return new List<MailPrize>(_data.Messages);
	}

	/// <summary>
	/// The friends coins can still be asked of today, for the coins-from-friends window.
	/// </summary>
	public static List<string> GetFriendsWithCoin()
	{
		return new List<string>(_data.FriendsWithCoin);
	}

	/// <summary>
	/// Coins were asked of these friends: they are no longer candidates today.
	/// </summary>
	public static void ReportSendCoinsRequest(string[] friendIds)
	{
		foreach (string id in friendIds)
		{
			_data.FriendsWithCoin.Remove(id);
		}
		_data.CoinsRequestsCount += friendIds.Length;
		_data.LastCoinsRequestTime = DateTime.Now.ToString(UserData.TIME_PATTERN);
		Write();
	}

	public static int GetTotalMessagesCount()
	{
		return _data.Messages.Count;
	}

	public static void IncreaseViralActionId()
	{
		_data.ViralActionId++;
		Write();
	}

	public static int GetViralActionId()
	{
		return _data.ViralActionId;
	}

	/// <summary>
	/// Mail older than Constants.MESSAGE_LIVE_TIME hours is dropped; a time that does not read
	/// keeps the item. Returns whether anything was dropped.
	/// </summary>
	private static bool RemoveExpiredMessages()
	{
		DateTime now = DateTime.Now;
		int removed = _data.Messages.RemoveAll((MailPrize message) =>
		{
			DateTime sent;
			return DateTime.TryParseExact(message.time, UserData.TIME_PATTERN, CultureInfo.InvariantCulture, DateTimeStyles.None, out sent)
				&& (now - sent).TotalHours > Constants.MESSAGE_LIVE_TIME;
		});
		return removed > 0;
	}

	private static void Write()
	{
		PlayerPrefsSaver.WriteViralData(_data);
	}
}
