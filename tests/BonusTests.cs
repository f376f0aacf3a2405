using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Board;

/// <summary>
/// The bonuses in a level (jobs J15, J22): each bonus button clicked and the board tapped as a
/// player does. The level is season 1 level 6 (every bonus open, no tutorial) on a fixed board
/// with no line; new fish come in red and orange, colours the board does not use.
/// Board cells are (column, row), row 0 on top.
/// </summary>
public class BonusTests
{
	[Fact]
	public void TheHoopDestroysThePickedFishAndTheColumnFalls()
	{
		StartLevel(Player());
		BaseItem above = Items()[3, 3];
		int points = Points();

		Play.Run("click TailButton");
		Assert.Contains("BonusDescription \"Hoop: clears one piece\"", Play.Screen());
		Play.Run("tap 3 4");
		Settle();

		Assert.Same(above, Items()[3, 4]);
		Assert.True(Points() > points);
		Assert.Equal(0, UserDataHolder.GetBonus(BonusTypes.Tail));
		Assert.Equal(0, PlayerPrefsSaver.ReadUserData().Hoops);
		AssertButtonsBack();
	}

	[Fact]
	public void TheDolphinClearsThePickedFishsRow()
	{
		StartLevel(Player());
		BaseItem[] above = Row(3);

		Play.Run("click MagicWandButton", "tap 5 4");
		Assert.Contains("Dolphin <dolphin>", Play.Screen());
		Settle();

		Assert.Equal(above, Row(4));
		Assert.DoesNotContain("Dolphin", Play.Screen());
		Assert.Equal(0, UserDataHolder.GetBonus(BonusTypes.MagicWand));
		Assert.Equal(0, PlayerPrefsSaver.ReadUserData().Dolphins);
		AssertButtonsBack();
	}

	[Fact]
	public void TheHandSwapsTwoFarFishAndPlacesBoth()
	{
		StartLevel(Player());
		BaseItem grabbed = Items()[2, 4];
		BaseItem second = Items()[6, 1];

		Play.Run("click HandButton", "tap 2 4");
		Assert.True(((Fish)grabbed).SelectionIndicator.activeSelf);
		Play.Run("tap 6 1");
		Settle();

		Assert.Same(grabbed, Items()[6, 1]);
		Assert.Same(second, Items()[2, 4]);
		Assert.Equal(new Vector3(6 * 64, -1 * 64, 0), grabbed.transform.localPosition);
		Assert.Equal(new Vector3(2 * 64, -4 * 64, 0), second.transform.localPosition);
		Assert.False(((Fish)grabbed).SelectionIndicator.activeSelf);
		Assert.Equal(0, UserDataHolder.GetBonus(BonusTypes.Hand));
		Assert.Equal(0, PlayerPrefsSaver.ReadUserData().Hands);
		Assert.Contains("Moves \"20\"", Play.Screen());
		AssertButtonsBack();
	}

	[Fact]
	public void TheTornadoSpinsAndShufflesTheBoard()
	{
		StartLevel(Player());
		Dictionary<BaseItem, ItemCoords> before = Pieces().ToDictionary(item => item, item => item.Coords);

		Play.Run("click TornadoButton", "tap 0 0");
		Assert.Contains("TornadoGraphics <tornado>", Play.Screen());
		Settle();

		Assert.DoesNotContain("TornadoGraphics", Play.Screen());
		Assert.Contains(before, p => p.Key.Coords.I != p.Value.I || p.Key.Coords.J != p.Value.J);
		Assert.Equal(0, UserDataHolder.GetBonus(BonusTypes.Tornado));
		Assert.Equal(0, PlayerPrefsSaver.ReadUserData().Tornados);
		Assert.Contains("Moves \"20\"", Play.Screen());
		AssertButtonsBack();
	}

