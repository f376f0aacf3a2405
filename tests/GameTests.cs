using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Board;

/// <summary>
/// Playing a level in the game scene (jobs J11-J19): started from the comic or by AppController's
/// own StartBattle for a chosen level, driven with `tap C R` and `click NAME`. Some boards are the
/// bundled levels, others fixed boards loaded as the cheat scene loads levels (RefreshLevels).
/// Board cells are (column, row), row 0 on top.
/// </summary>
public class GameTests
{
	[Fact]
	public void ALevelStartsFromTheComicWithItsBoardTargetMovesAndScore()
	{
		Play.Start();
		Play.Run("frames 30", "click PlayAsGuestButton", "frames 5", "click ComicsNextButton", "click ComicsNextButton", "click ComicsNextButton");
		Settle();

		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal(64, Cells().Count(c => Items()[c.Item1, c.Item2] is Fish));
		// Level 1's fixed reds stay where the file puts them.
		Assert.Equal(ItemType.RedTile, Items()[4, 3].Type);
		Assert.Equal(ItemType.RedTile, Items()[2, 4].Type);
		string screen = Play.Screen();
		Assert.Contains("Moves \"15\"", screen);
		Assert.Contains("Score \"0\"", screen);
		Assert.Contains("Task1Number \"800\"", screen);
		Assert.Contains("Task2Icon <task_tile_red>", screen);
		Assert.Contains("Task2Number \"0\\10\"", screen);
		Assert.Contains("Tip \"Swap two fish to line up three of a kind\"", screen);
		Assert.Equal(4, UserDataHolder.GetLives());
	}

	[Fact]
	public void AHintShowsAfterFiveIdleSeconds()
	{
		StartLevel(0, 4);

		Play.Run("wait 4");
		Assert.Empty(Jumping());
		Play.Run("wait 1.5");
		List<Fish> hinted = Jumping();
		Assert.Equal(2, hinted.Count);
		// The pair is a move: swapping them makes a line of three.
		Assert.True(MakesAMatch(hinted[0].Coords, hinted[1].Coords));

		// A move stops the hint.
		Tap(FindMove(run => true));
		Assert.Empty(Jumping());
	}

	[Fact]
	public void AnAmuletBesideACellLeftEmptyUnderAStoneStillLetsTheHintShow()
	{
		// (0,1) empties under the stone at (0,0); the amulet at (0,2) has stones below and beside.
		StartLevel(0, 4, Levels(Filler("0 0 B", "1 0 B", "0 3 B", "1 2 B", "0 1 r", "1 1 r", "2 2 r", "2 1 g")));
		((Fish)Items()[0, 2]).ChangeSuperType(FigureType.SuperLong);

		Play.Run("tap 2 1", "tap 2 2");
		Settle();
		Assert.Null(Items()[0, 1]);
		Play.Run("wait 5.5");
		Assert.Equal(2, Jumping().Count);
	}

	[Fact]
	public void ABoardWithNoMoveIsShuffledWithoutSpendingAMove()
	{
		StartLevel(0, 4, Levels(NoMoves()), settle: false);
		Dictionary<BaseItem, ItemCoords> before = Cells().ToDictionary(c => Items()[c.Item1, c.Item2], c => Items()[c.Item1, c.Item2].Coords);
		Settle();

		Assert.Contains(before, p => p.Key.Coords.I != p.Value.I || p.Key.Coords.J != p.Value.J);
		Assert.NotNull(FindMove(run => true, mustFind: false));
		Assert.Contains("Moves \"20\"", Play.Screen());
	}

	[Fact]
	public void TwoNeighboursSwapTheMatchIsDestroyedAndTheColumnsFallAndRefill()
	{
		StartLevel(0, 0);
		BaseItem above2 = Items()[2, 3];
		BaseItem above3 = Items()[3, 3];
		BaseItem swapped = Items()[4, 4];

		// The red at (4,3) goes down next to the reds at (2,4) and (3,4).
		Play.Run("tap 4 3", "tap 4 4");
		Settle();

		Assert.Same(swapped, Items()[4, 4]);
		Assert.Same(above2, Items()[2, 4]);
		Assert.Same(above3, Items()[3, 4]);
		Assert.All(Cells(), c => Assert.True(Items()[c.Item1, c.Item2] is Fish));
		string screen = Play.Screen();
		Assert.Contains("Moves \"14\"", screen);
		Assert.Contains("Task2Number \"3\\10\"", screen);
		Assert.True(Field().TaskController.GetCurrentPoints() >= 150);
	}

