using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene's board as a player sees it, and moves found on it as a player would find them.
/// Cells are (column, row), row 0 on top.
/// </summary>
public static class Board
{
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
}