	/// <summary>
	/// The red move in row 7 drops columns 3-5 by one, and each row lines up on both sides: fourteen
	/// automatic combinations charge the dragon.
	/// </summary>
	[Fact]
	public void CascadesChargeTheDragonAndItsFireHitsThreeFish()
	{
		StartLevel(Player(), DragonBoard(), others: 1);
		Dragon dragon = Field().BonusesController.Dragon;
		// Not charged yet: nothing happens.
		Play.Run("click DragonButton");
		Settle();
		Assert.Equal(0, dragon.GetCounter());

		Play.Run("tap 4 6", "tap 4 7");
		Settle();
		Assert.True(dragon.GetCounter() >= Constants.DRAGON_COMBOS);
		int points = Points();

		Play.Run("click DragonButton");
		Assert.Equal(0, dragon.GetCounter());
		Assert.Contains("DragonFire <fire>", Play.Screen());
		// The fish whose sprite goes out before the fire's destroy sequence ends (before anything falls).
		TilesDestroyer destroyer = Destroyer();
		HashSet<BaseItem> hit = new HashSet<BaseItem>();
		Transform fire = dragon.Particle.transform;
		for (int i = 0; i < 300 && destroyer.IsAnimated(); i++)
		{
			hit.UnionWith(Pieces().OfType<Fish>().Where(f => !f.MainSprite.renderer.enabled));
			Vector3 from = fire.localPosition;
			Engine.Frame();
			// The fire faces the way it flies, down the board as well as up.
			Vector3 step = fire.localPosition - from;
			if (fire.gameObject.activeSelf && step.magnitude > 0f && step.magnitude <= Time.deltaTime * 1125f + 0.01f)
			{
				Assert.True(Vector3.Angle(fire.rotation * Vector3.right, step) < 1f);
			}
		}
		Settle();

		Assert.Equal(3, hit.Count);
		Assert.True(Points() > points);
		Assert.DoesNotContain("DragonFire", Play.Screen());
	}

	[Fact]
	public void WithNoneHeldTheBuyWindowSellsAPackForCoinsAndTheBonusIsThenUsed()
	{
		UserData data = Player(500);
		data.Hoops = 0;
		StartLevel(data);
		WindowsController windows = AppController.GetInstance().WindowsController;

		Play.Run("click TailButton");
		Assert.True(windows.HasActiveWindow(WindowType.BuyBonus));
		Assert.Contains("BonusTitle \"Hoop\"", Play.Screen());
		Play.Run("click BonusBuyButton1");
		Assert.False(windows.HasActiveWindow(WindowType.BuyBonus));
		Assert.True(windows.HasActiveWindow(WindowType.Reward));
		Assert.Equal(100, UserDataHolder.GetCoins());
		Assert.Equal(3, UserDataHolder.GetBonus(BonusTypes.Tail));
		Assert.Contains("TailQuantity \"3\"", Play.Screen());
		Play.Run("click RewardTakeButton", "frames 5");

		BaseItem above = Items()[3, 3];
		Play.Run("click TailButton", "tap 3 4");
		Settle();
		Assert.Same(above, Items()[3, 4]);
		Assert.Equal(2, UserDataHolder.GetBonus(BonusTypes.Tail));
		Assert.Equal(100, UserDataHolder.GetCoins());
		Assert.Equal(2, PlayerPrefsSaver.ReadUserData().Hoops);
	}

	[Fact]
	public void WithTooFewCoinsTheBuyWindowOpensTheBank()
	{
		UserData data = Player(300);
		data.Dolphins = 0;
		StartLevel(data);
		WindowsController windows = AppController.GetInstance().WindowsController;

		Play.Run("click MagicWandButton", "click BonusBuyButton1");
		Assert.True(windows.HasActiveWindow(WindowType.Bank));
		Assert.True(windows.HasActiveWindow(WindowType.BuyBonus));
		Assert.Equal(300, UserDataHolder.GetCoins());
		Assert.Equal(0, UserDataHolder.GetBonus(BonusTypes.MagicWand));
	}