	[Fact]
	public void ASwapWithoutAMatchSwapsBackAndAFarTapOnlyClearsTheSelection()
	{
		StartLevel(0, 4);
		int[] pair = FindSwap(false);
		BaseItem a = Items()[pair[0], pair[1]];
		BaseItem b = Items()[pair[2], pair[3]];

		Tap(pair);
		Assert.Same(b, Items()[pair[0], pair[1]]);
		Settle();
		Assert.Same(a, Items()[pair[0], pair[1]]);
		Assert.Same(b, Items()[pair[2], pair[3]]);
		Assert.Contains("Moves \"15\"", Play.Screen());

		// A far cell after a selection swaps nothing and leaves nothing selected.
		Fish first = (Fish)Items()[0, 0];
		Play.Run("tap 0 0");
		Assert.True(first.SelectionIndicator.activeSelf);
		Play.Run("tap 5 5");
		Settle();
		Assert.Same(first, Items()[0, 0]);
		Assert.False(first.SelectionIndicator.activeSelf);
		Assert.False(Items()[5, 5].GetComponent<Fish>().SelectionIndicator.activeSelf);
		Assert.Contains("Moves \"15\"", Play.Screen());
	}

	[Fact]
	public void FourMakeALineCrossesABombAndAFiredLineSetsOffTheBombInItsRow()
	{
		StartLevel(0, 4, Levels(Filler(
			"4 7 b", "5 7 b", "7 7 b", "6 5 b", "6 6 b",
			"0 7 r", "1 7 r", "3 7 r", "2 6 r", "1 5 r", "2 5 r")));

		// Blue across row 7 and down column 6 meet at (6,7): a bomb there.
		HashSet<ItemCoords> hit = Hits("tap 7 7", "tap 6 7");
		Assert.Equal(Set("4 7", "5 7", "6 5", "6 6"), hit);
		Fish bomb = (Fish)Items()[6, 7];
		Assert.Equal(FigureType.Cross, bomb.GetSuperType());
		Assert.Equal("bomb_blue", bomb.MainSprite.CurrentSpriteName);

		// Four reds in row 7: a line piece where the moved red landed.
		hit = Hits("tap 2 6", "tap 2 7");
		Assert.Equal(Set("0 7", "1 7", "3 7"), hit);
		Fish line = (Fish)Items()[2, 7];
		Assert.Equal(FigureType.LongHorizontal, line.GetSuperType());
		Assert.True(line.SpriteSuperIndicatior.gameObject.activeSelf);

		// Three reds down column 2 take the line along: all of row 7 goes, and the bomb in it
		// clears the cells around it.
		hit = Hits("tap 1 6", "tap 2 6");
		Assert.Superset(Set("0 7", "1 7", "2 7", "3 7", "4 7", "5 7", "6 7", "7 7", "2 5", "2 6", "5 6", "6 6", "7 6"), hit);
	}

	[Fact]
	public void AColumnThatFallsIntoTwoRowsAtOnceMakesOneBombOfAllThreeLines()
	{
		StartLevel(0, 4, Levels(Filler(
			"2 3 g", "2 4 g", "2 6 g", "3 3 g", "1 4 g", "0 5 g", "1 5 g",
			"2 5 r", "3 5 r", "4 6 r")));

		// Reds across row 5 go; columns 2 and 3 fall a cell, and the greens then line up down
		// column 2 and across rows 4 and 5 at once: all go but the bomb.
		Play.Run("tap 4 6", "tap 4 5");
		Settle();
		Fish bomb = Assert.Single(Cells().Select(c => Items()[c.Item1, c.Item2]).OfType<Fish>().Where(f => f.Type == ItemType.GreenTile));
		Assert.Equal(FigureType.Cross, bomb.GetSuperType());
	}

