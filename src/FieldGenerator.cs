/*
 * Builds a level's board from the loaded level data. It lays out weighted colour ranges from the
 * level's chances, replaces random-fish cells with drawn colours, and recolours cells that would
 * start as three in a row. It then creates the scene objects for each cell of the main and back
 * layers and adds the board outline. Colour tiles come from the pool controller, while holes,
 * boots, stones, bosses, spiders and jars are instantiated from prefabs. The range arrays and
 * chances set during generation are shared state read by GetRandomizedItem, GetAvailableFishColors
 * and IsCanGenerateItem, so those need a generated field first.
 */
using System.Collections.Generic;
using UnityEngine;

public class FieldGenerator : MonoBehaviour
{
    #region private properties
    private BaseItem[,] _mainField;
    private BaseItem[,] _backField;

    /// <summary>
    /// Per-colour half-open intervals [min, max) on one cumulative scale; -1 in both arrays marks a
    /// colour with zero chance.
    /// </summary>
    private float[] _rangesMax;
    private float[] _rangesMin;
    /// <summary>
    /// Sum of all positive chances, the upper end of each random draw.
    /// </summary>
    private float _maxRange;
    private float[] _chances;
    #endregion

    #region public properties
    public Transform FieldParent;
    public Transform FieldBackgroundParent;
    public TilePoolController PoolController;
    public FieldController FieldController;
    public BackgroundCellLine[] BackgroundLines;
    public OutlineLine[] Outlines;
    public Transform FieldTaskParticlesParent;

    public GameObject HolePrefab;
    public GameObject BootPrefab;
    public GameObject JarPrefab;
	public GameObject StonePrefab;
    public GameObject BossPrefab;
    public GameObject SpiderPrefab;
    #endregion

    /// <summary>
    /// Colour given to every boot; set from the first task target when it is a down task, otherwise
    /// left as it was.
    /// </summary>
    private TaskColor _downColor;
	
	/// <summary>
	/// Returns the loaded level data after filling both caller-supplied arrays with created items;
	/// cells whose type matches no case are left as they were.
	/// </summary>
	public LevelFieldData GenerateField(BaseItem[,] mainField, BaseItem[,] backField)
	{
            return GenerateNormalField(mainField, backField);
	}

