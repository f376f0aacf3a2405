using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene's board as a player sees it, and moves found on it as a player would find them.
/// Cells are (column, row), row 0 on top.
/// </summary>
public static class Board
{
	/// <summary>
	/// A fresh run (with the given PlayerPrefs file, if any), the given levels in place of the
	/// bundled ones, and the level started as the level start window's Play does (a life taken, the
	/// game scene loaded).
	/// </summary>
	public static void StartLevel(int season, int level, string levels = null, bool settle = true, string prefs = null)
	{
		Play.Start(prefs);
		AppController app = AppController.GetInstance();
		if (levels != null)
		{
			app.RefreshLevels(levels);
		}
		app.currentSeason = season;
		app.currentLevel = level;
		app.currentLevelVersion = LevelType.Normal;
		app.StartBattle();
		for (int i = 0; i < 60 && Application.loadedLevelName != "game"; i++)
		{
			Engine.Frame();
		}
		Engine.Frames(2);
		if (settle)
		{
			Settle();
		}
	}

	/// <summary>
	/// Frames until the board has been still for half a second.
	/// </summary>
	public static void Settle()
	{
		int quiet = 0;
		for (int i = 0; i < 1500 && quiet < 15; i++)
		{
			Engine.Frame();
			FieldController field = Field();
			quiet = field == null || !field.GetInputLockedState() ? quiet + 1 : 0;
		}
	}

	public static FieldController Field()
	{
		return UnityEngine.Object.FindObjectOfType<FieldController>();
	}

	/// <summary>
	/// The field's destroyer, which plays the destroy sequence of each step.
	/// </summary>
	public static TilesDestroyer Destroyer()
	{
		return (TilesDestroyer)typeof(FieldController).GetField("_tilesDestroyer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Field());
	}

	/// <summary>
	/// The pieces of the main field by (column, row).
	/// </summary>
	public static BaseItem[,] Items()
	{
		return BoardView.Items(Field(), "_mainField");
	}

	public static void Tap(int[] move)
	{
		Play.Run("tap " + move[0] + " " + move[1], "tap " + move[2] + " " + move[3]);
	}

	/// <summary>
	/// Two neighbouring movable pieces whose swap makes a line of three or more that the test
	/// wants (given the line's cells); as {c1, r1, c2, r2}. Pairs in tried ("c1,r1,c2,r2") are passed over.
	/// </summary>
	public static int[] FindMove(Func<List<ItemCoords>, bool> wanted, bool mustFind = true, Func<ItemType, bool> colour = null, HashSet<string> tried = null)
	{
		foreach (int[] pair in Pairs())
		{
			if (tried != null && tried.Contains(string.Join(",", pair)))
			{
				continue;
			}
			ItemType type;
			List<ItemCoords> run = Run(pair, out type);
			if (run.Count > 0 && wanted(run) && (colour == null || colour(type)))
			{
				return pair;
			}
		}
		Assert.False(mustFind, "no such move on the board");
		return null;
	}

	public static int[] FindSwap(bool match)
	{
		return Pairs().First(p => (Run(p).Count > 0) == match);
	}

	public static bool MakesAMatch(ItemCoords a, ItemCoords b)
	{
		return Run(new[] { a.I, a.J, b.I, b.J }).Count > 0;
	}

	private static IEnumerable<int[]> Pairs()
	{
		for (int j = 0; j < 8; j++)
		{
			for (int i = 0; i < 8; i++)
			{
				if (i < 7 && Movable(i, j) && Movable(i + 1, j))
				{
					yield return new[] { i, j, i + 1, j };
				}
				if (j < 7 && Movable(i, j) && Movable(i, j + 1))
				{
					yield return new[] { i, j, i, j + 1 };
				}
			}
		}
	}

	private static bool Movable(int i, int j)
	{
		BaseItem item = Items()[i, j];
		Fish fish = item as Fish;
		if (fish != null)
		{
			return fish.GetSuperType() == FigureType.Simple && !(fish.IsInAquarium() || fish.IsInConch() || fish.IsInOil() || fish.IsInWeb());
		}
		return false;
	}

	/// <summary>
	/// The cells of the lines through the two swapped cells after the swap (on a copy).
	/// </summary>
	public static List<ItemCoords> Run(int[] pair)
	{
		ItemType type;
		return Run(pair, out type);
	}

	private static List<ItemCoords> Run(int[] pair, out ItemType type)
	{
		type = ItemType.Hole;
		int[,] colour = new int[8, 8];
		for (int i = 0; i < 8; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				Fish fish = Items()[i, j] as Fish;
				bool matches = fish != null && (int)fish.Type >= 1 && (int)fish.Type <= 6 && !fish.IsInConch() && !fish.IsInOil();
				colour[i, j] = matches ? (int)fish.Type : -1 - i - 8 * j;
			}
		}
		int t = colour[pair[0], pair[1]];
		colour[pair[0], pair[1]] = colour[pair[2], pair[3]];
		colour[pair[2], pair[3]] = t;

		List<ItemCoords> run = new List<ItemCoords>();
		foreach (int[] cell in new[] { new[] { pair[0], pair[1] }, new[] { pair[2], pair[3] } })
		{
			foreach (int[] d in new[] { new[] { 1, 0 }, new[] { 0, 1 } })
			{
				List<ItemCoords> line = new List<ItemCoords> { new ItemCoords(cell[0], cell[1]) };
				for (int s = -1; s <= 1; s += 2)
				{
					int i = cell[0] + s * d[0];
					int j = cell[1] + s * d[1];
					while (i >= 0 && i < 8 && j >= 0 && j < 8 && colour[i, j] == colour[cell[0], cell[1]])
					{
						line.Add(new ItemCoords(i, j));
						i += s * d[0];
						j += s * d[1];
					}
				}
				if (line.Count >= 3 && colour[cell[0], cell[1]] > 0)
				{
					type = (ItemType)colour[cell[0], cell[1]];
					run.AddRange(line.Where(c => !run.Contains(c)));
				}
			}
		}
		return run;
	}

