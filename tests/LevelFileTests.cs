using Xunit;

/// <summary>
/// The bundled levels (src/Resources/Levels/res.json) as LevelLoader reads them from Resources at start-up.
/// Board arrays are [column, row]; the file's items are [row][column].
/// </summary>
public class LevelFileTests
{
	private static LevelLoader Load()
	{
		LevelLoader loader = new LevelLoader();
		loader.LoadLevels();
		return loader;
	}

	[Fact]
	public void BoardKindsLandInTheirCells()
	{
		LevelLoader loader = Load();

		// Fixed colours, kept as {column, row} for the match breaker.
		LevelFieldData level = loader.GetLevel(0, 0);
		Assert.Equal(ItemType.RedTile, level.MainField[4, 3]);
		Assert.Equal(ItemType.RedTile, level.MainField[2, 4]);
		Assert.Equal(ItemType.RandomFish, level.MainField[4, 4]);
		Assert.Equal(new[] { new[] { 4, 3 }, new[] { 2, 4 }, new[] { 3, 4 } }, loader.GetFixedTilesPositions().ToArray());
		Assert.Equal(ItemType.Hole, level.BossColor);

		// Holes: null cells, and cells outside a smaller board.
		level = loader.GetLevel(0, 2);
		Assert.Equal(ItemType.Hole, level.MainField[1, 0]);
		Assert.Equal(ItemType.Hole, level.MainField[0, 1]);
		Assert.Equal(ItemType.RandomFish, level.MainField[2, 0]);
		level = loader.GetLevel(0, 3);
		Assert.Equal(7, level.Columns);
		Assert.Equal(7, level.Rows);
		Assert.Equal(ItemType.Hole, level.MainField[3, 3]);
		Assert.Equal(ItemType.RandomFish, level.MainField[6, 6]);
		Assert.Equal(ItemType.Hole, level.MainField[7, 0]);

		// Ice: state 1 gives two layers, state 2 one.
		level = loader.GetLevel(0, 5);
		Assert.Equal(ItemType.BackTile2, level.BackField[3, 3]);
		Assert.Equal(ItemType.BackTile1, level.BackField[1, 6]);
		Assert.Equal(ItemType.Hole, level.BackField[0, 6]);

		// Rope, net, and the colour weights red, green, orange, yellow, purple, blue.
		level = loader.GetLevel(0, 6);
		Assert.Equal(1, level.UpperStaticField[0, 2]);
		Assert.Equal(0, level.UpperStaticField[2, 2]);
		Assert.True(level.Web[2, 4]);
		Assert.False(level.Web[1, 4]);
		Assert.Equal(new float[] { 1, 1, 0, 1, 1, 1 }, level.Chances);

		// Runes and their spawn period.
		level = loader.GetLevel(0, 7);
		Assert.Equal(ItemType.Boot, level.MainField[2, 0]);
		Assert.Equal(ItemType.Boot, level.MainField[5, 0]);
		Assert.Equal(2, level.OnFieldDownItems);
		Assert.Equal(20, level.DownItemPeriod);

		// Plain stones with their block level.
		level = loader.GetLevel(0, 8);
		Assert.Equal(ItemType.Stone, level.MainField[3, 3]);
		Assert.Equal(2, level.BlockLevels[3, 3]);
		Assert.Equal(ItemType.Stone, level.MainField[0, 4]);
		Assert.Equal(1, level.BlockLevels[0, 4]);

		// Lava over a random fish.
		level = loader.GetLevel(0, 9);
		Assert.True(level.Oil[0, 7]);
		Assert.True(level.Oil[0, 6]);
		Assert.False(level.Oil[2, 7]);
		Assert.Equal(ItemType.RandomFish, level.MainField[0, 7]);

		// Colour stones: the file's "orange" is the blue stone; state 0 gives level 3.
		level = loader.GetLevel(0, 10);
		Assert.Equal(ItemType.StoneBlue, level.MainField[1, 5]);
		Assert.Equal(3, level.BlockLevels[1, 5]);
		Assert.Equal(ItemType.StoneBlue, level.MainField[3, 5]);
		Assert.Equal(2, level.BlockLevels[3, 5]);

		// Boss with its colour, spider beside a net.
		level = loader.GetLevel(0, 11);
		Assert.Equal(ItemType.Boss, level.MainField[3, 0]);
		Assert.Equal(ItemType.Spider, level.MainField[7, 7]);
		Assert.True(level.Web[6, 6]);
		Assert.Equal(ItemType.PurpleTile, level.BossColor);
	}

	[Fact]
	public void ALevelWithNoItemsGetsAnEightByEightBoardOfRandomFish()
	{
		LevelLoader loader = new LevelLoader();
		loader.LoadLevels(Board.Levels(Board.Filler()).Replace("\"items\":", "\"cells\":"));

		LevelFieldData level = loader.GetLevel(0, 0);
		Assert.Equal(ItemType.RandomFish, level.MainField[0, 0]);
		Assert.Equal(ItemType.RandomFish, level.MainField[7, 7]);
	}
}