	[Fact]
	public void ABombInALineThatHitsTheNewLinePieceOfAnotherLineLeavesThePiece()
	{
		StartLevel(0, 4, Levels(Filler(
			"2 1 g", "2 2 g", "2 3 r", "2 4 g", "2 5 r",
			"3 1 r", "3 2 g", "3 3 r", "3 4 r", "3 6 r", "1 5 r")));
		Play.Run("tap 3 6", "tap 3 5");
		Settle();
		Assert.Equal(FigureType.Cross, ((Fish)Items()[3, 5]).GetSuperType());
		Fish green = (Fish)Items()[3, 4];
		TilesDestroyer destroyer = Destroyer();

		// Four greens down column 2 make a line piece where the moved green lands; three reds
		// down column 3 set off the bomb, whose blast reaches that cell: when it is over, the
		// piece is on the board.
		Play.Run("tap 3 4", "tap 2 4");
		for (int i = 0; i < 300 && !destroyer.IsAnimated(); i++)
		{
			Engine.Frame();
		}
		for (int i = 0; i < 300 && destroyer.IsAnimated(); i++)
		{
			Engine.Frame();
		}
		Assert.Equal(FigureType.LongVertical, green.GetSuperType());
		Assert.Same(green, Items()[green.Coords.I, green.Coords.J]);
	}

	[Fact]
	public void FiveMakeAnAmuletThatTakesEveryFishOfTheColourItIsSwappedWith()
	{
		StartLevel(0, 4, Levels(Filler("0 7 b", "1 7 b", "3 7 b", "4 7 b", "2 6 b")));

		Assert.Equal(Set("0 7", "1 7", "3 7", "4 7"), Hits("tap 2 6", "tap 2 7"));
		Fish amulet = (Fish)Items()[2, 7];
		Assert.Equal(ItemType.RunFish, amulet.Type);
		Assert.Equal(FigureType.SuperLong, amulet.GetSuperType());

		// The fish at (2,6) is yellow: every yellow goes, the one swapped now at (2,7).
		ItemType colour = Items()[2, 6].Type;
		Assert.Equal(ItemType.YellowTile, colour);
		HashSet<ItemCoords> whites = new HashSet<ItemCoords>(Cells().Where(c => Items()[c.Item1, c.Item2].Type == colour).Select(c => Items()[c.Item1, c.Item2].Coords));
		Assert.True(whites.Count >= 10);
		HashSet<ItemCoords> hit = Hits("tap 2 7", "tap 2 6");
		whites.Remove(new ItemCoords(2, 6));
		whites.Add(new ItemCoords(2, 7));
		Assert.Superset(whites, hit);
		Assert.NotEqual(ItemType.RunFish, amulet.Type);
	}

	[Fact]
	public void TwoLinesSwappedTogetherClearARowAndAColumn()
	{
		StartLevel(0, 4, Levels(Filler(
			"3 4 r", "3 5 r", "3 6 w", "3 7 r", "2 6 r",
			"4 4 b", "4 5 b", "4 7 b", "5 6 b")));

		Hits("tap 2 6", "tap 3 6");
		Hits("tap 5 6", "tap 4 6");
		Assert.Equal(FigureType.LongVertical, ((Fish)Items()[3, 7]).GetSuperType());
		Assert.Equal(FigureType.LongVertical, ((Fish)Items()[4, 7]).GetSuperType());

		HashSet<ItemCoords> hit = Hits("tap 3 7", "tap 4 7");
		for (int k = 0; k < 8; k++)
		{
			Assert.Contains(new ItemCoords(k, 7), hit);
			Assert.Contains(new ItemCoords(3, k), hit);
		}
	}

