/*
 * Parses a JSON levels document, either the bundled resource or a caller's string, into per-season
 * level records, then turns one level on request into a LevelFieldData grid with its TaskData. A
 * LoadLevels overload must run before GetLevel, GetStarsForLevel, GetTaskForLevel or
 * GetSeasonBlockData, since they index into the stored season array. Each ReadLevel also rebuilds
 * the list of fixed color-tile positions that GetFixedTilesPositions returns. Data color names
 * reach item and task enums through switch helpers, with "orange" becoming the blue variants and
 * "blue" the white ones.
 */
using System;
using JsonObject;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class LevelLoader
{
	/// <summary>
	/// Resources path without extension, loaded as a TextAsset.
	/// </summary>
	private const string PATH = "Levels/res";

	private const string ID_KEY = "id";
	private const string TILE_KEY = "tile";
	private const string BOMB_KEY = "bomb";
	private const string WORM_KEY = "worm";
	private const string CRATE_KEY = "crate";
	private const string STONE_KEY = "stone";
	private const string LOCK_KEY = "lock";
	private const string SAND_KEY = "sand";

	/// <summary>
	/// Null until a LoadLevels overload runs, so the indexing methods throw a
	/// NullReferenceException before loading.
	/// </summary>
	private LevelLoading.Season[] _seasons;

    /// <summary>
    /// Null until the first GetLevel call, then replaced by a new list on each ReadLevel.
    /// </summary>
    private List<int[]> fixedTilesListPositions;

	public LevelLoader()
	{
	}

	public void LoadLevels()
	{
		// If no TextAsset exists at PATH, the cast yields null and reading text on the next line
		// throws.
		TextAsset rawData = (TextAsset) Resources.Load(PATH, typeof(TextAsset));
		string rawText = rawData.text;
		JSON json = new JSON(rawText);
		// Expects a top-level "seasons" array; each element is parsed by Season.ReadFromJson.
		JSON[] rawSeasons = json.ToArray<JSON>("seasons");

		_seasons = new LevelLoading.Season[rawSeasons.Length];
		for (int i = 0; i < rawSeasons.Length; i++)
		{
			_seasons[i] = new LevelLoading.Season();
			_seasons[i].ReadFromJson(rawSeasons[i]);
		}
	}

    /// <summary>
    /// Same parsing as the parameterless overload, but reads the caller's JSON string instead of
    /// the bundled resource.
    /// </summary>
    public void LoadLevels(string data)
    {
        JSON json = new JSON(data);
        JSON[] rawSeasons = json.ToArray<JSON>("seasons");

        _seasons = new LevelLoading.Season[rawSeasons.Length];
        for (int i = 0; i < rawSeasons.Length; i++)
        {
            _seasons[i] = new LevelLoading.Season();
            _seasons[i].ReadFromJson(rawSeasons[i]);
        }
    }

    /// <summary>
    /// Returns the list built by the latest ReadLevel; a later GetLevel assigns a new list and
    /// leaves one already returned unchanged.
    /// </summary>
    public List<int[]> GetFixedTilesPositions()
    {
        return fixedTilesListPositions;
    }

	/// <summary>
	/// Indices are zero-based into the loaded data, and out-of-range values throw.
	/// </summary>
	public LevelFieldData GetLevel(int seasonIndex, int levelIndex)
	{
		return ReadLevel(_seasons[seasonIndex].levels[levelIndex]);
	}

	private LevelFieldData ReadLevel(LevelLoading.Level level)
	{
        // A fresh list on each read keeps positions from a previous level from carrying over.
        fixedTilesListPositions = new List<int[]>();

		LevelFieldData levelData = new LevelFieldData();

		// Only these counts take the level's size; every array stays FIELD_SIZE square.
		levelData.Columns = level.cols;
		levelData.Rows = level.rows;

		// Chance slots go in the order red, green, orange, yellow, purple, blue.
		levelData.Chances[0] = level.factor.red;
		levelData.Chances[1] = level.factor.green;
		levelData.Chances[2] = level.factor.orange;
		levelData.Chances[3] = level.factor.yellow;
		levelData.Chances[4] = level.factor.purple;
		levelData.Chances[5] = level.factor.blue;

		// Source cell items[i, j] is written to [j, i] in every layer, so items[2, 5] lands at
		// MainField[5, 2].
		for (int i = 0; i < level.items.GetLength(0); i++)
		{
			for (int j = 0; j < level.items.GetLength(1); j++)
			{
			    // A null cell becomes a Hole and gets no other layer.
			    if (level.items[i, j] == null)
			    {
			        levelData.MainField[j, i] = ItemType.Hole;
			    }
			    else
			    {
			        // A recognized color becomes a tile and its [j, i] position is recorded as
			        // fixed; an unrecognized non-empty string leaves MainField at its default
			        // value.
			        switch (level.items[i, j].tile)
			        {
			            case "orange":
			                levelData.MainField[j, i] = ItemType.BlueTile;
			                this.fixedTilesListPositions.Add((new int[] { j, i }));
			                break;
			            case "red":
			                levelData.MainField[j, i] = ItemType.RedTile;
                            this.fixedTilesListPositions.Add((new int[] { j, i }));
			                break;
			            case "green":
			                levelData.MainField[j, i] = ItemType.GreenTile;
                            this.fixedTilesListPositions.Add((new int[] { j, i }));
			                break;
			            case "blue":
			                levelData.MainField[j, i] = ItemType.WhiteTile;
                            this.fixedTilesListPositions.Add((new int[] { j, i }));
			                break;
			            case "purple":
			                levelData.MainField[j, i] = ItemType.PurpleTile;
                            this.fixedTilesListPositions.Add((new int[] { j, i }));
			                break;
			            case "yellow":
			                levelData.MainField[j, i] = ItemType.YellowTile;
                            this.fixedTilesListPositions.Add((new int[] { j, i }));
			                break;
			        }

			        // Rope, web and ice are checked separately, so one cell can carry several of
			        // them.
			        if (level.items[i, j].rope)
			        {
			            levelData.UpperStaticField[j, i] = 1;
			        }
			        if (level.items[i, j].web)
			        {
			            levelData.Web[j, i] = true;
			        }
			        if (level.items[i, j].ice)
			        {
			            // Ice state 2 gives BackTile1 and state 1 gives BackTile2; any other state
			            // leaves the back field unset.
			            if (level.items[i, j].state == 2)
			            {
			                levelData.BackField[j, i] = ItemType.BackTile1;
			            }
			            else if (level.items[i, j].state == 1)
			            {
			                levelData.BackField[j, i] = ItemType.BackTile2;
			            }
			        }
			        // Only cells without a tile color get content, with priority stone, then
			        // colored stone, then rune, then random fish; stone = 2 gives Stone with block
			        // level 2.
			        if (string.IsNullOrEmpty(level.items[i, j].tile))
			        {
			            if (level.items[i, j].stone > 0)
			            {
			                levelData.MainField[j, i] = ItemType.Stone;
			                levelData.BlockLevels[j, i] = level.items[i, j].stone;
			            }
			            else if (level.items[i, j].cstone)
			            {
			                levelData.MainField[j, i] = GetStoneTypeFromColor(level.items[i, j].color);
			                // State 0 gives a colored stone block level 3.
			                if (level.items[i, j].state == 0)
			                {
			                    levelData.BlockLevels[j, i] = 3;
			                }
			                else
			                {
			                    levelData.BlockLevels[j, i] = level.items[i, j].state;
			                }
			            }
			            else if (level.items[i, j].rune)
			            {
			                levelData.MainField[j, i] = ItemType.Boot;
			                // Counted so OnFieldDownItems equals the number of Boot cells placed.
			                levelData.OnFieldDownItems++;
			            }
			            else
			            {
			                levelData.MainField[j, i] = ItemType.RandomFish;
			            }
			        }
			        if (level.items[i, j].lava)
			        {
			            levelData.Oil[j, i] = true;
			        }
			        // Boss and spider are checked last, so they overwrite any earlier MainField
			        // value, and spider wins when both are set.
			        if (level.items[i, j].boss)
			        {
			            levelData.MainField[j, i] = ItemType.Boss;
			        }
			        if (level.items[i, j].spider)
			        {
			            levelData.MainField[j, i] = ItemType.Spider;
			        }
			    }
			}
		}

		// The task is read first because the down-item period below depends on its target type.
		levelData.Task = ReadLevelTask(level);

		if (levelData.Task.Target1 != null)
		{
			// Only down targets take a period from factor.rune; otherwise DownItemPeriod stays 0.
			if (levelData.Task.Target1.Type == TaskType.down)
			{
				levelData.DownItemPeriod = level.factor.rune;
			}
		}

		// A missing or unrecognized boss color maps to Hole through the helper's default case.
		levelData.BossColor = GetItemTypeFromColor(level.bossColor);
		if (levelData.BossColor == ItemType.RandomFish)
		{
			levelData.BossColor = ItemType.Hole;
		}

		return levelData;
	}

	/// <summary>
	/// Copies the star thresholds and moves, then fills Target1 from the first rule that matches,
	/// in the order ice, rune, color tile, colored stone; Target2 is not set here.
	/// </summary>
	private TaskData ReadLevelTask(LevelLoading.Level level)
	{
		TaskData taskData = new TaskData();

		taskData.Bronze = level.bronze;
		taskData.Silver = level.silver;
		taskData.Gold = level.gold;
		taskData.Moves = level.moves;
		if (level.target1 != null)
		{
			taskData.Target1 = new LevelTarget();

			if (level.target1.ice > 0)
			{
				taskData.Target1.Type = TaskType.back;
				taskData.Target1.Value = level.target1.ice;
			}
			else if (level.target1.rune > 0)
			{
				taskData.Target1.Type = TaskType.down;
				taskData.Target1.Value = level.target1.rune;
				taskData.Target1.Color = GetTaskColor(level.target1.color);
			}
			else if (level.target1.IsColorTile())
			{
				// These checks are not exclusive, so when several colors are positive the last one
				// wins; red = 5 with blue = 3 gives a white target of 3.
				if (level.target1.orange > 0)
				{
					taskData.Target1.Type = TaskType.blue;
					taskData.Target1.Value = level.target1.orange;
				}
				if (level.target1.red > 0)
				{
					taskData.Target1.Type = TaskType.red;
					taskData.Target1.Value = level.target1.red;
				}
				if (level.target1.green > 0)
				{
					taskData.Target1.Type = TaskType.green;
					taskData.Target1.Value = level.target1.green;
				}
				if (level.target1.blue > 0)
				{
					taskData.Target1.Type = TaskType.white;
					taskData.Target1.Value = level.target1.blue;
				}
				if (level.target1.purple > 0)
				{
					taskData.Target1.Type = TaskType.purple;
					taskData.Target1.Value = level.target1.purple;
				}
				if (level.target1.yellow > 0)
				{
					taskData.Target1.Type = TaskType.yellow;
					taskData.Target1.Value = level.target1.yellow;
				}
			}
			else if (level.target1.cstone > 0)
			{
				taskData.Target1.Type = TaskType.block;
				taskData.Target1.Color = GetTaskColor(level.target1.color);
				taskData.Target1.Value = level.target1.cstone;
			}
		}
		return taskData;
	}

	/// <summary>
	/// Uses the same orange-to-blue and blue-to-white swap as the tiles; null or unknown colors
	/// give none.
	/// </summary>
	private TaskColor GetTaskColor(string color)
	{
		switch (color)
		{
			case "orange":
				return TaskColor.blue;
			case "red":
				return TaskColor.red;
			case "green":
				return TaskColor.green;
			case "blue":
				return TaskColor.white;
			case "purple":
				return TaskColor.purple;
			case "yellow":
				return TaskColor.yellow;
			default:
				return TaskColor.none;
		}
	}

	/// <summary>
	/// A null or unknown color gives a plain Stone.
	/// </summary>
	private ItemType GetStoneTypeFromColor(string color)
	{
		switch (color)
		{
			case "orange":
				return ItemType.StoneBlue;
			case "red":
				return ItemType.StoneRed;
			case "green":
				return ItemType.StoneGreen;
			case "blue":
				return ItemType.StoneWhite;
			case "purple":
				return ItemType.StonePurple;
			case "yellow":
				return ItemType.StoneYellow;
			default:
				return ItemType.Stone;
		}
	}

	private ItemType GetItemTypeFromColor(string color)
	{
		switch (color)
		{
			case "orange":
				return ItemType.BlueTile;
			case "red":
				return ItemType.RedTile;
			case "green":
				return ItemType.GreenTile;
			case "blue":
				return ItemType.WhiteTile;
			case "purple":
				return ItemType.PurpleTile;
			case "yellow":
				return ItemType.YellowTile;
			default:
				return ItemType.Hole;
		}
	}

	/// <summary>
	/// Returns 0 unless the level is recorded as passed, then checks thresholds from highest to
	/// lowest; with gold 3000, silver 2000, bronze 1000 and 2500 points the result is 2.
	/// </summary>
	public int GetStarsForLevel(int seasonIndex, int levelIndex, int points)
	{
		//Compare points with task requirements
		bool isPass = UserDataHolder.IsLevelPassed(seasonIndex, levelIndex);
		if (isPass == false)
		{
			return 0;
		}
		
		if (points >= _seasons[seasonIndex].levels[levelIndex].gold)
		{
			return 3;
		}
		if (points >= _seasons[seasonIndex].levels[levelIndex].silver)
		{
			return 2;
		}
		if (points >= _seasons[seasonIndex].levels[levelIndex].bronze)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Builds a new TaskData on each call and leaves fixedTilesListPositions untouched.
	/// </summary>
	public TaskData GetTaskForLevel(int seasonIndex, int levelIndex)
	{
		return ReadLevelTask(_seasons[seasonIndex].levels[levelIndex]);
	}

	public SeasonBlockData GetSeasonBlockData(int seasonIndex)
	{
		return new SeasonBlockData()
		{
			Coins = _seasons[seasonIndex].coins,
			Stars = _seasons[seasonIndex].star
		};
	}
}

/// <summary>
/// Per-cell layers are all FIELD_SIZE square, and cells outside Columns by Rows keep their default
/// values.
/// </summary>
public class LevelFieldData
{
	public ItemType[,] MainField;
	public ItemType[,] BackField;
	public bool[,] Package;
	public int[,] UpperStaticField;
	public bool[,] Web;
	public bool[,] Oil;
	public int[,] Echinus;
	public int[,] BlockLevels;

	public int DownItemPeriod;
	public ItemType BossColor;

	public int Columns;
	public int Rows;

	/// <summary>
	/// Six color weights in the slot order that ReadLevel fills.
	/// </summary>
	public float[] Chances;

	public TaskData Task;

	/// <summary>
	/// Count of down items placed on the initial field.
	/// </summary>
	public int OnFieldDownItems;

	public LevelFieldData()
	{
		MainField = new ItemType[Constants.FIELD_SIZE,Constants.FIELD_SIZE];
		BackField = new ItemType[Constants.FIELD_SIZE,Constants.FIELD_SIZE];
		Package = new bool[Constants.FIELD_SIZE,Constants.FIELD_SIZE];
		UpperStaticField = new int[Constants.FIELD_SIZE,Constants.FIELD_SIZE];
		Web = new bool[Constants.FIELD_SIZE,Constants.FIELD_SIZE];
		BlockLevels = new int[Constants.FIELD_SIZE,Constants.FIELD_SIZE];
		Oil = new bool[Constants.FIELD_SIZE,Constants.FIELD_SIZE];
		Echinus = new int[Constants.FIELD_SIZE,Constants.FIELD_SIZE];

		Columns = Constants.FIELD_SIZE;
		Rows = Constants.FIELD_SIZE;

		Task = new TaskData();
		Chances = new float[6];
	}
}

public class TaskData
{
	public int Bronze;
	public int Silver;
	public int Gold;
	public int Moves;

	public LevelTarget Target1;

	public LevelTarget Target2;
}

/// <summary>
/// Value is the required amount; ReadLevelTask sets Color only for down and block targets.
/// </summary>
public class LevelTarget
{
	public TaskType Type;
	public TaskColor Color;
	public int Value;
}

/// <summary>
/// Season totals copied from the season's coins and star fields.
/// </summary>
public class SeasonBlockData
{
	public int Coins;
	public int Stars;
}
