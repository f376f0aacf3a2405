using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using ZenviFen;

/// <summary>
/// Decides which special offer may be shown now. A caller prepares the offers that fit its
/// screen and releases one: the first prepared offer that is due, recorded as shown and saved.
/// An offer once shown is due again a day later. Init reads only the actions' own saved data,
/// so it may run before the user data is loaded.
/// </summary>
public class ActionsController : MonoBehaviour
{
	private const int SHOW_INTERVAL_MINUTES = 1440;

	private ActionsDataModel _data;
	private List<ActionType> _prepared = new List<ActionType>();

	public void Init()
	{
		_data = PlayerPrefsSaver.ReadActionsData();
		_prepared.Clear();
	}

	public void PrepareAction(ActionType type)
	{
		if (type != ActionType.None && !_prepared.Contains(type) && IsActionDue(type))
		{
			_prepared.Add(type);
		}
	}

	public ActionType ReleaseAction()
	{
		if (_prepared.Count == 0)
		{
			return ActionType.None;
		}

		ActionType type = _prepared[0];
		_prepared.Clear();

		_data.SetLastShowTime(type, DateTime.Now.ToString(UserData.TIME_PATTERN));
		PlayerPrefsSaver.WriteActionsData(_data);

		return type;
	}

	public void Reset()
	{
		_prepared.Clear();
	}

	/// <summary>
	/// The map's special offer, at most one a visit: the level offer while the level to play is
	/// Constants.LEVEL_SPECIAL_OFFER (as numbered on the map), else the timed offers UserDataHolder
	/// reckons from the player's first launch and spending; the VIP offer is the second, bigger one.
	/// </summary>
	public void ShowMapAction()
	{
		Reset();
		OpenedLevelData opened = UserDataHolder.GetOpenedLevel();
		if (opened.OpenedSeason * Constants.MAX_LEVEL_IN_SEASON + opened.OpenedLevel + 1 == Constants.LEVEL_SPECIAL_OFFER)
		{
			PrepareAction(ActionType.Level11);
		}
		if (UserDataHolder.GetFirstAction())
		{
			PrepareAction(ActionType.FirstAction);
		}
		if (UserDataHolder.GetSecondAction() || UserDataHolder.GetVipAction())
		{
			PrepareAction(ActionType.SecondAction);
		}

		ActionType type = ReleaseAction();
		if (type != ActionType.None)
		{
			GoodiesActionWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Action) as GoodiesActionWindow;
			window.Init(type, null);
		}
	}

	private bool IsActionDue(ActionType type)
	{
		string lastShowTime = _data.GetLastShowTime(type);
		if (string.IsNullOrEmpty(lastShowTime))
		{
			return true;
		}

		DateTime lastShow = DateTime.ParseExact(lastShowTime, UserData.TIME_PATTERN, CultureInfo.InvariantCulture);
		return (DateTime.Now - lastShow).TotalMinutes >= SHOW_INTERVAL_MINUTES;
	}
}