	[Fact]
	public void RopeAndNetComeOffTheFishInALineAndTheFishStays()
	{
		StartLevel(0, 6);
		int[] move = FindMove(run => run.Any(c => Covered(c, f => f.IsInAquarium())));
		ItemCoords rope = Run(move).First(c => Covered(c, f => f.IsInAquarium()));
		Fish roped = (Fish)Items()[rope.I, rope.J];
		int points = Field().TaskController.GetCurrentPoints();
		Tap(move);
		Settle();
		Assert.False(roped.IsInAquarium());
		Assert.True(roped.gameObject.activeInHierarchy);
		Assert.True(Field().TaskController.GetCurrentPoints() >= points + 300);

		move = FindMove(run => run.Any(c => Covered(c, f => f.IsInWeb())));
		ItemCoords net = Run(move).First(c => Covered(c, f => f.IsInWeb()));
		Fish netted = (Fish)Items()[net.I, net.J];
		Tap(move);
		Settle();
		Assert.False(netted.IsInWeb());
		Assert.True(netted.gameObject.activeInHierarchy);
	}

	[Fact]
	public void LavaSpreadsAfterAStepUnlessAMatchNextToItClearsIt()
	{
		StartLevel(0, 9);
		Assert.Equal(6, Count(f => f.IsInOil()));

		Tap(FindMove(run => !run.Any(c => Near(c, f => f.IsInOil()))));
		Settle();
		Assert.Equal(7, Count(f => f.IsInOil()));

		Tap(FindMove(run => run.Any(c => Near(c, f => f.IsInOil()))));
		Settle();
		Assert.True(Count(f => f.IsInOil()) < 7);
	}

	[Fact]
	public void IceUnderALineLosesALayerAndCountsTowardTheTarget()
	{
		StartLevel(0, 5);
		int[] move = FindMove(run => run.Any(c => Ice(c) == "ice_0"));
		ItemCoords cell = Run(move).First(c => Ice(c) == "ice_0");
		Tap(move);
		Settle();
		Assert.Equal("ice_1", Ice(cell));
		Assert.True(Field().TaskController.GetLevelTarget(0).Value >= 1);

		move = FindMove(run => run.Any(c => Ice(c) == "ice_1"));
		cell = Run(move).First(c => Ice(c) == "ice_1");
		Tap(move);
		Settle();
		Assert.Null(Ice(cell));
	}

	[Fact]
	public void AStoneCracksWithEachMatchBesideItAndBreaksAfterItsLastLevel()
	{
		StartLevel(0, 8);
		int[] move = FindMove(run => run.Any(c => Beside(c).Any(n => Items()[n.I, n.J] is Stone && ((Stone)Items()[n.I, n.J]).Level == 2)));
		Stone stone = Run(move).SelectMany(Beside).Select(n => Items()[n.I, n.J]).OfType<Stone>().First(s => s.Level == 2);
		Tap(move);
		Settle();
		Assert.Equal(3, stone.Level);
		Assert.Equal("stone_3", stone.MainSprite.CurrentSpriteName);
		Assert.Same(stone, Items()[stone.Coords.I, stone.Coords.J]);

		ItemCoords at = stone.Coords;
		Tap(FindMove(run => run.Any(c => Beside(c).Contains(at))));
		Settle();
		Assert.False(Items()[at.I, at.J] is Stone);
	}

	[Fact]
	public void AColourStoneBreaksOnlyForAMatchOfItsColourAndCountsTowardTheTarget()
	{
		StartLevel(0, 4, Levels(Filler("3 5 B", "4 5 r", "4 6 r", "5 7 r", "2 5 b", "2 6 b", "1 7 b"), "{\"cstone\":1,\"color\":\"orange\"}"));
		Stone stone = (Stone)Items()[3, 5];
		Assert.Equal(ItemType.StoneBlue, stone.Type);
		Assert.Equal(3, stone.Level);

		// Reds down column 4, beside the stone: it stays whole.
		Play.Run("tap 5 7", "tap 4 7");
		Settle();
		Assert.Same(stone, Items()[3, 5]);
		Assert.Equal(3, stone.Level);
		Assert.Contains("Task2Number \"0\\1\"", Play.Screen());

		// Oranges down column 2: it breaks, and the target counts it.
		Play.Run("tap 1 7", "tap 2 7");
		Settle();
		Assert.False(Items()[3, 5] is Stone);
		Assert.Equal(1, Field().TaskController.GetLevelTarget(0).Value);
		Assert.Contains("Task2Number \"1\\1\"", Play.Screen());
	}