	// ---- level files ----

	/// <summary>
	/// A board of fixed tiles with no line: each column takes two of yellow, purple and white by
	/// turns, and no three neighbouring columns share a colour, so falls never line them up. The
	/// given cells ("C R x") are set: r g b y p w a tile of that colour (b is the file's "orange"),
	/// u a rune, B an orange stone, . a random fish.
	/// </summary>
	public static string[,] Filler(params string[] cells)
	{
		string[,] board = new string[8, 8];
		for (int i = 0; i < 8; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				board[i, j] = "ypwy"[i % 3 + j % 2].ToString();
			}
		}
		foreach (string cell in cells)
		{
			string[] p = cell.Split(' ');
			board[int.Parse(p[0]), int.Parse(p[1])] = p[2];
		}
		return board;
	}

	/// <summary>
	/// Seasons of twelve copies of the level (formats.md §2). New fish come in red and orange,
	/// colours the filler does not use; with others, in every colour.
	/// </summary>
	public static string Levels(string[,] board, string target = "{}", int moves = 20, int bronze = 100000, int others = 0, int seasons = 1)
	{
		Dictionary<string, string> cells = new Dictionary<string, string>
		{
			{ "r", "{\"tile\":\"red\"}" }, { "g", "{\"tile\":\"green\"}" }, { "b", "{\"tile\":\"orange\"}" },
			{ "y", "{\"tile\":\"yellow\"}" }, { "p", "{\"tile\":\"purple\"}" }, { "w", "{\"tile\":\"blue\"}" },
			{ "u", "{\"rune\":true}" }, { "B", "{\"cstone\":true,\"color\":\"orange\"}" }, { ".", "{}" }
		};
		StringBuilder items = new StringBuilder("[");
		for (int j = 0; j < 8; j++)
		{
			items.Append(j > 0 ? ",[" : "[");
			for (int i = 0; i < 8; i++)
			{
				items.Append(i > 0 ? "," : "").Append(cells[board[i, j]]);
			}
			items.Append("]");
		}
		items.Append("]");
		StringBuilder file = new StringBuilder();
		for (int season = 0; season < seasons; season++)
		{
			StringBuilder levels = new StringBuilder();
			for (int level = 0; level < 12; level++)
			{
				levels.Append(level > 0 ? "," : "").Append("{\"id\":" + (12 * season + level) + ",\"season\":" + season + ",\"level\":" + level
					+ ",\"cols\":8,\"rows\":8,\"moves\":" + moves + ",\"bronze\":" + bronze + ",\"silver\":" + (2 * bronze)
					+ ",\"gold\":" + (3 * bronze) + ",\"bossColor\":\"\","
					+ "\"factor\":{\"red\":1,\"green\":" + others + ",\"orange\":1,\"yellow\":" + others + ",\"purple\":" + others + ",\"blue\":" + others + ",\"rune\":0},"
					+ "\"factor2\":{},\"target1\":" + target + ",\"target2\":{},\"items\":" + items + "}");
			}
			file.Append(season > 0 ? "," : "").Append("{\"id\":" + season + ",\"coins\":0,\"star\":0,\"is_close\":false,\"levels\":[" + levels + "]}");
		}
		return "{\"seasons\":[" + file + "]}";
	}
}