    /// <summary>
    /// Indexing is [i, j] with i as the column; a cell starts a run when it sits on the edge or beside
    /// an Empty cell.
    /// </summary>
    private bool IsFirstInLine(ItemType[,] mainField, int i, int j)
    {
        if (i == 0)
        {
            return true;
        }
        else
        {
            if (i - 1 >= 0 && mainField[i - 1, j] == ItemType.Empty)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Mirrors IsFirstInLine on the other side: true at index 7 or beside an Empty cell. Only Empty
    /// counts as open space, so a Hole neighbour does not produce an edge.
    /// </summary>
    private bool IsLastInLine(ItemType[,] mainField, int i, int j)
    {
        if (i == 7)
        {
            return true;
        }
        else
        {
            if (i + 1 < Constants.FIELD_SIZE && mainField[i + 1, j] == ItemType.Empty)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same test along j: the cell is first when j is 0 or the cell at j-1 is Empty.
    /// </summary>
    private bool IsFirstInColumn(ItemType[,] mainField, int i, int j)
    {
        if (j == 0)
        {
            return true;
        }
        else
        {
            if (j - 1 >= 0 && mainField[i, j - 1] == ItemType.Empty)
            {
                return true;
            }
        }

        return false;
    }

    private bool IsLastInColumn(ItemType[,] mainField, int i, int j)
    {
        if (j == 7)
        {
            return true;
        }
        else
        {
            if (j + 1 < Constants.FIELD_SIZE && mainField[i, j + 1] == ItemType.Empty)
            {
                return true;
            }
        }

        return false;
    }

    private LevelFieldData GenerateNormalField(BaseItem[,] mainField, BaseItem[,] backField)
    {
        LevelFieldData loadedField = AppController.GetInstance().LoadCurrentLevel();
        // Centres a smaller level: xOffset is half the unused width and yOffset the full unused
        // height, halved when applied. E.g. if FIELD_SIZE were 8 and CELL_SIZE 64, a 6-column
        // level gives xOffset (8-6)*64/2 = 64. The offsets are added to the current positions, so
        // a second call would shift the parents again.
        int xOffset = (Constants.FIELD_SIZE - loadedField.Columns) * Constants.CELL_SIZE / 2;
        int yOffset = (Constants.FIELD_SIZE - loadedField.Rows) * Constants.CELL_SIZE;
        FieldParent.transform.localPosition += new Vector3(xOffset, -yOffset / 2, 0);
        // The task particles parent moves by the same amount so particles stay over their cells.
        FieldTaskParticlesParent.transform.localPosition += new Vector3(xOffset, -yOffset / 2, 0);
        _rangesMax = new float[6];
        _rangesMin = new float[6];
        _maxRange = 0f;
        _chances = loadedField.Chances;
        // Builds cumulative ranges in index order. Example: chances {2, 0, 3} give red [0,2),
        // green skipped with -1, blue [2,5) and _maxRange 5.
        for (int i = 0; i < loadedField.Chances.Length; i++)
        {
            _rangesMax[i] = -1;
            _rangesMin[i] = -1;
            if (loadedField.Chances[i] > 0)
            {
                _rangesMin[i] = _maxRange;
                _rangesMax[i] = _maxRange + loadedField.Chances[i];
                _maxRange = _rangesMax[i];
            }

        }

        //Generation
        RandomizeField(loadedField);
        // RandomFish cells have just been resolved to real colours, so the match breaker compares
        // actual colours; fixed tile positions are kept out of recolouring.
        BreakMatches(loadedField, AppController.GetInstance().GetFixedTilesPositions());
        // The boot colour has to be set before the creation loop, because GenerateBoot reads it.
        if (loadedField.Task.Target1 != null)
        {
            if (loadedField.Task.Target1.Type == TaskType.down)
            {
                _downColor = loadedField.Task.Target1.Color;
            }
        }

        for (int i = 0; i < Constants.FIELD_SIZE; i++)
        {
            for (int j = 0; j < Constants.FIELD_SIZE; j++)
            {
                //Filling the main field
                switch (loadedField.MainField[i, j])
                {
                    case ItemType.BlueTile:
                    case ItemType.GreenTile:
                    case ItemType.PurpleTile:
                    case ItemType.RedTile:
                    case ItemType.WhiteTile:
                    case ItemType.YellowTile:
                        // Colour tiles are reused from the pool and treated as Fish so the level's
                        // overlays can be applied. Package, aquarium level, web, oil and echinus
                        // count are each set only when the level data marks the cell.
                        mainField[i, j] = PoolController.GetFreeItem();
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);
                        Fish item = mainField[i, j] as Fish;
                        if (loadedField.Package[i, j])
						{
                            item.SetPackageState(true);
						}

                        if (loadedField.UpperStaticField[i, j] > 0)
						{
                            item.SetAquariumState(loadedField.UpperStaticField[i, j]);
						}

                        if (loadedField.Web[i, j])
						{
							item.SetWebState(true, false);
						}

                        if (loadedField.Oil[i, j])
						{
							item.SetOilState(true);
						}

                        if (loadedField.Echinus[i, j] > 0)
						{
							item.SetEchinusState(loadedField.Echinus[i, j]);
						}

						break;
	                case ItemType.Hole:
	                    mainField[i, j] = GenerateHole();
	                    // Background cell arrays are indexed [j][i], the reverse of the field
	                    // arrays; the background cell under a hole is hidden.
	                    BackgroundLines[j].Item[i].SetActive(false);
	                    mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.Hole, FieldController);
						break;
					case ItemType.Boot:
						Boot boot = GenerateBoot();
						boot.Init(new ItemCoords(i, j), FieldParent, ItemType.Boot, FieldController);
                        mainField[i, j] = boot;
	                    break;
				case ItemType.Stone:
				case ItemType.StoneRed:
				case ItemType.StoneGreen:
				case ItemType.StoneBlue:
				case ItemType.StoneYellow:
				case ItemType.StonePurple:
				case ItemType.StoneWhite:
					Stone stone = GenerateStone();
					mainField [i, j] = stone;
					// The block level is applied before Init, and Init receives the coloured stone
					// type from the level data.
					stone.ChangeLevel(loadedField.BlockLevels [i, j]);
					mainField [i, j].Init (new ItemCoords (i, j), FieldParent, loadedField.MainField [i, j], FieldController);
						break;
                case ItemType.Boss:
                        Boss boss = GenerateBoss();
                        mainField[i, j] = boss;
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.Boss, FieldController);
                        break;
                    case ItemType.Spider:
                        Spider spider = GenerateSpider();
                        mainField[i, j] = spider;
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.Spider, FieldController);
                        break;
            }

                //Filling the back field
                switch (loadedField.BackField[i, j])
                {
                    // Both jar kinds are initialised as BackTile1; the bool passed to SetLevel is
                    // what tells the two apart.
                    case ItemType.BackTile1:
                        backField[i, j] = GenerateJar();
                        backField[i, j].Init(new ItemCoords(i, j), FieldBackgroundParent, ItemType.BackTile1, FieldController);
                        (backField[i, j] as Jar).SetLevel(false);
                        break;
                    case ItemType.BackTile2:
                        backField[i, j] = GenerateJar();
                        backField[i, j].Init(new ItemCoords(i, j), FieldBackgroundParent, ItemType.BackTile1, FieldController);
                        (backField[i, j] as Jar).SetLevel(true);
                        break;
                }
				
				// Outline codes are bit flags: 1 top, 2 right, 4 bottom, 8 left. i is the column, so
				// IsFirstInLine tests the column to the left and sets the left edge, IsLastInLine the
				// right edge, IsFirstInColumn the top edge and IsLastInColumn the bottom edge.
				if (loadedField.MainField[i, j] != ItemType.Empty)
				{
                    if (IsFirstInLine(loadedField.MainField, i, j))
	                {
	                    Outlines[j].Item[i].AddLine(8);
	                }

	                if (IsFirstInColumn(loadedField.MainField, i, j))
	                {
	                    Outlines[j].Item[i].AddLine(1);
	                }

	                if (IsLastInLine(loadedField.MainField, i, j))
	                {
	                    Outlines[j].Item[i].AddLine(2);
	                }

	                if (IsLastInColumn(loadedField.MainField, i, j))
	                {
	                    Outlines[j].Item[i].AddLine(4);
	                }
				}
			}
		}

        return loadedField;
    }