	[Fact]
	public void APurpleStoneShowsThePurpleStoneInTheTargetAndOnItsWayThere()
	{
		StartLevel(0, 4, Levels(Filler("3 5 B", "2 5 p", "2 6 p", "1 7 p"), "{\"cstone\":1,\"color\":\"purple\"}").Replace("\"color\":\"orange\"", "\"color\":\"purple\""));
		Assert.Equal(ItemType.StonePurple, Items()[3, 5].Type);
		Assert.Contains("<task_stone_purple>", Play.Screen());

		// Purples down column 2: the stone breaks and flies to the target as a purple stone.
		Play.Run("tap 1 7", "tap 2 7");
		Settle();
		Assert.Equal(1, Field().TaskController.GetLevelTarget(0).Value);
		Assert.Contains(Scene.Find("TaskParticles").GetComponentsInChildren<TaskParticle>(true), p => p.MainSprite.CurrentSpriteName == "task_stone_purple");
	}

	[Fact]
	public void ARuneThatReachesTheBottomIsCollected()
	{
		StartLevel(0, 4, Levels(Filler("3 6 u", "1 7 r", "2 7 r", "4 7 r"), "{\"rune\":1,\"color\":\"red\"}"));
		Assert.IsType<Boot>(Items()[3, 6]);
		Assert.Equal("rune_red", Items()[3, 6].MainSprite.CurrentSpriteName);

		// Reds in row 7 under the rune: the rune falls to the bottom and is collected.
		Play.Run("tap 4 7", "tap 3 7");
		Settle();
		Assert.DoesNotContain(Cells(), c => Items()[c.Item1, c.Item2] is Boot);
		Assert.Equal(1, Field().TaskController.GetLevelTarget(0).Value);
	}

	[Fact]
	public void TheBossJumpsOntoItsColourAfterEachStepAndAMatchBesideItStunsIt()
	{
		StartLevel(0, 11);
		Boss boss = Cells().Select(c => Items()[c.Item1, c.Item2]).OfType<Boss>().Single();
		Assert.Equal(new ItemCoords(3, 0), boss.Coords);

		Tap(FindMove(run => !run.Any(c => Beside(c).Contains(boss.Coords))));
		Settle();
		Assert.NotEqual(new ItemCoords(3, 0), boss.Coords);
		Assert.Same(boss, Items()[boss.Coords.I, boss.Coords.J]);
		Assert.Equal("boss", boss.MainSprite.CurrentSpriteName);

		ItemCoords at = boss.Coords;
		Tap(FindMove(run => run.Any(c => Beside(c).Contains(at))));
		Settle();
		Assert.Equal("boss_stun", boss.MainSprite.CurrentSpriteName);
		Assert.Equal(at, boss.Coords);
		Assert.True(boss.StarsAnimator.GetBool("active"));
	}

	[Fact]
	public void TheSpiderWebsAFishBesideItAfterAStep()
	{
		StartLevel(0, 11);
		int webs = Count(f => f.IsInWeb());
		Tap(FindMove(run => !run.Any(c => Covered(c, f => f.IsInWeb()))));
		Settle();
		Assert.Equal(webs + 1, Count(f => f.IsInWeb()));
		Assert.True(((Fish)Items()[7, 6]).IsInWeb() || ((Fish)Items()[6, 7]).IsInWeb());
	}

