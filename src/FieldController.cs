/*
 * Runs a match-3 board: player swaps and bonus tools change the main grid, then one shared cascade
 * resolves it. A swap passes through Swap and OnSwapEnded, which either builds a
 * ComboInfoContainer or swaps the pair back. DestroyCombos hands the container to TilesDestroyer,
 * and OnCombosDestroyed, MoveBottom, MoveDiagonal and OnItemsGenerated then keep dropping,
 * refilling and re-scanning until no combo is left. OnStepFinished runs twice per player step:
 * first for oil spread and the boss move, followed by another cascade, then for spiders and a hint
 * or reshuffle. Swaps, falls, refills and mixes are animated through one ItemsMoveController,
 * always as Prepare, then AddItemToMove calls, then StartMove.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Grids are indexed [i, j] with j the row axis: MoveBottom drops items toward larger j, and
/// refills enter from j = 0 downward.
/// </summary>
public class FieldController : MonoBehaviour
{
	/// <summary>
	/// Seconds of accumulated frame time, counted in Update, before the armed hint starts
	/// animating.
	/// </summary>
	private const float HINT_TIME = 5f;

	/// <summary>
	/// Item picked by the first click; a second item clicked or hovered while this is set triggers
	/// a swap with it.
	/// </summary>
	private SelectableItem _selectedItem;
	/// <summary>
	/// _mainField holds the playable items and _backField the layer FieldGenerator fills beneath
	/// them. Both are created in GenerateField and passed to TilesDestroyer in Start right after.
	/// </summary>
	private BaseItem[,] _mainField;
	private BaseItem[,] _backField;
	/// <summary>
	/// Last swapped pair. OnSwapEnded reads them to choose a combination, and AddToHolder prefers
	/// them as the center of a run.
	/// </summary>
	public SelectableItem _firstSwapItem;
	public SelectableItem _secondSwapItem;

	public TilePoolController PoolController;
	public TaskController TaskController;
	public FieldGenerator FieldGenerator;
	public FieldParticlesController ParticlesController;

	private TilesDestroyer _tilesDestroyer;
	public Transform FieldParent;    

	/// <summary>
	/// Items animated by the hint. Each CheckMatching and CheckSuperLong call replaces this list,
	/// so it holds the pair from the check that just succeeded, or is empty after a failed search.
	/// </summary>
	private List<BaseItem> _hintingItems;
	/// <summary>
	/// _isHintStarted arms the timer in Update; _isHintShowed stops Update from restarting the
	/// animation once it has begun.
	/// </summary>
	private bool _isHintStarted;
	private bool _isHintShowed;
	private float _hintTimer;

	/// <summary>
	/// While above zero, GenerateInfection adds no oil. OnOilDamaged sets it to INFECTED_STEPS and
	/// each scoring player swap lowers it by one.
	/// </summary>
	private int _oilStepsCounter;

	/// <summary>
	/// Scoring player swaps left before the boss jumps again; OnBossDamaged sets it to 2.
	/// </summary>
	private int _stepsToBossActivate;
	/// <summary>
	/// Colour the boss may land on; ItemType.Hole means any colour.
	/// </summary>
	private ItemType _bossFilter;
	/// <summary>
	/// Boss that last jumped, kept so its SelectionLock can lock input.
	/// </summary>
	private Boss _boss;

	private Spider _spider;
	/// <summary>
	/// Cell of the closest catchable fish found so far during one spider's net walk.
	/// </summary>
	private Vector2 leaderWebCoords;
	/// <summary>
	/// Set through NetDamaged and cleared by a scoring swap; while true, SpiderLogic skips the
	/// whole spider turn.
	/// </summary>
	private bool _isNetDamagedInThisTurn;

    /// <summary>
    /// Consecutive reshuffles forced by having no moves; the sixth one reports Report5MixesInRow
    /// instead of mixing.
    /// </summary>
    private int _mixCounter;

    /// <summary>
    /// Advanced by CountDownItem; once it exceeds _downStepPeriod, _generateDownItem makes the next
    /// refill spawn a Boot.
    /// </summary>
    private int _downStepCounter;
    private int _downStepPeriod;
    private bool _generateDownItem;

    /// <summary>
    /// _downItemsMax caps the number of boots, zero meaning no cap; _downItemsCounter starts with
    /// the boots already placed on the field.
    /// </summary>
    private int _downItemsMax;
    private int _downItemsCounter;

	/// <summary>
	/// _isStepByPlayer marks a cascade started by a player swap; _isWasStepByPlayer carries that
	/// into the second OnStepFinished pass, where spiders act.
	/// </summary>
	private bool _isStepByPlayer;
	private bool _isWasStepByPlayer;

	public tk2dCamera FieldCamera;
	public tk2dSprite BackgroundSprite;

	private ItemsMoveController _itemsMoveController;

    /// <summary>
    /// Set by TaskController.OnLevelWin; afterwards a settled cascade detonates the remaining super
    /// items instead of ending the step.
    /// </summary>
    private bool _isWinMode;

    /// <summary>
    /// While set, the next clicked item goes to _selectionModeCallback, checked against
    /// _selectionModeFilter, instead of starting a swap.
    /// </summary>
    private bool _isSelectionMode;
    private Action<SelectableItem> _selectionModeCallback;
    private SelectionFilter _selectionModeFilter;

	/// <summary>
	/// Set between ReportHandAnimationStart and ReportHandAnimationEnd so input stays locked during
	/// the hand bonus.
	/// </summary>
	private bool _isBonusAnimationMode;

    private bool _isPostStepAnimationMode;

    public Tornado Tornado;

    public FieldTutorialsContoller TutorialsContoller;

    public AudioSource MainAudioSource;
    public SoundData[] Sounds;

    public BonusesController BonusesController;

    /// <summary>
    /// Pitch step for combo sounds; each automatic combo in a cascade raises it up to
    /// MAX_SOUND_TONE, and it returns to 0 when the step finishes.
    /// </summary>
    private int _soundTone;

    public FieldSoundController SoundController;

    private bool _isTutorialMode;
	public bool GetInputLockedState()
	{
		// Input is locked while grid moves or destroy animations run, once the level is won or
		// lost, during the hand animation, or while the last jumping boss holds SelectionLock.
		return _itemsMoveController.GetMoveState() || _tilesDestroyer.IsAnimated() 
			|| TaskController.GetIsWinState() || TaskController.GetIsLooseState() || _isBonusAnimationMode
            || _isPostStepAnimationMode || GetBossInputLockState();
	}

	public bool GetSelectionModeState()
	{
		return _isSelectionMode;
	}

	void Start()
	{
        SoundManager.Init(MainAudioSource);
        foreach (var sound in Sounds)
        {
            SoundManager.LoadSound(sound);
        }
		
		_itemsMoveController = new ItemsMoveController();

		// The pool is prepared before any item is requested; MoveBottom later takes refill items
		// from it and MoveBoss returns eaten fish to it.
		PoolController.Prepare(128);
		var fieldData = GenerateField();
		// TilesDestroyer receives the grids only after GenerateField has created them.
		_tilesDestroyer = new TilesDestroyer(this, _mainField, _backField);
		_hintingItems = new List<BaseItem>();

		_bossFilter = fieldData.BossColor;
		DetectDownItemsGeneration(fieldData);

		// CorrectCamera forces the zoom to 1, so the tutorial and task controllers are always
		// initialised with 1.
		var cameraZoomFactorCopy = CorrectCamera();
		float normalSizeConvert = 1f;
		if (cameraZoomFactorCopy > 0)
		{
			normalSizeConvert = (1f / cameraZoomFactorCopy);
		}

        TutorialsContoller.Init(cameraZoomFactorCopy, AppController.GetInstance().currentSeason, AppController.GetInstance().currentLevel);
		TaskController.Init(fieldData.Task, cameraZoomFactorCopy);

        // The first hint or reshuffle runs 0.1 s after start through a coroutine, not inside
        // Start.
        StartCoroutine(HintOrMixWithDelay(0.1f));

        SoundManager.PlaySound(SoundType.LevelStart);
        
        SendStartLevelAnalytics(fieldData);

		// The first cascade is not a player step, so spiders do not act after it.
		_isWasStepByPlayer = false;
	}

    private void DetectDownItemsGeneration(LevelFieldData data)
    {
        _downStepPeriod = data.DownItemPeriod;
        _downItemsCounter = data.OnFieldDownItems;
        // If both targets are of type down, Target2 wins because it is assigned last; with
        // neither, _downItemsMax stays 0 and CountDownItem never stops counting.
        if (data.Task.Target1 != null && data.Task.Target1.Type == TaskType.down)
        {
            _downItemsMax = data.Task.Target1.Value;
        }
        if (data.Task.Target2 != null && data.Task.Target2.Type == TaskType.down)
        {
            _downItemsMax = data.Task.Target2.Value;
        }
    }

    private void SendStartLevelAnalytics(LevelFieldData data)
    {
        AppController controller = AppController.GetInstance();
        // Bonus levels send no start event.
        if (controller.currentLevelVersion == LevelType.Bonus)
        {
            return;
        }

        AnalyticsEvent evt = new AnalyticsEvent();

        evt.screen = "level";

        // A first play and a replay differ in name, id and count; a replay also carries the
        // attempt number, the level score and the replay reason as its label.
        if (!UserDataHolder.IsLevelPlayedBefore(controller.currentSeason, controller.currentLevel, controller.currentLevelVersion))
        {
            evt.event_name = "new game";
            evt.event_category = "start game";
            evt.event_count = 1;
            evt.event_id = "2.4";
        }
        else
        {
            evt.event_name = "replay game";
            evt.event_category = "start game";
            evt.event_id = "2.5";

            switch (controller.AnalyticsSender.FReplayReason)
            {
                case FieldReplayReason.FromMap:
                    evt.event_label = "replay from map";
                    break;
                case FieldReplayReason.MovesEnd:
                    evt.event_label = "replay after moves end";
                    break;
                case FieldReplayReason.TimeEnd:
                    evt.event_label = "replay after time out";
                    break;
            }

            evt.event_count = UserDataHolder.GetLevelAttempt(controller.currentSeason, controller.currentLevel, controller.currentLevelVersion);
            evt.value2 = UserDataHolder.GetScoreForLevel(controller.currentSeason, controller.currentLevel);
        }
        evt.value3 = UserDataHolder.GetStarsForLevel(controller.currentSeason, controller.currentLevel);
        evt.value4 = data.Task.Moves;
        evt.value5 = data.Task.Gold;

        // value6 packs both non-gold targets into one number as Target1 + 10000 × Target2; for
        // targets 30 and 5 it is 30 + 50000 = 50030, and a gold target adds 0.
        TaskData task = TaskController.GetCurrentTask();
        int playerTask = 0;
        if (task.Target1 != null)
        {
            if (task.Target1.Type != TaskType.gold)
            {
                playerTask = task.Target1.Value;
            }
        }

        if (task.Target2 != null)
        {
            if (task.Target2.Type != TaskType.gold)
            {
                playerTask += 10000 * task.Target2.Value;
            }
        }

        evt.value6 = playerTask;

        controller.AnalyticsSender.SendEvent(evt);
    }

    private float CorrectCamera()
    {
        FieldCamera.ZoomFactor = 1.0f;
        return FieldCamera.ZoomFactor;
    }

    /// <summary>
    /// The win handler is attached in OnEnable and removed in OnDisable, so it is only attached
    /// while this component is enabled.
    /// </summary>
    private void OnEnable()
	{
		TaskController.OnLevelWin += OnWinLevel;
	}

	private void OnDisable()
	{
		TaskController.OnLevelWin -= OnWinLevel;
        // Loaded sounds are released when the field is disabled; Start loads them again.
        SoundManager.Clear();
	}

	private void OnWinLevel()
	{
		_isWinMode = true;
	}

	private IEnumerator HintOrMixWithDelay(float time)
	{
		yield return new WaitForSeconds(time);
		HintOrMix();
	}

	/// <summary>
	/// Resolves a board right after a reshuffle: combos are destroyed and resolve through the
	/// cascade, a board still without moves is mixed again and counts toward the limit, and a
	/// playable board goes through OnCombosDestroyed so the normal drop, refill and step end
	/// follow.
	/// </summary>
	private void OnFieldMixed()
	{
		var comboInfo = CalculateField();
		if (comboInfo.IsHasCombos())
		{
            _mixCounter = 0;
			AddBottomBoots(comboInfo);
			DestroyCombos(comboInfo, OnCombosDestroyed);
		}
        else if (!CheckPossibleMoves())
		{
            MixField(OnFieldMixed, true);
		}
		else
		{
            _mixCounter = 0;
			OnCombosDestroyed();
		}
	}

    private void MixField(Action onFieldMixed, bool noMoves)
    {
        SoundManager.PlaySound(SoundType.Tornado);
        var fishes = new List<MovingItem>();
        var coords = new List<ItemCoords>();

        // Only reshuffles caused by having no moves count; on the sixth in a row the task
        // controller is told and the board is left as it is.
        if (noMoves)
        {
            _mixCounter++;
            if (_mixCounter > 5)
            {
                TaskController.Report5MixesInRow();
                return;
            }
        }

        _itemsMoveController.Prepare();

        // Only fish and run fish whose cells pass CheckCanMove take part; blocked fish, stones and
        // other items keep their cells.
        for (int i = 0; i < Constants.FIELD_SIZE; i++)
        {
            for (int j = 0; j < Constants.FIELD_SIZE; j++)
            {
                if (_mainField[i, j] != null && CheckCanMove(i, j))
                {
                    if (IsFish(_mainField[i, j].Type) || _mainField[i, j].Type == ItemType.RunFish)
                    {
                        fishes.Add(_mainField[i, j] as MovingItem);
                        coords.Add(_mainField[i, j].Coords);
                    }
                }
            }
        }

        // Each position is exchanged with a random one from the whole list, so coords ends as a
        // reordering of the same cells.
        for (int i = 0; i < coords.Count; i++)
        {
            var index = UnityEngine.Random.Range(0, fishes.Count);
            var temp = coords[i];
            coords[i] = coords[index];
            coords[index] = temp;
        }

        // For each fish the target is recorded, then its slot and Coords are exchanged with the
        // target's occupant, which is always another collected fish. Example: A at (0,0), B at
        // (1,0), coords [(1,0),(0,0)]: i = 0 moves A to (1,0) and B to (0,0); i = 1 finds B
        // already there and exchanges it with itself.
        for (int i = 0; i < fishes.Count; i++)
        {
            var info = new MoveInfo(fishes[i], coords[i]);
            _itemsMoveController.AddItemToMove(info);

            var tempCoords = fishes[i].Coords;
            var temp = _mainField[tempCoords.I, tempCoords.J];
            _mainField[tempCoords.I, tempCoords.J].Coords = _mainField[coords[i].I, coords[i].J].Coords;
            _mainField[coords[i].I, coords[i].J].Coords = tempCoords;
            _mainField[tempCoords.I, tempCoords.J] = _mainField[coords[i].I, coords[i].J];
            _mainField[coords[i].I, coords[i].J] = temp;
        }

        _itemsMoveController.StartMove(onFieldMixed);
    }

	public void UseTornado(Action callback)
	{
		StopHint();
        // The callback handed to the tornado runs the caller's callback and then resolves the
        // mixed board through OnFieldMixed.
        Tornado.Activate(()=> {
            callback();
            OnFieldMixed();
        });

        // Reset so a tornado mix never counts toward the no-moves limit, and mixed with noMoves
        // false so it is not counted either.
        _mixCounter = 0;
        MixField(() =>
        {
            Tornado.ReportFieldMixed();
        }, false);
    }

    private void OnTornadoUseEnds()
    {
        OnFieldMixed();
    }

    public void PrepareSelectionMode(Action<SelectableItem> callback, SelectionFilter filter)
    {
        // A half-made swap selection is dropped so the next click goes to the bonus instead of
        // completing a swap.
        if (_selectedItem != null)
        {
            _selectedItem.EnableSelectionIndicator(false);
            _selectedItem = null;
        }
        _isSelectionMode = true;
        _selectionModeCallback = callback;
        _selectionModeFilter = filter;
    }

    public void EndSelectionMode()
    {
        _isSelectionMode = false;
        // Cancelling is reported to the bonus as a null item.
        if (_selectionModeCallback != null)
        {
            _selectionModeCallback(null);
        }
    }

    public List<BaseItem> UseMagicWand(ItemCoords coords, MagicWand magicWand)
	{
		// Bonus destruction uses the TilesDestroyer sequence: PrepareDestroySequence collects the
		// targets, the bonus damages them as its animation reaches them, and an End call runs the
		// cascade through OnCombosDestroyed before EndDamageSequence.
		StopHint();

		List<BaseItem> items = new List<BaseItem>();
		_tilesDestroyer.GetHorizontalAndRun(coords, items);
		_tilesDestroyer.PrepareDestroySequence(items, magicWand.OnTilesDestroyed);
        return items;
	}

    public void ReportDolphinCollides(BaseItem item)
    {
        _tilesDestroyer.DamageItemInSequence(item);
    }

    public void ReportDolphinFinished()
    {
        // The cascade is started before the destroyer's damage sequence is closed; EndHoop and
        // EndDragonSequence use the same order.
        OnCombosDestroyed();
        _tilesDestroyer.EndDamageSequence();
    }

    public void PrepareHoop(SelectableItem item, Tail hoop)
    {
        StopHint();
        List<BaseItem> items = new List<BaseItem>();
        // The hoop targets the single selected item rather than a run.
        _tilesDestroyer.GetSingleAndRun(item.Coords, items);
        _tilesDestroyer.PrepareDestroySequence(items, hoop.OnTileDestroyed);
    }

	public void UseHoop(BaseItem item)
	{
		_tilesDestroyer.DamageAllItemsInSequence();
	}

	public void EndHoop()
	{
		OnCombosDestroyed();
		_tilesDestroyer.EndDamageSequence();
	}

	public void OnHandSelection(BaseItem grabbedItem, BaseItem secondItem, Hand hand)
	{
		StopHint();
		List<BaseItem> items = new List<BaseItem>();
		items.Add(secondItem);

		// The two items trade cells: grabbedItem takes secondItem's cell and secondItem takes
		// grabbedItem's old one. Both target cells are copied before any Coords change.
		ItemCoords firstItemCoords = new ItemCoords(secondItem.Coords.I, secondItem.Coords.J);
		ItemCoords secondItemCoords = new ItemCoords(grabbedItem.Coords.I, grabbedItem.Coords.J);

		_mainField[firstItemCoords.I, firstItemCoords.J] = grabbedItem;
		// This clear uses grabbedItem's old Coords, so it must come before the Coords assignment
		// below; the cell is then refilled with secondItem.
		_mainField[grabbedItem.Coords.I, grabbedItem.Coords.J] = null;
		grabbedItem.Coords = firstItemCoords;

		_mainField[secondItemCoords.I, secondItemCoords.J] = secondItem;

		// Only secondItem is animated here; the hand's own callback runs once that move ends.
		_itemsMoveController.Prepare();
		MoveInfo secondInfo = new MoveInfo(secondItem as MovingItem, secondItemCoords);
		_itemsMoveController.AddItemToMove(secondInfo);
		secondItem.Coords = secondItemCoords;

		_itemsMoveController.StartMove(() => {
			hand.OnTileDestroyed();
		});		
	}

	public void EndHand()
	{
		OnCombosDestroyed();
		ReportHandAnimationEnd();
	}

	public void ReportHandAnimationStart()
	{
		StopHint();
		_isBonusAnimationMode = true;
	}

	public void ReportHandAnimationEnd()
	{
		_isBonusAnimationMode = false;
	}

	public List<BaseItem> UseDragon(Action onTilesDestroyed)
	{
		StopHint();

		// A pending swap selection is cleared so it cannot combine with a cell the dragon
		// destroys.
		if (_selectedItem != null)
		{
			_selectedItem.EnableSelectionIndicator(false);
			_selectedItem = null;
		}

		// Candidates are every fish and stone on the board, each added once.
		List<BaseItem> items = new List<BaseItem>();
		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (_mainField[i, j] != null)
				{
					if (IsFish(_mainField[i, j].Type) || IsStone(_mainField[i, j].Type))
					{
						if (!items.Contains(_mainField[i, j]))
						{
							items.Add(_mainField[i, j]);
						}
					}
				}
			}
		}

		int index1;
		int index2;
		int index3;
		RandomizeHelper randomizer = new RandomizeHelper();
		// Three random indices are drawn for the range 0 to items.Count - 1; repeated picks are
		// dropped by the Contains checks, so fewer than three items may be destroyed.
		randomizer.Get3Random(0, items.Count - 1, out index1, out index2, out index3);

		List<BaseItem> itemsToDestroy = new List<BaseItem>();
		if (!itemsToDestroy.Contains(items[index1]))
		{
			itemsToDestroy.Add(items[index1]);
		}
		if (!itemsToDestroy.Contains(items[index2]))
		{
			itemsToDestroy.Add(items[index2]);
		}
		if (!itemsToDestroy.Contains(items[index3]))
		{
			itemsToDestroy.Add(items[index3]);
		}

        _tilesDestroyer.PrepareDestroySequence(itemsToDestroy, onTilesDestroyed);

        return itemsToDestroy;
    }

    public void ReportDragonItemDamaged(BaseItem item)
    {
		_tilesDestroyer.DamageItemInSequence(item);
    }

    public void EndDragonSequence()
    {
		Debug.Log(_mainField[0,0] == null);
		Debug.Log("123");
		OnCombosDestroyed();
        _tilesDestroyer.EndDamageSequence();
    }

    void Update()
	{
		// The timer only runs while a hint is armed and not yet shown.
		if (_isHintStarted && !_isHintShowed)
		{
			if (_hintTimer < HINT_TIME)
			{
				_hintTimer += Time.deltaTime;
			}
			else
			{
				// If input is locked when the time is up, the check repeats every frame until it
				// unlocks.
				if (!GetInputLockedState())
				{
					for (int i = 0; i < _hintingItems.Count; i++)
					{
						(_hintingItems[i] as Fish).StartJumpAnim();
					}
					_isHintShowed = true;
				}
			}
		}
	}

	private LevelFieldData GenerateField()
	{
		_mainField = new BaseItem[Constants.FIELD_SIZE, Constants.FIELD_SIZE];
		_backField = new BaseItem[Constants.FIELD_SIZE, Constants.FIELD_SIZE];
        return FieldGenerator.GenerateField(_mainField, _backField);
	}

	public bool OnItemSelect(SelectableItem item)
	{
		// In selection mode the click never starts a swap: the filter decides whether the item is
		// handed to the bonus or the mode is cancelled.
		if (_isSelectionMode)
		{
			bool isIvalid = false;
			// A null filter accepts any item.
			if (_selectionModeFilter != null)
			{
				if (_selectionModeFilter.ExcludeStatic && !CheckCanMove(item.Coords.I, item.Coords.J))
				{
					isIvalid = true;
				}
				if (!_selectionModeFilter.IncludeBlock && IsStone(item.Type))
				{
					isIvalid = true;
				}
				if (!_selectionModeFilter.IncludeDown && item.Type == ItemType.Boot)
				{
					isIvalid = true;
				}
				if (!_selectionModeFilter.IncludeSuperLong && item.Type == ItemType.RunFish)
				{
					isIvalid = true;
				}
				if (!_selectionModeFilter.IncludeIce)
				{
					if (item.Type == ItemType.BackTile1 || item.Type == ItemType.BackTile2)
					{
						isIvalid = true;
					}
				}
				// Explicit exclusions are checked only when no rule above has rejected the item.
				if (!isIvalid)
				{
					foreach (var exItem in _selectionModeFilter.ExcludeInstances)
					{
						if (item == exItem)
						{
							isIvalid = true;
							break;
						}
					}
				}
			}

			// An accepted item goes to the callback and ends the mode without a null report; a
			// rejected one cancels through EndSelectionMode.
			if (!isIvalid)
			{
				_selectionModeCallback(item);
				_isSelectionMode = false;
			}
			else
			{
				EndSelectionMode();
			}
			return false;
		}

		// True is returned only when the item becomes the pending selection; every other path
		// returns false.
		if (_selectedItem == null)
		{
			_selectedItem = item;
            SoundManager.PlaySound(SoundType.Click);
			return true;
		}
		else
		{
			//Swap
			Swap(_selectedItem, item, OnSwapEnded, false);
			_selectedItem = null;
			return false;
		}
	}

	public void OnSelectableItemMouseEnter(SelectableItem item)
	{
		// Dragging from the selected item onto another one swaps them, the same as a second click.
		if (_selectedItem != item && _selectedItem != null)
		{
			//Swap
			Swap(_selectedItem, item, OnSwapEnded, false);
			_selectedItem = null;
		}
	}

	private void Swap(SelectableItem sItem1, SelectableItem sItem2, Action OnSwapFinished, bool back = false)
	{
		bool validSelection = false;

		var movingItem1 = sItem1 as MovingItem;
		var movingItem2 = sItem2 as MovingItem;

		// A swap needs two moving items exactly one cell apart in the same row or column; anything
		// else only turns off the first item's selection indicator.
		if (movingItem1 != null && movingItem2 != null)
		{
			if (sItem1.Coords.I == sItem2.Coords.I)
			{
				if (Mathf.Abs(sItem1.Coords.J - sItem2.Coords.J) == 1)
				{
					validSelection = true;
				}
			}
			else if (sItem1.Coords.J == sItem2.Coords.J)
			{
				if (Mathf.Abs(sItem1.Coords.I - sItem2.Coords.I) == 1)
				{
					validSelection = true;
				}
			}
		}

		if (validSelection)
		{
            if (back)
            {
                SoundManager.PlaySound(SoundType.SwapBack);
            }
            else
            {
                SoundManager.PlaySound(SoundType.Swap);
            }
			StopHint();
			_itemsMoveController.Prepare();
			// Move targets are read before the Coords are exchanged below, so each item animates
			// to the other's old cell.
			_itemsMoveController.AddItemToMove(new MoveInfo(movingItem1, movingItem2.Coords));
			_itemsMoveController.AddItemToMove(new MoveInfo(movingItem2, movingItem1.Coords));

			// Stored for OnSwapEnded and for AddToHolder's choice of center.
			_firstSwapItem = sItem1;
			_secondSwapItem = sItem2;

			var temp = sItem1;
			// The grid write uses sItem1 itself as the moved value, so it relies on sItem1 sitting
			// at its own Coords.
			_mainField[sItem1.Coords.I, sItem1.Coords.J] = _mainField[sItem2.Coords.I, sItem2.Coords.J];
			_mainField[sItem2.Coords.I, sItem2.Coords.J] = temp;
			var tempCoords = sItem1.Coords;
			sItem1.Coords = sItem2.Coords;
			sItem2.Coords = tempCoords;

			_itemsMoveController.StartMove(OnSwapFinished);
		}

		sItem1.EnableSelectionIndicator(false);
	}

	private void OnSwapEnded()
	{
        TutorialsContoller.ReportSwapEnded();

		ComboInfoContainer containerToDestroy = new ComboInfoContainer();

		bool firstIsSuperLong = false;
		bool secondIsSuperLong = false;

		bool firstIsLongVertical = false;
		bool secondIsLongVertical = false;

		bool firstIsLongHorizontal = false;
		bool secondIsLongHorizontal = false;

		bool firstIsCross = false;
		bool secondIsCross = false;

		var firstFish = _firstSwapItem as Fish;
		var secondFish = _secondSwapItem as Fish;

		if (firstFish != null)
		{
			firstIsSuperLong = IsSuperLong(firstFish);
			firstIsLongHorizontal = IsLongHorizontal(firstFish);
			firstIsLongVertical = IsLongVertical(firstFish);
			firstIsCross = IsCross(firstFish);
		}

		if (secondFish != null)
		{
			secondIsSuperLong = IsSuperLong(secondFish);
			secondIsLongHorizontal = IsLongHorizontal(secondFish);
			secondIsLongVertical = IsLongVertical(secondFish);
			secondIsCross = IsCross(secondFish);
		}

		// Two super-long fish: two colours are drawn, the second differing from the first where
		// possible, then GetDoubleColorItems collects every comboable fish on the board.
		if (firstIsSuperLong && secondIsSuperLong)
		{
			var firstType = GetAvaliableRandomItem(ItemType.Hole);
			var secondType = GetAvaliableRandomItem(firstType);
			containerToDestroy = GetDoubleColorItems(_firstSwapItem, _secondSwapItem, firstType, secondType);
		}
		else if (firstIsSuperLong)
		{
			if (secondIsCross)
			{
				containerToDestroy = GetSameColorsItemsAsSuperFigure(_secondSwapItem, _firstSwapItem, FigureType.Cross);
			}
			else if (secondIsLongHorizontal)
			{
				containerToDestroy = GetSameColorsItemsAsSuperFigure(_secondSwapItem, _firstSwapItem, FigureType.LongHorizontal);
			}
			else if (secondIsLongVertical)
			{
				containerToDestroy = GetSameColorsItemsAsSuperFigure(_secondSwapItem, _firstSwapItem, FigureType.LongVertical);
			}
			else if (secondFish != null)
			{
				containerToDestroy = GetSameColorsItems(_secondSwapItem, _firstSwapItem);
			}
		}
		else if (secondIsSuperLong)
		{
			if (firstIsCross)
			{
				containerToDestroy = GetSameColorsItemsAsSuperFigure(_firstSwapItem, _secondSwapItem, FigureType.Cross);
			}
			else if (firstIsLongHorizontal)
			{
				containerToDestroy = GetSameColorsItemsAsSuperFigure(_firstSwapItem, _secondSwapItem, FigureType.LongHorizontal);
			}
			else if (firstIsLongVertical)
			{
				containerToDestroy = GetSameColorsItemsAsSuperFigure(_firstSwapItem, _secondSwapItem, FigureType.LongVertical);
			}
			else if (firstFish != null)
			{
				containerToDestroy = GetSameColorsItems(_firstSwapItem, _secondSwapItem);
			}
		}
		else
		{
			// Two line fish of any orientation make one horizontal and one vertical line; two
			// crosses make a double cross; a cross with a line makes a long cross. Any other pair
			// is scored by scanning the whole board.
			if ((firstIsLongHorizontal || firstIsLongVertical) && (secondIsLongHorizontal || secondIsLongVertical))
			{
				containerToDestroy = GetCross(firstFish, secondFish);
				Debug.Log("2 long");
			}
			else if (firstIsCross && secondIsCross)
			{
				Debug.Log("2 cross");
				containerToDestroy = GetBigExplode(firstFish, secondFish);
			}
			else if (firstIsCross && secondIsLongHorizontal)
			{
				Debug.Log("+ -");
				containerToDestroy = GetLongCross(firstFish, secondFish);
			}
			else if (firstIsCross && secondIsLongVertical)
			{
				Debug.Log("+ |");
				containerToDestroy = GetLongCross(firstFish, secondFish);
			}
			else if (secondIsCross && firstIsLongHorizontal)
			{
				Debug.Log("- +");
				containerToDestroy = GetLongCross(firstFish, secondFish);
			}
			else if (secondIsCross && firstIsLongVertical)
			{
				Debug.Log("| +");
				containerToDestroy = GetLongCross(firstFish, secondFish);
			}
			else
			{
				containerToDestroy = CalculateField();
			}
		}
		// A scoring swap counts as a step: oil and boss counters drop by one, net damage for this
		// turn is reset, and the cascade is marked as player-started before destruction begins.
		if (containerToDestroy.IsHasCombos())
		{
			AddBottomBoots(containerToDestroy);
            if (_oilStepsCounter > 0)
            {
                _oilStepsCounter--;
            }
            if (_stepsToBossActivate > 0)
            {
                _stepsToBossActivate -= 1;
            }
            _isStepByPlayer = true;
            _isNetDamagedInThisTurn = false;
            TaskController.ReportStepStarted();
			DestroyCombos(containerToDestroy, OnCombosDestroyed);
		}
		else
		{
			// No combo: the pair is swapped back with the back sound, and the hint is re-armed
			// once that move ends.
			Swap(_firstSwapItem, _secondSwapItem, OnReswapEnded, true);
		}
	}

	private void OnReswapEnded()
	{
		StartHint();
	}

	private void DestroyCombos(ComboInfoContainer comboItems, Action onCombosDestroyed)
	{
        // Boots and ordinary combo items each have their own sound; both can play for the same
        // container.
        if (comboItems.BootsLength() > 0)
        {
            SoundManager.PlaySound(SoundType.Buttterfly);
        }
        if (comboItems.NoBootsLength() > 0)
        {
            SoundManager.PlayComboSound(_soundTone);
        }
		_tilesDestroyer.StartDestroyAnimation(comboItems, onCombosDestroyed);
	}

	private void OnCombosDestroyed()
	{
		// Every destruction ends here, so every bonus, swap and cascade continues with the same
		// drop and refill.
		MoveBottom(OnItemsGenerated);
	}

	private void MoveBottom(Action itemsMoved)
	{
		_itemsMoveController.Prepare();

		// Rows are processed from j = 7 upward, so everything below has already fallen. The k scan
		// passes settled items and stops at a blocked fish or immovable object, keeping the last
		// empty cell. Example: item at j = 3, empties at 4 and 5, a stone at 6: k = 4 and 5 set
		// temp, k = 6 breaks, so the item drops to 5.
		for (int j = 7; j >= 0; j--)
		{
			for (int i = 0; i < Constants.FIELD_SIZE; i++)
			{
				if (_mainField[i, j] != null && CheckCanMove(i, j))
				{
					var temp = j;
					for (int k = j; k < Constants.FIELD_SIZE; k++)
					{
						if (_mainField[i, k] != null)
						{
							if (IsFish(_mainField[i, k].Type))
							{
								if (!CheckCanMove(i, k))
								{
									break;
								}
							}
							if (IsNoMovableObject(_mainField[i, k].Type))
							{
								break;
							}
						}
						else
						{
							temp = k;
						}
					}
					if (temp != j)
					{
						var coords = new ItemCoords(i, temp);
						var info = new MoveInfo(_mainField[i, j] as MovingItem, coords);
						_itemsMoveController.AddItemToMove(info);
						_mainField[i, j].Coords = new ItemCoords(i, temp);
						_mainField[i, temp] = _mainField[i, j];
						_mainField[i, j] = null;
					}
				}
			}
		}

		// Each column's empty cells are collected from the top down until the first item other
		// than RandomFish or Hole; lastIndices keeps the lowest such row. Empty cells under a
		// blocking item are not refilled here and are left to MoveDiagonal.
		int[] lastIndices = new int[Constants.FIELD_SIZE];
		bool[,] emptySpaces = new bool[Constants.FIELD_SIZE, Constants.FIELD_SIZE];
		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (_mainField[i, j] == null)
				{
					lastIndices[i] = j;
					emptySpaces[i, j] = true;
				}
				else
				{
					if (_mainField[i, j].Type != ItemType.RandomFish && _mainField[i, j].Type != ItemType.Hole)
					{
						break;
					}
				}
			}
		}

		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (emptySpaces[i, j])
				{
                    BaseItem item = null;
                    ItemType type = ItemType.Hole;
                    // While _generateDownItem is set, the first empty cell gets a Boot;
                    // GenerateDownItem clears the flag, so one boot is made per triggered period.
                    if (_generateDownItem)
                    {
                        item = GenerateDownItem();
                        type = ItemType.Boot;
                    }
                    else
                    {
                        item = PoolController.GetFreeItem();
                        type = FieldGenerator.GetRandomizedItem();
                    }

					var coords = new ItemCoords(i, j);
					var position = item.GetLocalPosition(coords);
					// New items start displaced by (lastIndices + 1 - j) cells in y: with empties
					// at rows 0 to 2 they start 3, 2 and 1 cells away, so the new column keeps its
					// order while it falls into place.
					Vector3 newLocalPosition = new Vector3(position.x, 
					                                       (lastIndices[i] + 1 - j) * Constants.CELL_SIZE,
					                                       0f);
                    item.InitAtPosition(coords, newLocalPosition, FieldParent, type, this);

					_mainField[i, j] = item;
					_itemsMoveController.AddItemToMove(new MoveInfo(item as MovingItem, coords));
				}
			}
		}

		_itemsMoveController.StartMove(itemsMoved);
	}

	/// <summary>
	/// Slides at most one item per call into an empty cell diagonally below it, trying i + 1 before
	/// i - 1; boots never slide. The callback reports whether anything moved, so OnItemsGenerated
	/// can run MoveBottom again and repeat until the board settles.
	/// </summary>
	private void MoveDiagonal(Action<bool> itemsMoved)
	{
		bool smthMoved = false;
		_itemsMoveController.Prepare();

		for (int j = 0; j < Constants.FIELD_SIZE; j++)
		{
			for (int i = 7; i >= 0; i--)
			{
				if (_mainField[j, i] != null && CheckCanMove(j, i) 
					&& _mainField[j, i].Type != ItemType.Boot)
				{
					var testJ = i + 1;
					if (testJ < Constants.FIELD_SIZE)
					{
						var itemToDiagonalRightX = j + 1;
						var itemToDiagonalLeftX = j - 1;

						if (itemToDiagonalRightX < Constants.FIELD_SIZE && _mainField[itemToDiagonalRightX, testJ] == null)
						{
							var coords = new ItemCoords(itemToDiagonalRightX, testJ);
							var info = new MoveInfo(_mainField[j, i] as MovingItem, coords);
							_itemsMoveController.AddItemToMove(info);
							_mainField[j, i].Coords = new ItemCoords(itemToDiagonalRightX, testJ);
							_mainField[itemToDiagonalRightX, testJ] = _mainField[j, i];
							_mainField[j, i] = null;
							smthMoved = true;
							// Both breaks end the scan after the first slide, so the following
							// MoveBottom can fill the column above the cell it left.
							break;
						}
						else if (itemToDiagonalLeftX >= 0 && _mainField[itemToDiagonalLeftX, testJ] == null)
						{
							var coords = new ItemCoords(itemToDiagonalLeftX, testJ);
							var info = new MoveInfo(_mainField[j, i] as MovingItem, coords);
							_itemsMoveController.AddItemToMove(info);
							_mainField[j, i].Coords = new ItemCoords(itemToDiagonalLeftX, testJ);
							_mainField[itemToDiagonalLeftX, testJ] = _mainField[j, i];
							_mainField[j, i] = null;
							smthMoved = true;
							break;
						}
					}
				}
			}

			if (smthMoved)
			{
				break;
			}
		}
		_itemsMoveController.StartMove(() => { itemsMoved(smthMoved); });
	}

	private void OnItemsGenerated()
	{	
        SoundManager.PlaySound(SoundType.Drop);
		MoveDiagonal(delegate(bool hasMovedItems) {
			if (!hasMovedItems)
			{
				// Only a settled board is scanned: automatic combos feed the bonus controller and
				// raise the sound tone before destruction loops back through OnCombosDestroyed.
				var comboInfo = CalculateField();	
				AddBottomBoots(comboInfo);
				if (comboInfo.IsHasCombos())
				{
                    BonusesController.OnAutoCombination(comboInfo.NoBootsLength());
                    if (_soundTone < Constants.MAX_SOUND_TONE)
                    {
                        _soundTone++;
                    }
					DestroyCombos(comboInfo, OnCombosDestroyed);
				}
				else if (!_isWinMode)
				{
					StartCoroutine(OnStepFinished());
				}
				else
				{
					comboInfo = GetSuperItems();
					if (comboInfo.IsHasCombos())
					{                        
						DestroyCombos(comboInfo, OnCombosDestroyed);
					}
					else
					{
						StartCoroutine(OnStepFinished());
					}
				}
			}
			else
			{
				MoveBottom(OnItemsGenerated);
			}
		});
	}

    private IEnumerator OnStepFinished()
    {
        // First pass after a player step: oil spread and the boss move run, then MoveBottom starts
        // another cascade, which comes back here with _isStepByPlayer cleared. The yield break
        // skips the resets at the end.
        if (_isStepByPlayer)
        {
            _isWasStepByPlayer = true;
            _isStepByPlayer = false;
            _soundTone = 0;
            PostStep(OnPostStepFinished);
            yield break;
        }
        else
        {
			// Second pass: spiders act only when the previous pass was a player step, then the
			// board is hinted or reshuffled; the task controller hears of the finished step only
			// when no reshuffle started.
			if (_isWasStepByPlayer)
			{
				_isWasStepByPlayer = false;
				yield return StartCoroutine(SpiderLogic());
			}
            if (!HintOrMix())
            {
                TaskController.ReportStepFinished();
            }	
        }
		_isWasStepByPlayer = false;
        _isStepByPlayer = false;
        _soundTone = 0;
    }

    private void OnPostStepFinished()
    {
        MoveBottom(OnItemsGenerated);
    }

	private bool HintOrMix()
	{
		// Returns true only when a reshuffle was started, whose cascade will end the step again
		// later.
		if (CheckPossibleMoves())
		{
			StartHint();
			return false;
		}
		else
		{
			MixField(OnFieldMixed, true);
			return true;
		}
	}

	private ComboInfoContainer CalculateField()
	{
		// Collects runs of three or more same-typed comboable fish, horizontal runs along i and
		// vertical ones along j, from every start cell. Items already listed in an earlier run are
		// left out, so a tail of a counted run adds nothing. Example: a run at i = 2..5 is added
		// from i = 2; starting at i = 3 all three items are already listed, and from i = 4 only
		// two match.
		List<List <BaseItem>> combosH = new List<List<BaseItem>>();

		List<List<BaseItem>> combosV = new List<List<BaseItem>>();
		for (int j = 0; j < Constants.FIELD_SIZE; j++)
		{
			for (int i = 0; i < Constants.FIELD_SIZE; i++)
			{
				List<BaseItem> curComboH = new List<BaseItem>();
				if (_mainField[i, j] != null && CheckCanMakeCombo(i, j))
				{
					List<BaseItem> itemListH = new List<BaseItem>();
					List<BaseItem> itemListV = new List<BaseItem>();
					for (var k = i; k < Constants.FIELD_SIZE; k++)
					{
						if (_mainField[k, j] != null && CheckCanMakeCombo(k, j) && _mainField[i, j].Type == _mainField[k, j].Type)
						{
							if (!itemListH.Contains(_mainField[k, j]))
							{
								itemListH.Add(_mainField[k, j]);
							}
						}
						else
						{
							break;
						}
					}
					if (itemListH.Count >= 3)
					{
						foreach (var item in itemListH)
						{
							bool willAdd = true;
							foreach (var list in combosH)
							{
								if (list.Contains(item))
								{
									willAdd = false;
									break;
								}
							}
							if (willAdd)
							{
								curComboH.Add(item);
							}
						}
					}										
					if (curComboH.Count > 0)
					{
						combosH.Add(curComboH);
					}

					curComboH = new List<BaseItem>();

					for (var t = j; t < Constants.FIELD_SIZE; t++)
					{
						if (_mainField[i, t] != null && CheckCanMakeCombo(i, t) && _mainField[i, j].Type == _mainField[i, t].Type)
						{
							if (!itemListV.Contains(_mainField[i, t]))
							{
								itemListV.Add(_mainField[i, t]);
							}
						}
						else
						{
							break;
						}
					}
					if (itemListV.Count >= 3)
					{
						foreach (var item in itemListV)
						{
							bool willAdd = true;
							foreach (var list in combosV)
							{
								if (list.Contains(item))
								{
									willAdd = false;
									break;
								}
							}
							if (willAdd)
							{
								curComboH.Add(item);
							}
						}
					}										
					if (curComboH.Count > 0)
					{
						combosV.Add(curComboH);
					}
				}
			}
		}
		return CalcualteFigureType(combosH, combosV);
	}

	private ComboInfoContainer CalcualteFigureType(List<List<BaseItem>> combosH, List<List<BaseItem>> combosV)
	{
		// Merges each horizontal run with the vertical runs it touches into a cross; runs that
		// touch nothing are classified by length.
		var finishedV = new List<List<BaseItem>>();
		var finishedH = new List<List<BaseItem>>();

		var container = new ComboInfoContainer();

		foreach (var list in combosH)
		{
			if (!finishedH.Contains(list))
			{
				// finishedV holds the vertical runs of the current cross only, while finishedH
				// keeps growing so horizontal runs already joined into a cross are skipped later.
				finishedV.Clear();
				var crossCenter = false;
				BaseItem crossCenterItem = null;
				foreach (var item in list)
				{
					foreach (var v in combosV)
					{
						// The last shared item found becomes the cross center, and each touching
						// vertical run is recorded once.
						if (v.Contains(item))
						{
							foreach (var h in v)
							{
								foreach (var hA in combosH)
								{
									if (hA.Contains(h))
									{
										if (!finishedH.Contains(hA))
										{
											finishedH.Add(hA);
										}
									}
								}
							}

							crossCenter = true;
							crossCenterItem = item;
							if (!finishedV.Contains(v))
							{
								finishedV.Add(v);
							}
							break;
						}
					}
				}

				// Vertical runs used in a cross are removed so the loop at the end does not score
				// them again.
				foreach (var f in finishedV)
				{
					if (combosV.Contains(f))
					{
						combosV.Remove(f);
					}
				}

				if (crossCenter)
				{
					var itemsChildren = new CombinationInfo();
					itemsChildren.Center = crossCenterItem;
					foreach (var item in list)
					{
						if (item != crossCenterItem)
						{
							if (!itemsChildren.Items.Contains(item))
							{
								itemsChildren.Items.Add(item);
							}
						}
					}

					foreach (var subList in finishedV)
					{
						foreach (var subItem in subList)
						{
							if (subItem != crossCenterItem)
							{
								if (!itemsChildren.Items.Contains(subItem))
								{
									itemsChildren.Items.Add(subItem);
								}
							}
							// Another horizontal run through this vertical one joins the cross.
							foreach (var hA in combosH)
							{
								if (hA.Contains(subItem))
								{
									foreach (var hItem in hA)
									{
										if (hItem != crossCenterItem && !itemsChildren.Items.Contains(hItem))
										{
											itemsChildren.Items.Add(hItem);
										}
									}
								}
							}
						}
					}
					container.Crosses.Add(itemsChildren);
				}
				else
				{
					// Length below LONG_COUNT is simple, below SUPER_LONG_COUNT a line, and longer
					// a super-long figure.
					if (list.Count < Constants.LONG_COUNT)
					{
						AddToHolder(list, container, FigureType.Simple);
					}
					else if (list.Count < Constants.SUPER_LONG_COUNT)
					{
						AddToHolder(list, container, FigureType.LongHorizontal);
					}
					else
					{
						AddToHolder(list, container, FigureType.SuperLong);
					}
				}
			}
		}

		foreach (var list in combosV)
		{
			if (list.Count < Constants.LONG_COUNT)
			{
				AddToHolder(list, container, FigureType.Simple);
			}
			else if (list.Count < Constants.SUPER_LONG_COUNT)
			{
				AddToHolder(list, container, FigureType.LongVertical);
			}
			else
			{
				AddToHolder(list, container, FigureType.SuperLong);
			}
		}
		return container;
	}

	private void AddToHolder(List<BaseItem> list, ComboInfoContainer container, FigureType type)
	{
		// The center is the first swapped item if it is in the run, else the second, else the
		// middle item.
		BaseItem center = null;
		var info = new CombinationInfo();
		foreach (var item in list)
		{
			if (item == _firstSwapItem)
			{
				center = item;
				break;
			}
		}
		if (center == null)
		{
			foreach (var item in list)
			{
				if (item == _secondSwapItem)
				{
					center = item;
					break;
				}
			}
		}
		if (center == null)
		{
			// For a run of 5 items the center is list[2]; for 4 it is list[2] as well.
			var centerIndex = list.Count / 2;
			center = list[centerIndex];
		}

		// A center that is already a super fish is replaced by the first simple fish in the run,
		// so a new figure is not created on top of an existing one.
		if (center is Fish)
		{
			var fish = center as Fish;
			if (fish.GetSuperType() != FigureType.Simple)
			{
				foreach (var item in list)
				{
					if ((item as Fish).GetSuperType() == FigureType.Simple)
					{
						center = item;
						break;
					}
				}
			}
		}

		info.Center = center;
		foreach (var item in list)
		{
			if (item != center)
			{
				info.Items.Add(item);
			}
		}

		// If every item is already a super fish, the center stays super and the run is stored as
		// simple, so no new figure is made.
		bool willAddAsBrother = false;
		if (center is Fish)
		{
			if ((center as Fish).GetSuperType() != FigureType.Simple)
			{
				willAddAsBrother = true;
			}
		}

		if (!willAddAsBrother)
		{
			switch (type)
			{
				case FigureType.Simple:
					container.Simple.Add(info);
					break;
				case FigureType.Cross:
					container.Crosses.Add(info);
					break;
				case FigureType.LongHorizontal:
					container.LongHorizontal.Add(info);
					break;
				case FigureType.LongVertical:
					container.LongVertical.Add(info);
					break;
				case FigureType.SuperLong:
					container.SuperLong.Add(info);
					break;
			}			
		}
		else
		{
			container.Simple.Add(info);
		}
	}

	private ComboInfoContainer GetSameColorsItems(BaseItem item, BaseItem superItem)
	{
		// Destroys every comboable fish of the partner's colour, with the super-long fish as
		// center and the partner included.
		ComboInfoContainer container = new ComboInfoContainer();
		CombinationInfo info = new CombinationInfo();
		info.Center = superItem;
		info.Items.Add(item);

		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (_mainField[i, j] != null && _mainField[i, j] != item 
					&& _mainField[i, j] != superItem
					&& CheckCanMakeCombo(i, j))
				{
					if (_mainField[i, j].Type == item.Type)
					{
						info.Items.Add(_mainField[i, j]);
					}
				}
			}
		}

		container.SameColor.Add(info);        
		return container;
	}

	private ComboInfoContainer GetSameColorsItemsAsSuperFigure(BaseItem item, BaseItem superItem, FigureType figureType)
	{
		ComboInfoContainer container = new ComboInfoContainer();
		CombinationInfo info = new CombinationInfo();
		info.Center = superItem;
		info.Items.Add(item);

		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (_mainField[i, j] != null && _mainField[i, j] != item 
					&& _mainField[i, j] != superItem
					&& CheckCanMakeCombo(i, j))
				{
					// Each matching fish also takes the partner's figure and simple points before
					// destruction; the partner keeps its own figure.
					if (_mainField[i, j].Type == item.Type)
					{
						info.Items.Add(_mainField[i, j]);
                        Fish fish = _mainField[i, j] as Fish;
						fish.ChangeSuperType(figureType);
						fish.ChangeToSimplePoints();
					}
				}
			}
		}

		container.SameColor.Add(info);        
		return container;
	}

	private CombinationInfo GetSameColorsItemsRandom(BaseItem superItem)
	{
		// Used in win mode for each run fish: a random available colour is chosen and every
		// comboable fish of that colour is gathered.
		CombinationInfo info = new CombinationInfo();
		info.Center = superItem;
		var type = GetAvaliableRandomItem(ItemType.Hole);

		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (CheckCanMakeCombo(i, j) && (_mainField[i, j].Type == type))
				{
					info.Items.Add(_mainField[i, j]);
				}
			}
		}

		return info;
	}

	public int GetRandomColorItems(List<BaseItem> listToAdd)
	{
		// Adds every fish of one random available colour to listToAdd and returns how many were
		// added; unlike the combo checks, fish in conch or oil count too.
		int collectedFishes = 0;
		var type = GetAvaliableRandomItem(ItemType.Hole);

		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (_mainField[i, j] != null && IsFish(_mainField[i, j].Type))
				{
					if (_mainField[i, j].Type == type)
					{
						listToAdd.Add(_mainField[i, j]);
						collectedFishes++;
					}
				}
			}
		}

		return collectedFishes;
	}

	/// <summary>
	/// Picks one of the level's colours. When prevType is given and drawn again, the next colour in
	/// the list is taken, or the previous one at the end, so the second colour differs from the
	/// first.
	/// </summary>
	private ItemType GetAvaliableRandomItem(ItemType prevType = ItemType.Hole)
	{
		// With a single available colour, random is 0 and neither branch changes it, so prevType
		// is returned again.
		List<ItemType> evaliableTypes = FieldGenerator.GetAvailableFishColors();
		int random = UnityEngine.Random.Range(0, evaliableTypes.Count);

		if (prevType == ItemType.Hole)
		{			
			return evaliableTypes[random];
		}
		else
		{
			if (prevType == evaliableTypes[random])
			{
				if (random < evaliableTypes.Count - 1)
				{
					random++;
				}
				else if (random > 0)
				{
					random--;
				}
				return evaliableTypes[random];
			}
			return evaliableTypes[random];
		}
	}

	private ComboInfoContainer GetDoubleColorItems(BaseItem firstItem, BaseItem secondItem, ItemType firstType, ItemType secondType)
	{
		ComboInfoContainer container = new ComboInfoContainer();
		CombinationInfo info = new CombinationInfo();
		// The first item is the center; every other comboable cell on the board is added, whatever
		// its colour.
		info.Center = firstItem;
		info.Items.Add(secondItem);

		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (_mainField[i, j] != firstItem && _mainField[i, j] != secondItem 
					&& CheckCanMakeCombo(i, j))
				{
					info.Items.Add(_mainField[i, j]);
				}
			}
		}

		container.SameColor.Add(info);     

		Debug.Log(container);

		return container;
	}

	private ComboInfoContainer GetCross(Fish firstItem, Fish SecondItem)
	{
		// Neither line fish gets extra items; each becomes its own center with one fish set
		// horizontal and the other vertical, so together they clear a row and a column.
		ComboInfoContainer container = new ComboInfoContainer();
		CombinationInfo info1 = new CombinationInfo();
		firstItem.ChangeSuperType(FigureType.LongHorizontal);
		info1.Center = firstItem;
		CombinationInfo info2 = new CombinationInfo();
		SecondItem.ChangeSuperType(FigureType.LongVertical);
		info2.Center = SecondItem;

		container.Simple.Add(info1);
		container.Simple.Add(info2);
		return container;
	}

	private ComboInfoContainer GetLongCross(Fish firstItem, Fish secondItem)
	{
		ComboInfoContainer container = new ComboInfoContainer();
		CombinationInfo info = new CombinationInfo();

		// The cross fish becomes the long-cross center; the line fish becomes simple and gets
		// LONG_POINTS added instead.
		if (firstItem.GetSuperType() == FigureType.Cross)
		{
			firstItem.ChangeSuperType(FigureType.LongCross);
			secondItem.ChangeSuperType(FigureType.Simple);
			secondItem.AddSuperPoints(Constants.LONG_POINTS);
			info.Center = firstItem;
		}
		else
		{
			firstItem.ChangeSuperType(FigureType.Simple);
			secondItem.ChangeSuperType(FigureType.LongCross);
			firstItem.AddSuperPoints(Constants.LONG_POINTS);
			info.Center = secondItem;
		}

		info.Items.Add(info.Center == firstItem ? secondItem : firstItem);
		container.Simple.Add(info);
		return container;
	}

	private ComboInfoContainer GetBigExplode(Fish firstItem, Fish secondItem)
	{
		ComboInfoContainer container = new ComboInfoContainer();
		CombinationInfo info1 = new CombinationInfo();
		// The first cross becomes a double cross at the center; the second becomes simple and gets
		// CROSS_POINTS added.
		firstItem.ChangeSuperType(FigureType.DoubleCross);
		secondItem.ChangeSuperType(FigureType.Simple);
		secondItem.AddSuperPoints(Constants.CROSS_POINTS);
		info1.Center = firstItem;
		info1.Items.Add(secondItem);

		container.Simple.Add(info1);
		return container;
	}

	private ComboInfoContainer GetSuperItems()
	{
		// Used once the level is won: each run fish adds a random-colour clear, and each line or
		// cross fish adds an entry with only its center so it fires on its own.
		ComboInfoContainer container = new ComboInfoContainer();

		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (_mainField[i, j] != null)
				{
					if (_mainField[i, j].Type == ItemType.RunFish)
					{
						container.SameColor.Add(GetSameColorsItemsRandom(_mainField[i, j]));
					}
					if (IsFish(_mainField[i, j].Type))
					{
						var fish = _mainField[i, j] as Fish;
						CombinationInfo info = null;
						if (IsLongHorizontal(fish))
						{
							info = new CombinationInfo();
							info.Center = _mainField[i, j];
						}
						else if (IsLongVertical(fish))
						{
							info = new CombinationInfo();
							info.Center = _mainField[i, j];
						}
						else if (IsCross(fish))
						{
							info = new CombinationInfo();
							info.Center = _mainField[i, j];
						}

						if (info != null)
						{
							container.Simple.Add(info);
						}
					}
				}
			}
		}

		return container;
	}

	public bool IsFish(ItemType type)
	{
		// Relies on the fish colours being declared between FishRed and FishGreen, inclusive, in
		// ItemType.
		if (type >= ItemType.FishRed && type <= ItemType.FishGreen)
		{
			return true;
		}
		return false;
	}

	public bool IsStone(ItemType type)
	{
		return type == ItemType.Stone || type == ItemType.StoneBlue || type == ItemType.StoneGreen
				|| type == ItemType.StonePurple || type == ItemType.StoneRed
				|| type == ItemType.StoneWhite || type == ItemType.StoneYellow;
	}

	private bool IsNoMovableObject(ItemType type)
	{
		// These items stop falling items in MoveBottom.
		return IsStone(type) || type == ItemType.Boss || type == ItemType.Spider;
	}

	private bool IsSuperLong(Fish item)
	{
		if (item.GetSuperType() == FigureType.SuperLong)
		{
			return true;
		}
		return false;
	}

	private bool IsLongHorizontal(Fish item)
	{
		if (item.GetSuperType() == FigureType.LongHorizontal)
		{
			return true;
		}
		return false;
	}

	public bool IsLongVertical(Fish item)
	{
		if (item.GetSuperType() == FigureType.LongVertical)
		{
			return true;
		}
		return false;
	}

	public bool IsCross(Fish item)
	{
		if (item.GetSuperType() == FigureType.Cross)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// A boot is collected when nothing below it in its column is a fish, run fish, boot, stone or
	/// spider; empty cells and other items do not hold it. Example: boot at j = 5, empty cell at 6
	/// and a stone at 7 keep it; with only empty cells below, it is destroyed.
	/// </summary>
	private void AddBottomBoots(ComboInfoContainer containerToAdd)
	{
		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (_mainField[i, j] != null && _mainField[i, j].Type == ItemType.Boot)
				{
					bool foundMobileItem = false;
					for (int k = j + 1; k < Constants.FIELD_SIZE; k++)
					{
						if (_mainField[i, k] != null)
						{
							if (IsFish(_mainField[i, k].Type) || _mainField[i, k].Type == ItemType.RunFish
								|| _mainField[i, k].Type == ItemType.Boot || IsStone(_mainField[i, k].Type)
								|| _mainField[i, k].Type == ItemType.Spider)
							{
								foundMobileItem = true;
								break;
							}
						}
					}

					if (!foundMobileItem)
					{
						containerToAdd.Boots.Add(_mainField[i, j]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Each neighbour is tested against the cell in both orientations, then super-fish pairs are
	/// checked. It returns on the first hit so _hintingItems keeps the pair from that check; checks
	/// after it would overwrite the list.
	/// </summary>
	private bool CheckPossibleMoves()
	{
		int i = 0;
		int j = 0;

		for (i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (i < 7)
				{
					if (CheckMatching(i, j, _mainField[i + 1, j] as SelectableItem, i + 1, j))
					{
						return true;
					}
				}
				if (i > 0)
				{
					if (CheckMatching(i, j, _mainField[i - 1, j] as SelectableItem, i - 1, j))
					{
						return true;
					}
				}
				if (j < 7)
				{
					if (CheckMatching(i, j, _mainField[i, j + 1] as SelectableItem, i, j + 1, true))
					{
						return true;
					}
				}
				if (j > 0)
				{
					if (CheckMatching(i, j, _mainField[i, j - 1] as SelectableItem, i, j - 1, true))
					{
						return true;
					}
				}
				if (i < 7)
				{
					if (CheckMatching(i, j, _mainField[i + 1, j] as SelectableItem, i + 1, j, true))
					{
						return true;
					}
				}
				if (i > 0)
				{
					if (CheckMatching(i, j, _mainField[i - 1, j] as SelectableItem, i - 1, j, true))
					{
						return true;
					}
				}
				if (j < 7)
				{
					if (CheckMatching(i, j, _mainField[i, j + 1] as SelectableItem, i, j + 1))
					{
						return true;
					}
				}
				if (j > 0)
				{
					if (CheckMatching(i, j, _mainField[i, j - 1] as SelectableItem, i, j - 1))
					{
						return true;
					}
				}
				if (CheckSuperLong(i, j, i, j + 1)) return true;
				if (CheckSuperLong(i, j, i + 1, j)) return true;
				if (CheckSuperLong(i, j, i, j - 1)) return true;
				if (CheckSuperLong(i, j, i - 1, j)) return true;
			}
		}
		return false;
	}

	public bool CheckSuperLong(int i, int j, int sI, int sJ)
	{
		// Cleared on every call, so a failed check leaves the hint list empty.
		_hintingItems = new List<BaseItem>();
		if (sI >= 0 && sJ >= 0 && sI < Constants.FIELD_SIZE && sJ < Constants.FIELD_SIZE && _mainField[i, j] is Fish)
		{
			var fish = _mainField[i, j] as Fish;
			switch (fish.GetSuperType())
			{
				// A movable super-long fish counts as a move next to any movable fish.
				case FigureType.SuperLong:
					if (CheckCanMove(sI, sJ) && _mainField[sI, sJ] != null && IsFish(_mainField[sI, sJ].Type) && CheckCanMove(i, j))
					{
						{
							_hintingItems.Add(fish);
							_hintingItems.Add(_mainField[sI, sJ]);
							return true;
						}
					}
					break;
				case FigureType.LongHorizontal:
				case FigureType.LongVertical:
				case FigureType.Cross:
					// Two movable line or cross fish next to each other also count as a move.
					if (CheckCanMove(sI, sJ) && CheckCanMove(i, j) && _mainField[sI, sJ] is Fish)
					{
						var fish2 = _mainField[sI, sJ] as Fish;
						if (fish2.GetSuperType() == FigureType.Cross || fish2.GetSuperType() == FigureType.LongVertical || fish2.GetSuperType() == FigureType.LongHorizontal)
						{
							_hintingItems.Add(fish);
							_hintingItems.Add(fish2);
							return true;
						}
					}
					break;
			}
		}

		return false;
	}

	/// <summary>
	/// Tests whether item, the neighbour at (sI, sJ), would complete a run if moved to (i, j):
	/// vertical false scans (i, j ± 1..2), true scans (i ± 1..2, j). Two matching fish must follow
	/// in scan order, p = 0 skipped. Example: neighbour red, cells at p = -1 and p = +1 red: both
	/// are added and the count reaches 2.
	/// </summary>
	private bool CheckMatching(int i, int j, SelectableItem item, int sI, int sJ, bool vertical = false)
	{
		_hintingItems = new List<BaseItem>();

		var baseItem = _mainField[i, j];

		if (!CheckCanMove(i, j))
		{
			return false;
		}
		if (!CheckCanMove(sI, sJ))
		{
			return false;
		}
		if (item == null || baseItem == null)
		{
			return false;
		}

		List<SelectableItem> items = new List<SelectableItem>();

		if (!vertical)
		{
			for (int p = -2; p <= 2; p++)
			{
				if (p == 0)
				{
					continue;
				}
				if ((j + p >= 0 && j + p < Constants.FIELD_SIZE && _mainField[i, j + p] == null))
				{
					items = new List<SelectableItem>();
					continue;
				}
				if ((j + p >= 0 && j + p < Constants.FIELD_SIZE))
				{
					if (!IsFish(_mainField[i, j + p].Type))
					{
						items = new List<SelectableItem>();
						continue;
					}
					// The neighbour itself is excluded, so it cannot count toward its own run.
					if (_mainField[i, j + p].Type == item.Type && _mainField[i, j + p] != item && CheckCanMakeCombo(i, j + p))
					{
						items.Add(_mainField[i, j + p] as SelectableItem);
					}
					else
					{
						items = new List<SelectableItem>();
					}
				}
				if (items.Count == 2)
				{
					break;
				}
			}
		}
		else
		{
			for (int p = -2; p <= 2; p++)
			{
				if (p == 0)
				{
					continue;
				}
				if ((i + p >= 0 && i + p < Constants.FIELD_SIZE && _mainField[i + p, j] == null))
				{
					items = new List<SelectableItem>();
					continue;
				}

				if ((i + p >= 0 && i + p < Constants.FIELD_SIZE))
				{
					if (!IsFish(_mainField[i + p, j].Type))
					{
						items = new List<SelectableItem>();
						continue;
					}
					if (_mainField[i + p, j].Type == item.Type && _mainField[i + p, j] != item && CheckCanMakeCombo(i + p, j))
					{
						items.Add(_mainField[i + p, j] as SelectableItem);
					}
					else
					{
						items = new List<SelectableItem>();
					}
				}
				if (items.Count == 2)
				{
					break;
				}
			}
		}

		// A found move leaves the neighbour, and the fish at (i, j) if it is one, in
		// _hintingItems.
		if (items.Count == 2)
		{
			_hintingItems.Add(item);
			if (_mainField[i, j] is Fish)
			{
				_hintingItems.Add(_mainField[i, j]);
			}
			return true;
		}
		return false;
	}

	private bool CheckCanMove(int i, int j)
	{
		// An empty cell counts as movable, which MoveBottom and MixField rely on.
		if (_mainField[i, j] == null)
		{
			return true;
		}
		if (_mainField[i, j] is Fish)
		{
			var fish = _mainField[i, j] as Fish;
			// Fish in aquarium, conch, oil or web cannot move; other moving items always can, and
			// everything else cannot.
			return !(fish.IsInAquarium() || fish.IsInConch() || fish.IsInOil() || fish.IsInWeb());
		}
		else if (_mainField[i, j] is MovingItem)
		{
			return true;
		}

		return false;
	}

	private bool CheckCanMakeCombo(int i, int j)
	{
		if (_mainField[i, j] != null && IsFish(_mainField[i, j].Type))
		{
			var fish = _mainField[i, j] as Fish;
			// Fish in conch or oil cannot join a combo, while webbed or aquarium fish still can.
			return !(fish.IsInConch() || fish.IsInOil());
		}
		return false;
	}

	private void StopHint()
	{
		// Stops the animation of the current hint pair and disarms the timer.
		foreach (var item in _hintingItems)
		{
			(item as Fish).StopJumpAnim();
		}

		_isHintStarted = false;
		_isHintShowed = false;
	}

	private void StartHint()
	{
        // The timer is armed only when TutorialsContoller.GetTutorialState returns true.
        if (TutorialsContoller.GetTutorialState())
        {
            _isHintStarted = true;
            _hintTimer = 0;
            _isHintShowed = false;
        }
	}

	private void PostStep(Action onPostStepFinished)
	{
		// Oil spreads first, then the boss moves; the callback continues the step only after the
		// boss move ends.
		GenerateInfection();

		MoveBoss(onPostStepFinished);
	}

	private void GenerateInfection()
	{
		// Candidates come from the fish that GetLittleCrossFish returns around each oiled fish;
		// plain fish are preferred, and super fish are used only when no plain one exists. A fish
		// next to two oiled fish is listed twice and is more likely to be picked.
		List<Fish> candidates = new List<Fish>();
		List<Fish> candidatesSecond = new List<Fish>();
		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (_mainField != null)
				{
					if (_mainField[i, j] is Fish)
					{
						Fish mainFish = _mainField[i, j] as Fish;
						if (mainFish.IsInOil())
						{
							GetNearFishClear(mainFish.Coords, candidates, candidatesSecond);
						}
					}
				}
			}
		}

		if (candidates.Count > 0)
		{
			int random = UnityEngine.Random.Range(0, candidates.Count);
			// Only one fish is oiled per step, and none while _oilStepsCounter is above zero.
			if (_oilStepsCounter == 0)
			{
                SoundManager.PlaySound(SoundType.SandCreated);
				candidates[random].SetOilState(true);
			}
		}
		else if (candidatesSecond.Count > 0)
		{
			int random = UnityEngine.Random.Range(0, candidatesSecond.Count);
			if (_oilStepsCounter == 0)
			{
                SoundManager.PlaySound(SoundType.SandCreated);
				candidatesSecond[random].SetOilState(true);
			}
		}
	}

	private IEnumerator SpiderLogic()
	{
        if (_isNetDamagedInThisTurn)
        {
            yield break;
        }

        // A short wait before the spiders act.
        yield return new WaitForSeconds(0.1f);

		List<Spider> spiders = new List<Spider>();
		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (_mainField[i, j] is Spider)
				{
					spiders.Add(_mainField[i, j] as Spider);
				}
			}
		}

		// Each spider walks its net from its four neighbours and webs at most one fish: the
		// closest catchable one found.
		foreach (var spider in spiders)
		{
			List<BaseItem> walkedNet = new List<BaseItem>();
			List<Fish> candidates = new List<Fish>();
			leaderWebCoords = new Vector2();

			NetCandidatesAdd(new ItemCoords(spider.Coords.I, spider.Coords.J - 1), 
				candidates, 
				walkedNet,
				new ItemCoords(spider.Coords.I, spider.Coords.J));

			NetCandidatesAdd(new ItemCoords(spider.Coords.I + 1, spider.Coords.J), 
				candidates, 
				walkedNet,
				new ItemCoords(spider.Coords.I, spider.Coords.J));

			NetCandidatesAdd(new ItemCoords(spider.Coords.I, spider.Coords.J + 1), 
				candidates, 
				walkedNet,
				new ItemCoords(spider.Coords.I, spider.Coords.J));

			NetCandidatesAdd(new ItemCoords(spider.Coords.I - 1, spider.Coords.J), 
				candidates, 
				walkedNet,
				new ItemCoords(spider.Coords.I, spider.Coords.J));

			if (candidates.Count > 0)
			{
				candidates[0].SetWebState(true, true);
			}
		}
	}

	private void NetCandidatesAdd(ItemCoords coords, List<Fish> candidatesToAdd, List<BaseItem> WalkedNets, ItemCoords spiderCoords)
	{
		// Walks through non-fish items and webbed fish, each once, and gathers catchable fish
		// along the way, always keeping only the one nearest the spider.
		if (coords.I < 0 || coords.I >= Constants.FIELD_SIZE
			|| coords.J < 0 || coords.J >= Constants.FIELD_SIZE)
		{
			return;
		}

		if (_mainField[coords.I, coords.J] == null)
		{			
			return;
		}

		if (!(_mainField[coords.I, coords.J] is Fish))
		{
			if (!WalkedNets.Contains(_mainField[coords.I, coords.J]))
			{
				WalkedNets.Add(_mainField[coords.I, coords.J]);
				NetCandidatesAdd(new ItemCoords(coords.I, coords.J - 1), candidatesToAdd, WalkedNets, spiderCoords);
				NetCandidatesAdd(new ItemCoords(coords.I + 1, coords.J), candidatesToAdd, WalkedNets, spiderCoords);
				NetCandidatesAdd(new ItemCoords(coords.I, coords.J + 1), candidatesToAdd, WalkedNets, spiderCoords);			
				NetCandidatesAdd(new ItemCoords(coords.I - 1, coords.J), candidatesToAdd, WalkedNets, spiderCoords);
			}
		}
		else
		{
			if ((_mainField[coords.I, coords.J] as Fish).IsInWeb() 
				&& !WalkedNets.Contains(_mainField[coords.I, coords.J]))
			{
				WalkedNets.Add(_mainField[coords.I, coords.J]);
				NetCandidatesAdd(new ItemCoords(coords.I, coords.J - 1), candidatesToAdd, WalkedNets, spiderCoords);
				NetCandidatesAdd(new ItemCoords(coords.I + 1, coords.J), candidatesToAdd, WalkedNets, spiderCoords);
				NetCandidatesAdd(new ItemCoords(coords.I, coords.J + 1), candidatesToAdd, WalkedNets, spiderCoords);			
				NetCandidatesAdd(new ItemCoords(coords.I - 1, coords.J), candidatesToAdd, WalkedNets, spiderCoords);
			}

			if (Fish.CanCatch(_mainField[coords.I, coords.J]) 
					&& !candidatesToAdd.Contains(_mainField[coords.I, coords.J] as Fish))
			{
				if (candidatesToAdd.Count == 0)
				{
					candidatesToAdd.Add(_mainField[coords.I, coords.J] as Fish);
					leaderWebCoords = new Vector2(coords.I, coords.J);
				}
				else
				{
					Vector2 spider = new Vector2(spiderCoords.I, spiderCoords.J);
					float len = (spider - leaderWebCoords).magnitude;

					Vector2 newFish = new Vector2(coords.I, coords.J);
					float newLen = (spider - newFish).magnitude;

					// Ties replace the leader, so the last fish found at equal distance wins.
					// Example: spider at (3,3), leader at (3,5) with distance 2, new fish at (4,4)
					// with about 1.41, so it replaces the leader.
					if (newLen <= len)
					{
						candidatesToAdd[0] = _mainField[coords.I, coords.J] as Fish;
						leaderWebCoords = new Vector2(coords.I, coords.J);
					}
				}
			}
		}
	}

	public void NetDamaged()
	{
		_isNetDamagedInThisTurn = true;
	}

	private void MoveBoss(Action callback)
	{
		// Candidates are free fish of the boss colour, or of any colour when the filter is Hole.
		// With more than one boss, the last one found in the scan is used.
		List<Fish> candidates = new List<Fish>();
		Boss boss = null;
		for (int i = 0; i < Constants.FIELD_SIZE; i++)
		{
			for (int j = 0; j < Constants.FIELD_SIZE; j++)
			{
				if (_mainField != null)
				{
					if (_mainField[i, j] is Fish)
					{
						Fish mainFish = _mainField[i, j] as Fish;
						if (_bossFilter != ItemType.Hole && _bossFilter == _mainField[i, j].Type)
						{
							if (!mainFish.IsInAquarium() && !mainFish.IsInOil() && !mainFish.IsInWeb())
							{
								candidates.Add(mainFish);
							}
						}
						else if (_bossFilter == ItemType.Hole)
						{
							if (!mainFish.IsInAquarium() && !mainFish.IsInOil() && !mainFish.IsInWeb())
							{
								candidates.Add(mainFish);
							}
						}
					}
					else if (_mainField[i, j] is Boss)
					{
						boss = _mainField[i, j] as Boss;
					}
				}
			}
		}

		// Without a boss the step simply continues.
		if (boss == null)
		{
			callback();
			return;
		}

		if (_stepsToBossActivate == 0)
		{
			if (candidates.Count > 0)
			{
				int random = UnityEngine.Random.Range(0, candidates.Count);
				var candidate = candidates[random];

				int i = candidate.Coords.I;
				int j = candidate.Coords.J;

				// The boss takes the fish's cell and the fish returns to the pool; the old boss
				// cell is cleared while boss.Coords still holds it, so this order must stay.
				_mainField[i, j] = boss;
		        PoolController.ReleaseItem(candidate);

		        _mainField[boss.Coords.I, boss.Coords.J] = null;
				boss.Coords = new ItemCoords(i, j);
				boss.Stun(false);
                SoundManager.PlaySound(SoundType.BossJump);
				boss.MoveToTarget(boss.Coords, callback);

				_boss = boss;
			}
			else
			{
				callback();
			}
		}
		else 
		{
			// After damage the counter runs 2, 1, 0: at 1 the boss is only un-stunned, and at 0 it
			// jumps on the next post-step.
			if (_stepsToBossActivate == 1)
			{
				boss.Stun(false);
			}
			callback();
		}
	}

	private bool GetBossInputLockState()
	{
		if (_boss != null)
		{
			return _boss.SelectionLock;
		}
		return false;
	}

	private void GetNearFishClear(ItemCoords center, List<Fish> listToAdd, List<Fish> secondList)
	{
		List<Fish> fishes = new List<Fish>();
		_tilesDestroyer.GetLittleCrossFish(center, fishes);

		foreach (var fish in fishes)
		{
			bool isSuper = false;
			bool isInAquarium = false;
			bool isWeb = false;
			if (fish != null)
			{
				isSuper = fish.GetSuperType() != FigureType.Simple;
				if (fish.IsInAquarium())
				{
					isInAquarium = true;
				}
				if (fish.IsInWeb())
				{
					isWeb = true;
				}
			}
			// Only fish that can join a combo and are not in aquarium or web can catch oil.
			if (CheckCanMakeCombo(fish.Coords.I, fish.Coords.J) && !isInAquarium && !isWeb)
			{
				if (!isSuper)
				{
					listToAdd.Add(fish);
				}
				else
				{
					secondList.Add(fish);
				}
			}
		}
	}

	public void OnOilDamaged()
	{
		// Pauses the oil spread for INFECTED_STEPS scoring player swaps.
		_oilStepsCounter = Constants.INFECTED_STEPS;
	}

	public void OnBossDamaged()
	{
        SoundManager.PlaySound(SoundType.BossKick);
		// Gives the boss two scoring player swaps before it jumps again.
		_stepsToBossActivate = 2;
	}

    public void CountDownItem()
    {
        // check max
        if (_downItemsMax > 0 && _downItemsCounter >= _downItemsMax)
        {
            return;
        }

        if (_downStepPeriod > 0)
        {
            _downStepCounter++;
            // With a period of 3, the fourth call since the last boot sets the flag, since 4 > 3.
            if (_downStepCounter > _downStepPeriod)
            {
                _generateDownItem = true;
            }
        }
    }

    private Boot GenerateDownItem()
    {
        // count items
        _downItemsCounter++;
        // Called only from MoveBottom's refill; resets the period and counts the new boot toward
        // the cap.
        _generateDownItem = false;
        _downStepCounter = 0;
        return FieldGenerator.GenerateBoot();
    }
}