    private LevelFieldData GenerateFieldForTest(BaseItem[,] mainField, BaseItem[,] backField)
    {
        LevelFieldData loadedField = AppController.GetInstance().LoadCurrentLevel();

        _rangesMax = new float[7];
        _rangesMin = new float[7];
        loadedField.BossColor = ItemType.RedTile;

        _maxRange = 0f;
        _chances = loadedField.Chances;
        for (int i = 0; i < loadedField.Chances.Length; i++)
        {
        _rangesMax[i] = -1;
        _rangesMin[i] = -1;
        if (loadedField.Chances[i] > 0)
        {
        _rangesMin[i] = _maxRange;
        _rangesMax[i] = _maxRange + loadedField.Chances[i];
        _maxRange = _rangesMax[i];
        }
        }

        loadedField.Task.Moves = 1000;
        loadedField.Task.Bronze = 100000;

        //Generation

        for (int i = 0; i < Constants.FIELD_SIZE; i++)
        {
            for (int j = 0; j < Constants.FIELD_SIZE; j++)
            {
                if (i == 5 && j == 5)
                {
                    mainField[i, j] = PoolController.GetFreeItem();
                    mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.WhiteTile, FieldController);
                }
                else if (i == 6 && j == 5)
                {
                    mainField[i, j] = PoolController.GetFreeItem();
                    mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.RedTile, FieldController);
                }
                else if (i == 7 && j == 5)
                {
                    mainField[i, j] = PoolController.GetFreeItem();
                    mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.BlueTile, FieldController);
                }
                else if (i == 5 && j == 6)
                {
                    mainField[i, j] = PoolController.GetFreeItem();
                    mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.GreenTile, FieldController);
                }
                else if (i == 6 && j == 6)
                {
                    mainField[i, j] = PoolController.GetFreeItem();
                    mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.PurpleTile, FieldController);
                }
                else if (i == 7 && j == 6)
                {
                    mainField[i, j] = PoolController.GetFreeItem();
                    mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.RedTile, FieldController);
                }
                else if (i == 5 && j == 7)
                {
                    mainField[i, j] = PoolController.GetFreeItem();
                    mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.YellowTile, FieldController);
                }
                else if (i == 6 && j == 7)
                {
                    mainField[i, j] = PoolController.GetFreeItem();
                    mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.WhiteTile, FieldController);
                }
                else if (i == 7 && j == 7)
                {
                    mainField[i, j] = PoolController.GetFreeItem();
                    mainField[i, j].Init(new ItemCoords(i, j), FieldParent, ItemType.BlueTile, FieldController);
                    (mainField[i, j] as Fish).ChangeSuperType(FigureType.LongHorizontal);
                }
                else
                {
                    mainField[i, j] = GenerateHole();
                    mainField[i, j].Type = ItemType.Hole;
                    BackgroundLines[j].Item[i].SetActive(false);
                }
            }
        }

        return loadedField;
    }

    // выдает ItemType из случ. значения
    public ItemType GetRandomizedItem()
    {
        // Unity's float Random.Range includes its maximum, so a draw exactly equal to _maxRange
        // matches no half-open range and falls through to BlueTile. The same fallback applies when
        // every chance is zero and _maxRange is 0.
        float randomResult = Random.Range(0, _maxRange);
        for (int i = 0; i < _chances.Length; i++)
        {
            if (_rangesMax[i] >= 0f && _rangesMin[i] >= 0f)
            {
                if (randomResult >= _rangesMin[i] && randomResult < _rangesMax[i])
                {
                    return GetItemTypeFromIndex(i);
                }
            }
        }
        return ItemType.BlueTile;
    }

    /// <summary>
    /// Lists the colours with a positive chance in index order: red, green, blue, yellow, purple,
    /// white.
    /// </summary>
    public List<ItemType> GetAvailableFishColors()
    {
        List<ItemType> list = new List<ItemType>();
        for (int i = 0; i < _chances.Length; i++)
        {
            if (_chances[i] > 0)
            {
                list.Add(GetItemTypeFromIndex(i));
            }
        }

        return list;
    }

    // выдает ItemType из индекса
    private ItemType GetItemTypeFromIndex(int i)
    {
        // This index order has to match the layout of the level's Chances array and the mapping in
        // IsCanGenerateItem.
        switch (i)
        {
            case 0:
                return ItemType.RedTile;
            case 1:
                return ItemType.GreenTile;
            case 2:
                return ItemType.BlueTile;
            case 3:
                return ItemType.YellowTile;
            case 4:
                return ItemType.PurpleTile;
            case 5:
                return ItemType.WhiteTile;
            default:
                return ItemType.RedTile;
        }
    }

    /// <summary>
    /// Maps a colour to its Chances index and reports whether that colour can appear; a type that
    /// is not one of the six colours is checked against index 0.
    /// </summary>
    private bool IsCanGenerateItem(ItemType type)
    {
        int index = 0;
        switch (type)
        {
            case ItemType.RedTile:
                index = 0;
                break;
            case ItemType.GreenTile:
                index = 1;
                break;
            case ItemType.BlueTile:
                index = 2;
                break;
            case ItemType.YellowTile:
                index = 3;
                break;
            case ItemType.PurpleTile:
                index = 4;
                break;
            case ItemType.WhiteTile:
                index = 5;
                break;
        }

        if (_chances[index] > 0)
            return true;
        else
            return false;
    }

    #region Test methods
    // рандомит поле?
    private void RandomizeField(LevelFieldData loadedField)
    {
		// Replaces every RandomFish cell in place with a weighted colour; all other cells are
		// untouched.
		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (loadedField.MainField[i, j] == ItemType.RandomFish )
				{
					loadedField.MainField[i, j] = GetRandomizedItem();
				}
			}
		}
    }

    private void BreakMatches(LevelFieldData loadedField, List<int[]> fixedTiles)
    {
        bool hasMatches = BreakDefaultCombinations(loadedField, fixedTiles);
        // Caps the work at one pass plus at most 50 more, 51 in total, so the board can still hold
        // a match if recolouring keeps creating new ones.
        int circleCounter = 50;

        while (hasMatches)
        {
            if (circleCounter == 0)
            {
                break;
            }

            hasMatches = BreakDefaultCombinations(loadedField, fixedTiles);
            circleCounter--;
        }
    }

    private bool BreakDefaultCombinations(LevelFieldData loadedField, List<int[]> fixedTiles)
    {
        bool result = false;

        // Recolours in place, so later cells in the same pass see earlier changes; oil-covered
        // cells are never recoloured.
        int fixedTilesCount = fixedTiles.Count;
        if (fixedTilesCount == 0)
        {
            for (int j = 0; j < Constants.FIELD_SIZE; j++)
            {
                for (int i = 0; i < Constants.FIELD_SIZE; i++)
                {
                    if (loadedField.Oil[i, j] == false)
                    {
                        if (CheckFieldGeneration(i, j, loadedField.MainField[i, j], loadedField.MainField))
                        {
                            loadedField.MainField[i, j] = GetTypeOtherThanNeighbours(i, j, loadedField.MainField[i, j], loadedField.MainField);
                            result = true;
                        }
                    }
                }
            }
        }
        else
        {
            // Fixed tiles are skipped by comparing each cell only with the next expected entry, so
            // the list must be ordered like the scan, by [1] then by [0]. An entry out of that
            // order is never reached, and its cell may be recoloured.
            int fixedTilesEnumerator = 0;
            int fixedX = fixedTiles[fixedTilesEnumerator][0];
            int fixedY = fixedTiles[fixedTilesEnumerator][1];

            for (int j = 0; j < Constants.FIELD_SIZE; j++)
            {
                for (int i = 0; i < Constants.FIELD_SIZE; i++)
                {
                    if (i == fixedX && j == fixedY)
                    {
                        if (fixedTilesEnumerator + 1 < fixedTilesCount)
                        {
                            fixedTilesEnumerator++;
                            fixedX = fixedTiles[fixedTilesEnumerator][0];
                            fixedY = fixedTiles[fixedTilesEnumerator][1];
                        }
                        // The continue also skips the oil check, so a fixed cell keeps its type
                        // even when it sits in a match.
                        continue;
                    }

                    if (loadedField.Oil[i, j] == false)
                    {
                        if (CheckFieldGeneration(i, j, loadedField.MainField[i, j], loadedField.MainField))
                        {
                            loadedField.MainField[i, j] = GetTypeOtherThanNeighbours(i, j, loadedField.MainField[i, j], loadedField.MainField);
                            result = true;
                        }
                    }
                }
            }
        }

        return result;
    }
    #endregion

    /// <summary>
    /// Each call instantiates a new object; unlike colour tiles these are not taken from the pool.
    /// </summary>
    public Hole GenerateHole()
    {
        GameObject holePrefab = Instantiate(HolePrefab) as GameObject;
        return holePrefab.GetComponent<Hole>();
    }

    public Boot GenerateBoot()
    {
        GameObject bootPrefab = Instantiate(BootPrefab) as GameObject;
        Boot boot = bootPrefab.GetComponent<Boot>();
        boot.Color = _downColor;

        return boot;
    }

    public Stone GenerateStone()
    {
        GameObject stonePrefab = Instantiate(StonePrefab) as GameObject;
        return stonePrefab.GetComponent<Stone>();
    }

    public Boss GenerateBoss()
    {
        GameObject bossPrefab = Instantiate(BossPrefab) as GameObject;
        return bossPrefab.GetComponent<Boss>();
    }
    public Spider GenerateSpider()
    {
        GameObject spiderPrefab = Instantiate(SpiderPrefab) as GameObject;
        return spiderPrefab.GetComponent<Spider>();
    }
    public Jar GenerateJar()
    {
        GameObject jarPrefab = Instantiate(JarPrefab) as GameObject;
        return jarPrefab.GetComponent<Jar>();
    }
    #region Generation validation events
    /// <summary>
    /// Returns true when the cell at [i, j] lies in three equal cells in a row along either index.
    /// For each axis it tests three windows: the cell and the two before it, the cell and the two
    /// after it, and one centred on it. A list grows only on a match and each position is tested
    /// once, so a count of 3 means the whole window matched. E.g. Red at [3,2] with Red at [2,2]
    /// and [1,2] reaches 3 in verticalTop on the third step.
    /// </summary>
    private bool CheckFieldGeneration(int i, int j, ItemType type, ItemType[,] arr)
    {
        // Empty and non-fish types never count as matches, so obstacles keep their type.
        if (type == ItemType.Empty)
            return false;

        if (FieldController.IsFish(type) == false)
            return false;

        List<Vector2> horizontalLeft = new List<Vector2>();
        List<Vector2> verticalTop = new List<Vector2>();
        List<Vector2> horizontalRight = new List<Vector2>();
        List<Vector2> verticalBottom = new List<Vector2>();
        List<Vector2> verticalAboveVertical = new List<Vector2>();
        List<Vector2> horizontalAboveHorizontal = new List<Vector2>();

        for (int circleCounter = 0; circleCounter < 3; circleCounter++)
        {
            if (i - circleCounter >= 0)
            {
                if (arr[i - circleCounter, j] == type)
                {
                    verticalTop.Add(new Vector2(j, i - circleCounter));
                }
            }

            if (i + circleCounter < Constants.FIELD_SIZE)
            {
                if (arr[i + circleCounter, j] == type)
                {
                    verticalBottom.Add(new Vector2(j, i + circleCounter));
                }
            }

            if (i + 1 - circleCounter >= 0 && i + 1 - circleCounter < Constants.FIELD_SIZE)
            {
                if (arr[i + 1 - circleCounter, j] == type)
                {
                    verticalAboveVertical.Add(new Vector2(j, i + 1 - circleCounter));
                }
            }

            if (j - circleCounter >= 0)
            {
                if (arr[i, j - circleCounter] == type)
                {
                    horizontalLeft.Add(new Vector2(j - circleCounter, i));
                }
            }

            if (j + circleCounter < Constants.FIELD_SIZE)
            {
                if (arr[i, j + circleCounter] == type)
                {
                    horizontalRight.Add(new Vector2(j + circleCounter, i));
                }
            }

            if (j + 1 - circleCounter >= 0 && j + 1 - circleCounter < Constants.FIELD_SIZE)
            {
                if (arr[i, j + 1 - circleCounter] == type)
                {
                    horizontalAboveHorizontal.Add(new Vector2(j + 1 - circleCounter, i));
                }
            }

            if (horizontalLeft.Count == 3 ||
                verticalTop.Count == 3 ||
                horizontalRight.Count == 3 ||
                verticalBottom.Count == 3 ||
                verticalAboveVertical.Count == 3 ||
                horizontalAboveHorizontal.Count == 3)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Collects the fish colours of the four direct neighbours and draws a weighted random colour
    /// as a fallback. It then takes the first ItemType value from 1 to 5 that no neighbour has and
    /// that IsCanGenerateItem allows; the random draw is kept only when none qualifies.
    /// </summary>
    private ItemType GetTypeOtherThanNeighbours(int i, int j, ItemType type, ItemType[,] arr)
    {
        List<ItemType> neighbours = new List<ItemType>();

        if (i - 1 >= 0 && FieldController.IsFish(arr[i - 1, j]))
        {
            neighbours.Add(arr[i - 1, j]);
        }

        if (i + 1 <= 7 && FieldController.IsFish(arr[i + 1, j]))
        {
            neighbours.Add(arr[i + 1, j]);
        }

        if (j - 1 >= 0 && FieldController.IsFish(arr[i, j - 1]))
        {
            neighbours.Add(arr[i, j - 1]);
        }

        if (j + 1 <= 7 && FieldController.IsFish(arr[i, j + 1]))
        {
            neighbours.Add(arr[i, j + 1]);
        }

        ItemType newType = GetRandomizedItem();
        for (int n = 1; n < 6; n++)
        {
            if (!neighbours.Contains((ItemType)n) && IsCanGenerateItem((ItemType)n))
            {
                newType = (ItemType)n;
                break;
            }
        }

        return newType;
    }
    #endregion
}

[System.Serializable]
public class BackgroundCellLine
{
    public GameObject[] Item;
}

[System.Serializable]
public class OutlineLine
{
    public FieldOutlineController[] Item;
}