	[Fact]
	public void WinningSavesScoreAndStarsOpensTheNextLevelAndNextStartsIt()
	{
		StartLevel(0, 0, Levels(Filler("0 7 r", "1 7 r", "2 6 r"), "{\"red\":3}", moves: 5, bronze: 100));
		Play.Run("tap 2 6", "tap 2 7");
		Settle();
		Play.Run("wait 4");

		// Four leftover moves flew as stars, 3000 points each.
		Assert.Equal(4, Field().TaskController.GetCurrentMoves());
		Assert.Contains("Moves \"0\"", Play.Screen());
		int points = Field().TaskController.GetCurrentPoints();
		Assert.True(points >= 150 + 4 * 3000);
		Assert.True(UserDataHolder.IsLevelPassed(0, 0));
		Assert.Equal(points, UserDataHolder.GetScoreForLevel(0, 0));
		Assert.Equal(3, UserDataHolder.GetStarsForLevel(0, 0));
		Assert.Equal(1, UserDataHolder.GetOpenedLevel().OpenedLevel);
		// Saved: a later launch reads the same.
		UserData saved = PlayerPrefsSaver.ReadUserData();
		Assert.True(saved.Seasons[0].Levels[0].Win);
		Assert.Equal(points, saved.Seasons[0].Levels[0].Score);

		// The first win brings a seashell over the win window.
		string screen = Play.Screen();
		Assert.Contains("SeashellWindow(Clone)", screen);
		Play.Run("click SeashellOkButton");
		screen = Play.Screen();
		Assert.Contains("Points \"" + points + "\"", screen);
		Assert.Contains("Star3 <starGlow>", screen);

		Play.Run("click Next");
		Assert.Equal(1, AppController.GetInstance().currentLevel);
		Assert.Contains("LevelStartWindow", Play.Screen());
		Play.Run("click LevelStartPlayButton");
		Settle();
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Contains("Tip \"Line up four fish\"", Play.Screen());
	}

	[Fact]
	public void TheWinWindowReplaysTheLevelOrClosesToTheMap()
	{
		string levels = Levels(Filler("0 7 r", "1 7 r", "2 6 r"), "{\"red\":3}", moves: 5, bronze: 100);
		// Won before in its jar mode, with three stars: the time mode is open.
		UserData player = Play.Player();
		player.Seasons[0].Levels[4].Stars = 3;
		player.Seasons[0].Levels[4].Moves = 1;
		StartLevel(0, 4, levels, prefs: Play.Save(player));
		Play.Run("tap 2 6", "tap 2 7");
		Settle();
		Play.Run("wait 4", "click SeashellOkButton");
		Assert.Equal(LevelType.Time, UserDataHolder.GetOpenedLevelType(0, 4));
		FieldController first = Field();

		Play.Run("click Replay");
		Settle();
		Assert.Equal("game", Application.loadedLevelName);
		Assert.NotSame(first, Field());
		Assert.Equal(4, AppController.GetInstance().currentLevel);
		Assert.Contains("Moves \"5\"", Play.Screen());

		Play.Run("tap 2 6", "tap 2 7");
		Settle();
		Play.Run("wait 4", "click Close");
		Settle();
		Assert.Equal("map", Application.loadedLevelName);
	}

	[Fact]
	public void OutOfMovesBuysFiveMovesForCoinsAndGivingUpLosesTheLevel()
	{
		StartLevel(0, 4, Levels(Random("0 7 r", "1 7 r", "2 6 r"), "{\"red\":30}", moves: 1, others: 1));
		Play.Run("tap 2 6", "tap 2 7");
		Settle();
		Assert.Contains("EndMovesWindow(Clone)", Play.Screen());

		Play.Run("click Buy");
		Assert.Equal(150, UserDataHolder.GetCoins());
		Assert.Equal(5, Field().TaskController.GetCurrentMoves());
		string screen = Play.Screen();
		Assert.Contains("Moves \"5\"", screen);
		Assert.Contains("RewardCount \"+5\"", screen);
		Assert.Contains("RewardIcon <moves>", screen);
		Play.Run("click RewardTakeButton");
		Assert.DoesNotContain("RewardWindow", Play.Screen());

		for (int i = 0; i < 5; i++)
		{
			Tap(FindMove(run => true));
			Settle();
		}
		Assert.Contains("EndMovesWindow(Clone)", Play.Screen());
		Play.Run("click Close");
		screen = Play.Screen();
		Assert.DoesNotContain("EndMovesWindow", screen);
		Assert.Contains("LooseWindow(Clone)", screen);
		Assert.True(Field().TaskController.GetIsLooseState());
		Assert.False(UserDataHolder.IsLevelPassed(0, 4));
		Assert.Equal(Field().TaskController.GetCurrentPoints(), UserDataHolder.GetScoreForLevel(0, 4));

		// Try again: a new attempt, with a life taken.
		int lives = UserDataHolder.GetLives();
		Play.Run("click Replay");
		Settle();
		Assert.Equal(lives - 1, UserDataHolder.GetLives());
		Assert.Contains("Moves \"1\"", Play.Screen());
	}