	[Fact]
	public void ABonusStartedAndCancelledLeavesTheBoardAndTheCount()
	{
		StartLevel(Player());
		Dictionary<BaseItem, ItemCoords> before = Pieces().ToDictionary(item => item, item => item.Coords);

		foreach (string bonus in new[] { "Tail", "MagicWand", "Tornado", "Hand" })
		{
			Play.Run("click " + bonus + "Button");
			if (bonus == "Hand")
			{
				Play.Run("tap 2 4", "frames 2");
			}
			Play.Run("click CancelButton");
			Settle();
			AssertButtonsBack();
		}
		// A cancelled bonus leaves the board free for a move.
		Play.Run("tap 2 4");
		Assert.True(((Fish)Items()[2, 4]).SelectionIndicator.activeSelf);

		Assert.Equal(before.Count, Pieces().Count());
		Assert.All(before, p => Assert.Same(p.Key, Items()[p.Value.I, p.Value.J]));
		Assert.All(new[] { BonusTypes.Tail, BonusTypes.MagicWand, BonusTypes.Tornado, BonusTypes.Hand }, b => Assert.Equal(1, UserDataHolder.GetBonus(b)));
		Assert.Equal(250, UserDataHolder.GetCoins());
	}

	/// <summary>
	/// The hoop's tutorial level (season 0 level 9) teaches it for free: the tips step on with the
	/// pick and the use, and the count stays.
	/// </summary>
	[Fact]
	public void TheHoopTutorialLevelTeachesTheHoopWithoutSpendingOne()
	{
		StartLevel(Player(), season: 0, level: 8);
		Assert.Contains("Tip \"Tap the hoop, then a piece\"", Play.Screen());
		BaseItem above = Items()[3, 3];

		Play.Run("click TailButton");
		Assert.Contains("Tip \"Use the hoop to clear one piece\"", Play.Screen());
		Play.Run("tap 3 4");
		Settle();

		Assert.Same(above, Items()[3, 4]);
		Assert.Contains("YourselfText \"Now try it yourself!\"", Play.Screen());
		Assert.Equal(1, UserDataHolder.GetBonus(BonusTypes.Tail));
		AssertButtonsBack();
	}

	// ---- helpers ----

	/// <summary>
	/// A saved player with one of each bonus and the given coins.
	/// </summary>
	private static UserData Player(int coins = 250)
	{
		UserData data = Play.Player();
		data.Coins = coins;
		return data;
	}

	/// <summary>
	/// A run with the player saved, the levels replaced by two seasons of the fixed board, and
	/// season 1 level 6 started as the level start window's Play does.
	/// </summary>
	private static void StartLevel(UserData data, string[,] board = null, int others = 0, int season = 1, int level = 5)
	{
		Board.StartLevel(season, level, Levels(board ?? Filler(), others: others, seasons: 2), prefs: Play.Save(data));
	}

	private static void AssertButtonsBack()
	{
		string screen = Play.Screen();
		Assert.Contains("TailButton <bonus_1>", screen);
		Assert.DoesNotContain("CancelButton", screen);
		Assert.DoesNotContain("BackgroundShadow", screen);
		Assert.False(Field().GetSelectionModeState());
	}

	private static int Points()
	{
		return Field().TaskController.GetCurrentPoints();
	}

	private static IEnumerable<BaseItem> Pieces()
	{
		return Items().Cast<BaseItem>().Where(item => item != null);
	}

	private static BaseItem[] Row(int row)
	{
		return Enumerable.Range(0, 8).Select(i => Items()[i, row]).ToArray();
	}

	/// <summary>
	/// Rows 1-7 hold a green or orange pair in columns 1-2 and 6-7 (by turns), the colour of the
	/// row below in columns 3 and 5; a red in (3,7), (5,7) and (4,6).
	/// </summary>
	private static string[,] DragonBoard()
	{
		string[,] board = Filler("3 7 r", "5 7 r", "4 6 r");
		for (int j = 1; j < 8; j++)
		{
			string colour = j % 2 == 1 ? "g" : "b";
			board[1, j] = board[2, j] = board[6, j] = board[7, j] = colour;
			board[3, j - 1] = board[5, j - 1] = colour;
		}
		return board;
	}
}