	[Fact]
	public void ALossAfterAWinKeepsTheNextLevelOpen()
	{
		UserData player = Play.Player();
		for (int i = 0; i < 5; i++)
		{
			player.Seasons[0].Levels[i].Win = true;
		}
		// Level 5 also won in its jar mode, with three stars: the time mode is open.
		player.Seasons[0].Levels[4].Stars = 3;
		player.Seasons[0].Levels[4].Moves = 1;
		StartLevel(0, 4, Levels(Random("0 7 r", "1 7 r", "2 6 r"), "{\"red\":30}", moves: 1, others: 1), prefs: Play.Save(player));
		Play.Run("tap 2 6", "tap 2 7");
		Settle();
		Play.Run("click Close", "click Close");
		Settle();

		Assert.Equal("map", Application.loadedLevelName);
		Assert.True(UserDataHolder.IsLevelPassed(0, 4));
		Assert.Equal(LevelType.Time, UserDataHolder.GetOpenedLevelType(0, 4));
		Assert.Equal("checkPoint", Scene.Sprite("Level6"));
	}

	[Fact]
	public void OutOfMovesWithTooFewCoinsOpensTheBank()
	{
		Play.Start();
		UserData data = PlayerPrefsSaver.ReadUserData();
		data.Coins = 50;
		PlayerPrefsSaver.WriteUserData(data);
		StartLevel(0, 4, Levels(Random("0 7 r", "1 7 r", "2 6 r"), "{\"red\":30}", moves: 1, others: 1), prefs: Play.PrefsFile);
		Play.Run("tap 2 6", "tap 2 7");
		Settle();

		Play.Run("click Buy");
		Assert.Equal(50, UserDataHolder.GetCoins());
		Assert.Equal(0, Field().TaskController.GetCurrentMoves());
		Assert.True(AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.Bank));
		Assert.True(AppController.GetInstance().WindowsController.HasActiveWindow(WindowType.EndMoves));
	}

	[Fact]
	public void TheExitButtonAsksFirstAndLeaveGoesToTheMap()
	{
		StartLevel(0, 4);
		Play.Run("click ExitButton");
		Assert.Contains("LevelExitWindow(Clone)", Play.Screen());
		Play.Run("click LevelExitPlayButton", "frames 5");
		Assert.DoesNotContain("LevelExitWindow", Play.Screen());
		Assert.Equal("game", Application.loadedLevelName);

		Play.Run("key Escape");
		Assert.Contains("LevelExitWindow(Clone)", Play.Screen());
		Play.Run("click LevelExitLeaveButton");
		Settle();
		Assert.Equal("map", Application.loadedLevelName);
		Assert.Equal(FieldReplayReason.LevelExit, AppController.GetInstance().AnalyticsSender.FReplayReason);
	}

	[Fact]
	public void TheFieldTutorialStepsOnWithEachSwapThenLeavesThePlayerAlone()
	{
		StartLevel(0, 1);
		Assert.Contains("Tip \"Line up four fish\"", Play.Screen());
		Assert.False(Field().BonusesController.Dragon.Graphics.activeSelf);

		Tap(FindMove(run => true));
		Settle();
		string screen = Play.Screen();
		Assert.Contains("Tip \"You made a striped fish! Match it to clear a line\"", screen);
		Assert.DoesNotContain("Line up four fish", screen);

		Tap(FindMove(run => true));
		Settle();
		screen = Play.Screen();
		Assert.Contains("YourselfText \"Now try it yourself!\"", screen);
		Assert.DoesNotContain("TutorialFourInLine", screen);
		Assert.True(Field().BonusesController.Dragon.Graphics.activeSelf);
		Play.Run("wait 2");
		Assert.DoesNotContain("YourselfText", Play.Screen());

		// Hints come back once the tutorial is over.
		Play.Run("wait 4");
		Assert.Equal(2, Jumping().Count);
	}

	// ---- helpers ----

	private static IEnumerable<Tuple<int, int>> Cells()
	{
		for (int j = 0; j < 8; j++)
		{
			for (int i = 0; i < 8; i++)
			{
				if (Items()[i, j] != null)
				{
					yield return Tuple.Create(i, j);
				}
			}
		}
	}

	private static int Count(Func<Fish, bool> test)
	{
		return Cells().Select(c => Items()[c.Item1, c.Item2]).OfType<Fish>().Count(test);
	}

	/// <summary>
	/// The fish whose graphics bob up (a hint) during the next ten frames.
	/// </summary>
	private static List<Fish> Jumping()
	{
		HashSet<Fish> jumping = new HashSet<Fish>();
		for (int i = 0; i < 10; i++)
		{
			Engine.Frame();
			jumping.UnionWith(Cells().Select(c => Items()[c.Item1, c.Item2]).OfType<Fish>().Where(f => f.MainGraphicsTransform.localPosition.y > 0f));
		}
		return jumping.ToList();
	}

	private static bool Covered(ItemCoords c, Func<Fish, bool> test)
	{
		Fish fish = Items()[c.I, c.J] as Fish;
		return fish != null && test(fish);
	}

	private static bool Near(ItemCoords c, Func<Fish, bool> test)
	{
		return Beside(c).Any(n => Covered(n, test));
	}

	private static IEnumerable<ItemCoords> Beside(ItemCoords c)
	{
		foreach (ItemCoords n in new[] { new ItemCoords(c.I - 1, c.J), new ItemCoords(c.I + 1, c.J), new ItemCoords(c.I, c.J - 1), new ItemCoords(c.I, c.J + 1) })
		{
			if (n.I >= 0 && n.I < 8 && n.J >= 0 && n.J < 8)
			{
				yield return n;
			}
		}
	}

	/// <summary>
	/// The ice sprite under a cell, or null.
	/// </summary>
	private static string Ice(ItemCoords c)
	{
		BaseItem ice = BoardView.Items(Field(), "_backField")[c.I, c.J];
		return ice == null ? null : ice.MainSprite.CurrentSpriteName;
	}

	/// <summary>
	/// The cells a tap pair destroys first: each fish whose sprite goes out while the first
	/// destroy plays (before anything falls).
	/// </summary>
	private static HashSet<ItemCoords> Hits(params string[] taps)
	{
		Play.Run(taps);
		TilesDestroyer destroyer = Destroyer();
		HashSet<ItemCoords> hit = new HashSet<ItemCoords>();
		bool animated = false;
		for (int i = 0; i < 300; i++)
		{
			foreach (Fish fish in Cells().Select(c => Items()[c.Item1, c.Item2]).OfType<Fish>())
			{
				if (fish.Type != ItemType.RunFish && !fish.MainSprite.renderer.enabled)
				{
					hit.Add(fish.Coords);
				}
			}
			bool now = destroyer.IsAnimated();
			if (animated && !now)
			{
				break;
			}
			animated |= now;
			Engine.Frame();
		}
		Settle();
		return hit;
	}

	private static HashSet<ItemCoords> Set(params string[] cells)
	{
		return new HashSet<ItemCoords>(cells.Select(s => s.Split(' ')).Select(p => new ItemCoords(int.Parse(p[0]), int.Parse(p[1]))));
	}

	// ---- level files ----

	/// <summary>
	/// Fixed tiles with no line and no move: even columns yellow and purple by turns, odd columns
	/// white and green, so a swap never brings a colour next to its own.
	/// </summary>
	private static string[,] NoMoves()
	{
		string[,] board = new string[8, 8];
		for (int i = 0; i < 8; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				board[i, j] = "ypwg"[i % 2 * 2 + j % 2].ToString();
			}
		}
		return board;
	}

	/// <summary>
	/// Random fish (the level's colours, no line to start with) with the given cells fixed.
	/// </summary>
	private static string[,] Random(params string[] cells)
	{
		string[,] board = Filler(cells);
		string[,] fixedCells = Filler();
		for (int i = 0; i < 8; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				if (board[i, j] == fixedCells[i, j])
				{
					board[i, j] = ".";
				}
			}
		}
		return board;
	}
}
