/*
 * Tracks one level's goals and decides when it is won or lost. Init reads a TaskData into
 * per-target counters and the move budget, and resets the panel. The field then calls the Report
 * methods: each one adds points, advances matching targets, emits fly-to-panel and score effects,
 * and re-checks completion in CalculateTask. A win or loss is only flagged at first. The level
 * actually ends when ReportStepFinished (or the win button) runs FinalLevel, or when running out
 * of moves leads to TryLoose. Either path records the result through UserDataHolder and sends
 * analytics.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Move counting relies on call order: ReportStepStarted spends a move before the step resolves,
/// and ReportStepFinished then checks the win flag or an empty move budget.
/// </summary>
public class TaskController : MonoBehaviour
{
    #region EVENTS
    /// <summary>
    /// Raised once, from CalculateTask, when the score reaches Bronze and every target count
    /// reaches its required value.
    /// </summary>
    public event Action OnLevelWin;
    public event Action OnLevelLoose;
    #endregion

    #region PRIVATE
    /// <summary>
    /// Level definition set in Init. Most refresh and end-of-level methods dereference it and its
    /// Target1, so Init must run before any Report call.
    /// </summary>
    private TaskData _currentTask;
    /// <summary>
    /// Moves remaining: starts at TaskData.Moves, drops in ReportStepStarted, and rises when moves
    /// are bought or granted by video.
    /// </summary>
    private int _steps;
    /// <summary>
    /// Copy of the remaining moves taken in FinalLevel, counted down by ReportStarEmmited for
    /// display while leftover moves are converted.
    /// </summary>
    private int _fakeSteps;
    /// <summary>
    /// Moves actually played (never reduced), reported as value2 in every analytics event.
    /// </summary>
    private int _amountMoves;
    private int _points;
    /// <summary>
    /// One counter per non-none target, in Target1, Target2 order. Analytics and RefreshTaskText
    /// read index 0 as Target1.
    /// </summary>
    private List<LevelTarget> _taskValues;
    #endregion

    #region COMPONENT_LINK
    public TextMeshController Task1Number;
    public TextMeshController Task2Number;
    public GameObject Task1GameObject;
    public GameObject Task2GameObject;
    public tk2dSprite Task1Icon;
    public tk2dSprite Task2Icon;
    public GameObject Task1Completed;
    public GameObject Task2Completed;

    public TaskType Task1Type;
    public TaskType Task2Type;
    public TextMeshController StepsText;
    public tk2dSlicedSprite Progressbar;
    public FieldController FieldController;
    public TextMesh StepsLabel;
    public TextMeshController PointsText;
    public tk2dUIItem LooseButton;
    public tk2dUIItem WinButton;
    #endregion
           
    private bool _isWin;
    private bool _isLoose;

    private bool _isTimerStarted;

    public GameObject ProgressbarGameObject;

    /// <summary>
    /// Stays at 66 while this class runs.
    /// </summary>
    private float _lowPanelDeltaY = 66;

    public Transform LowPanelTrasform;
    public GameObject[] StarsUpper;

    public TaskStarEmmiter Emmiter;
    public Transform FieldTaskGUIPoint;
    
    public TaskParticlesController ParticlesController;



    private int _openedModeInfo;
    private SocialWorker _socialWorker;

    private List<FriendScoreData> _friendScore;

    public PostLevelWindowHelper PostLevelHelper;

    #region Sounds
    /// <summary>
    /// Cleared when a score sound starts; WaitScoreSound sets it back 0.3 s later, limiting score
    /// sounds to one per 0.3 s.
    /// </summary>
    private bool _isCanPlayScoreSound = true;
    /// <summary>
    /// These three flags make each goal's completion sound play once; Init does not reset them.
    /// </summary>
    private bool _isTaskScoreSoundPlayed = false;
    private bool _isTask1SoundPlayed = false;
    private bool _isTask2SoundPlayed = false;
    #endregion

    private bool firstLoose = true;

    #region UNITY_EVENTS


    /// <summary>
    /// Leaves one move, so the next ReportStepStarted brings the count to zero and the following
    /// ReportStepFinished goes to TryLoose(false).
    /// </summary>
    void LooseButton_OnClickUIItem(tk2dUIItem obj)
    {
        _steps = 1;
    }

    void WinButton_OnClickUIItem(tk2dUIItem obj)
    {
        // Ending is ignored while field input is locked or once the level is already flagged as
        // won.
        if (!FieldController.GetInputLockedState()&&!_isWin)
        {
            FinalLevel();
        }
    }

    #region PUBLIC
    /// <summary>
    /// DetectTask must run before the refresh calls, because they read _taskValues and the move
    /// count it sets.
    /// </summary>
    public void Init(TaskData task, float scale)
    {
        UserDataHolder.LastPlayedSeason = AppController.GetInstance().currentSeason;
        Task1Completed.SetActive(false);
        Task2Completed.SetActive(false);
        
        _currentTask = task;


        DetectTask(task);

        // Task2GameObject is the slot for the first item target (Task1 shows the score goal), so
        // it is hidden when the level has no item targets.
        if (_taskValues.Count == 0)
        {
            Task2GameObject.SetActive(false);
        }

        RefreshTaskText();
        RefreshTaskSprite();
        
        RefreshStarPositions();

        // Passed to ParticlesController.Init as the size of its effect pool.
        int size = 64;

        ParticlesController.Init(size,scale);
        FieldController.BonusesController.Dragon.Init(scale);
        firstLoose = true;
        
        _friendScore = new List<FriendScoreData>();
        RefreshStepsText();
    }

    #endregion


    /// <summary>
    /// Builds fresh counters from Target1 and Target2, skipping null ones and those typed none. Two
    /// targets of the same type produce two separate counters.
    /// </summary>
    private void DetectTask(TaskData task)
    {
        _taskValues = new List<LevelTarget>();
        _steps = task.Moves;

        if (task.Target1 != null && task.Target1.Type!=TaskType.none)
        {
            LevelTarget target = new LevelTarget() { Color = task.Target1.Color, Type = task.Target1.Type };
            _taskValues.Add(target);
        }

        if (task.Target2 != null && task.Target2.Type!=TaskType.none)
        {
            LevelTarget target = new LevelTarget() { Color = task.Target2.Color, Type = task.Target2.Type};
            _taskValues.Add(target);
        }
    }

    private void AddToTask(TaskType type)
    {
        if (Task1Type == TaskType.none)
        {
            Task1Type = type;
        }
        else
        {
            Task2Type = type;
        }
    }

    /// <summary>
    /// Default score is TILE_POINTS. A positive superPoints replaces it and switches the popup
    /// colour. Tile colours map to TaskType, and any other item stays none, which matches no
    /// counter because DetectTask drops none.
    /// </summary>
    public void ReportTileDestroyed(Fish item, int superPoints, bool simplePoints)
    {
        int points = 0;
        TaskPointsType pointType = TaskPointsType.Base;

        points += Constants.TILE_POINTS;

        if (superPoints > 0)
        {
            points = superPoints;
            pointType = TaskPointsType.SuperType;
        }

        TaskType type = TaskType.none;

        switch (item.Type)
        {
            case ItemType.RedTile:
                type = TaskType.red;
                break;
            case ItemType.GreenTile:
                type = TaskType.green;
                break;
            case ItemType.BlueTile:
                type = TaskType.blue;
                break;
            case ItemType.YellowTile:
                type = TaskType.yellow;
                break;
            case ItemType.PurpleTile:
                type = TaskType.purple;
                break;
            case ItemType.WhiteTile:
                type = TaskType.white;
                break;
        }

        AddPoints(points);
        bool isAddedToTask = AddTileToTask(type);

        // Runs for every destroyed tile, whether or not it counted toward a target.
        FieldController.CountDownItem();

        if (isAddedToTask)
        {
            // The fly-to-panel particle is emitted only for tiles that advanced a target. The
            // score popup is always shown.
            ParticlesController.EmmitParticle(item.Coords, type, TaskColor.none, false, null);
        }

        CalculateTask();
        ParticlesController.EmmitPoints(item.Coords, points, pointType);
    }

    /// <summary>
    /// Increments every counter of the given type, so duplicate targets advance together. Returns
    /// true if at least one was hit.
    /// </summary>
    private bool AddTileToTask(TaskType type)
    {
        bool isAdded = false;

        foreach (LevelTarget target in _taskValues)
        {
            if (target.Type == type)
            {
                target.Value += 1;
                isAdded = true;
            }
        }

        return isAdded;
    }

    private int GetPointWithSimple(int add, bool simplePoints,ref TaskPointsType type)
    {
        if (simplePoints)
        {
            type = TaskPointsType.Base;
            return Constants.TILE_POINTS;
        }

        return add;
    }


    public void AddAditionalPoints(Fish item, int points)
    {
        AddPoints(points);
        CalculateTask();
        ParticlesController.EmmitPoints(item.Coords, points, TaskPointsType.SuperType);
    }

    IEnumerator WaitScoreSound()
    {
        yield return new WaitForSeconds(0.3f);
        _isCanPlayScoreSound = true;
    }

    /// <summary>
    /// Fixed 1000 points. Every down target advances regardless of colour, while the particle uses
    /// the item's own colour for its sprite.
    /// </summary>
    public void ReportDownItemDestroyed(Boot item)
    {
        int points = 1000;
        AddPoints(points);

        foreach (LevelTarget target in _taskValues)
        {
            if (target.Type == TaskType.down)
            {
                target.Value += 1;
            }
        }

        ParticlesController.EmmitPoints(item.Coords, points, TaskPointsType.Stone);
        ParticlesController.EmmitParticle(item.Coords, TaskType.down, item.Color, false, null);
        CalculateTask();

    }

    public void ReportBackItemDamaged(Jar item)
    {
        int points = Constants.JAR_POINTS;

        AddPoints(points);

        foreach (LevelTarget target in _taskValues)
        {
            if (target.Type == TaskType.back)
            {
                target.Value += 1;
            }
        }

        ParticlesController.EmmitPoints(item.Coords, points, TaskPointsType.Ice);
        ParticlesController.EmmitParticle(item.Coords, TaskType.back, TaskColor.none, false, null);
        CalculateTask();
    }

    /// <summary>
    /// Always scores 400. A block target advances only when its colour matches the stone's and
    /// stone.Level is above 3; otherwise only the score popup appears.
    /// </summary>
    public void ReportBlockItemDamaged(Stone stone)
    {
        bool isAddedToTask = false;

        foreach (LevelTarget target in _taskValues)
        {
            if (target.Color == GetTaskColorFromItemTypeBlock(stone.Type)&&
                stone.Level>3&&
                target.Type==TaskType.block)
            {
                target.Value += 1;
                isAddedToTask = true;
            }
        }

        AddPoints(400);
        CalculateTask();

        ParticlesController.EmmitPoints(stone.Coords, 400, TaskPointsType.Stone);

        if (isAddedToTask)
        {
            ParticlesController.EmmitParticle(stone.Coords,TaskType.block,
                GetTaskColorFromItemTypeBlock(stone.Type), false, null);
        }
    }


    #endregion

    #region PRIVATE
    /// <summary>
    /// Every point gain except ReportStarDeleted goes through here, so the score sound throttle and
    /// the progress bar stay in step with _points.
    /// </summary>
    private void AddPoints(int value)
    {
        _points += value;

        if (_isCanPlayScoreSound)
        {
            _isCanPlayScoreSound = false;
            SoundManager.PlaySound(SoundType.Score);
            StartCoroutine(WaitScoreSound());
        }

        RefreshProgressbar();
    }

    /// <summary>
    /// Explosion-type losses skip the buy-moves offer and end the level at once. The _isLoose check
    /// stops a second loss from being recorded.
    /// </summary>
    public void ReportEchinusExplode()
    {
        if (!_isLoose)
        {
            TryLoose(true);
        }
    }

    public void Report5MixesInRow()
    {
        if (!_isLoose)
        {
            TryLoose(true);
        }
    }

    /// <summary>
    /// Text is refreshed even after a win. Evaluation stops once _isWin is set, so OnLevelWin fires
    /// only once. The score must reach Bronze and every counter must reach the required Value of a
    /// target with the same type. Because of that type match, one counter may be checked against
    /// both targets.
    /// </summary>
    private void CalculateTask()
    {
        RefreshTaskText();

        if (_isWin)
        {
            return;
        }

        bool isAllTaskComplete = true;

        if (_points <_currentTask.Bronze)
        {
            isAllTaskComplete = false;
        }
        else
        {
            if (!_isTaskScoreSoundPlayed)
            {
                SoundManager.PlaySound(SoundType.TargetsAll);
                _isTaskScoreSoundPlayed = true;
            }
            // Task1Completed marks the score goal. Task2Completed below marks Target1; Target2 has
            // no completed marker here.
            Task1Completed.SetActive(true);
        }

        foreach (LevelTarget target in _taskValues)
        {
            if (_currentTask.Target1 != null && target.Type == _currentTask.Target1.Type)
            {
                if (target.Value < _currentTask.Target1.Value)
                {
                    isAllTaskComplete = false;
                }
                else if (_currentTask.Target1.Value != 0)
                {
                    if (!_isTask1SoundPlayed)
                    {
                        SoundManager.PlaySound(SoundType.TargetsAll);
                        _isTask1SoundPlayed = true;
                    }

                    Task2Completed.SetActive(true);
                }
            }

            if (_currentTask.Target2 != null && target.Type == _currentTask.Target2.Type)
            {
                if (target.Value < _currentTask.Target2.Value)
                {
                    isAllTaskComplete = false;
                }
                else if (_currentTask.Target2.Value != 0  )
                {
                    if (!_isTask2SoundPlayed)
                    {
                        SoundManager.PlaySound(SoundType.TargetsAll);
                        _isTask2SoundPlayed = true;
                    }
                }
            }
        }

        if (isAllTaskComplete)
        {
            _isWin = true;
            FireOnWinLevelEvent();
        }
    }

    private void FireOnWinLevelEvent()
    {
        if (OnLevelWin != null)
        {
            OnLevelWin();
        }

       
    }

    /// <summary>
    /// If moves remain, they are copied to _fakeSteps and handed to the emitter, with 1/moves as
    /// its second argument (0.2 for 5 moves). EndLevel runs as the emitter's callback; with no
    /// moves left it runs immediately.
    /// </summary>
    private void FinalLevel()
    {
        if (_steps > 0)
        {
            _fakeSteps = _steps;
            Emmiter.StartEmmision(_steps, 1f / _steps,EndLevel);
        }
        else
        {
            EndLevel();
        }

    }

    /// <summary>
    /// Stars are one for each threshold reached, with &gt;= comparisons. Example: Bronze 1000,
    /// Silver 2000, Gold 3000 and 2500 points gives 2 stars. The Points initializer value is
    /// overwritten with the real score before EndBattle.
    /// </summary>
    private void EndLevel()
    {
        
        LevelEndData data = new LevelEndData()
        {
            IsWin = true,
            Type = AppController.GetInstance().currentLevelVersion,
            Points = 1,
            Season = AppController.GetInstance().currentSeason,
            LevelNumber = AppController.GetInstance().currentLevel
        };

        int stars = 0;

        if (_points >= _currentTask.Bronze)
        {
            stars++;
        }

        if (_points >= _currentTask.Silver)
        {
            stars++;
        }

        if (_points >= _currentTask.Gold)
        {
            stars++;
        }

        
        data.Stars = stars;
        data.Points = _points;

        EndBattleResult result = UserDataHolder.EndBattle(data);
        SendWinLevelAnalyctis(data);

        PostLevelHelper.ShowPostWinWindows(result);
    }

    private void SendWinLevelAnalyctis(LevelEndData data)
    {
        AppController controller = AppController.GetInstance();
        // Bonus levels send no win analytics.
        if (controller.currentLevelVersion == LevelType.Bonus)
        {
            return;
        }

        AnalyticsEvent e = new AnalyticsEvent();
        e.event_name = "win game";
        e.event_category = "end game";
        e.screen = "level win";
        e.event_id = "2.6";
        e.event_value = data.Points;
        e.event_count = UserDataHolder.GetLevelAttempt(controller.currentSeason, controller.currentLevel,
                                                       controller.currentLevelVersion);
        e.event_label = data.Stars + " stars";
        e.value2 = _amountMoves;
        e.value3 = data.Stars;

        TaskData task = AppController.GetInstance().GetTaskForLevel(controller.currentSeason, controller.currentLevel);
        if (task != null)
        {
            e.value4 = task.Moves;
            e.value5 = task.Gold;
        } 
        
        // Packs both target counts into one number: target 1 count plus 10000 times target 2
        // count. For example, 12 and 3 give 30012.
        int value4 = 0;
        if (task != null && task.Target1 != null && task.Target1.Type != TaskType.none && _taskValues.Count > 0)
            value4 = _taskValues[0].Value;
        if (task != null && task.Target2 != null && task.Target2.Type != TaskType.none && _taskValues.Count > 1)
            value4 = value4 + 10000*_taskValues[1].Value;
        e.value6 = value4;



        controller.AnalyticsSender.SendEvent(e);
    }

    private void ReturnToMap()
    {
        AppController.GetInstance().LoadSceneAsync("map");
    }

    /// <summary>
    /// Listeners run first, then the loss is recorded with zero stars, the score and the moves
    /// still left. Target1 must be set, since its Value is read without a null check.
    /// </summary>
    private void FireOnLevelLooseEvent()
    {
        if (OnLevelLoose != null)
        {
            OnLevelLoose();
        }

        LevelEndData data = new LevelEndData()
        {
            Type = AppController.GetInstance().currentLevelVersion,
            Points = 1,
            Season = AppController.GetInstance().currentSeason,
            LevelNumber = AppController.GetInstance().currentLevel,
            Task1Number = _currentTask.Target1.Value
        };

        if (_currentTask.Target2 != null && _currentTask.Target2.Type != TaskType.none)
        {
            data.Task2Number = _currentTask.Target2.Value;
        }

        data.Stars = 0;
        data.Points = _points;
        data.Moves = _steps;

        UserDataHolder.EndBattle(data);
        SendLooseLevelAnalyctis(data);
    }

    private void SendLooseLevelAnalyctis(LevelEndData data)
    {
        AppController controller = AppController.GetInstance();
        if (controller.currentLevelVersion == LevelType.Bonus)
        {
            return;
        }

        AnalyticsEvent e = new AnalyticsEvent();
        e.event_name = "lose game";
        e.event_category = "end game";
        e.screen = "level lose";
        e.event_id = "2.7";
        e.event_value = data.Points;
        e.event_count = UserDataHolder.GetLevelAttempt(controller.currentSeason, controller.currentLevel,
                                                       controller.currentLevelVersion);
        e.value2 = _amountMoves;
        e.value3 = data.Stars;

        TaskData task = AppController.GetInstance().GetTaskForLevel(controller.currentSeason, controller.currentLevel);
        if (task != null)
        {
            e.value4 = task.Moves;
            e.value5 = task.Gold;
        }

        // Same packing as the win event: first count plus 10000 times the second.
        int value4 = 0;
        if (task != null && task.Target1 != null && task.Target1.Type != TaskType.none && _taskValues.Count > 0)
            value4 = _taskValues[0].Value;
        if (task != null && task.Target2 != null && task.Target2.Type != TaskType.none && _taskValues.Count > 1)
            value4 = value4 + 10000*_taskValues[1].Value;
        e.value6 = value4;

        controller.AnalyticsSender.SendEvent(e);
    }

    /// <summary>
    /// Task1Number always shows the Bronze score goal. Task2Number shows Target1 progress, capped
    /// at the goal and separated by a single backslash; for example, 15 collected of 12 displays as
    /// 12\12.
    /// </summary>
    private void RefreshTaskText()
    {
        Task1Number.Text = _currentTask.Bronze.ToString();
        Task1Number.Commit();

        PointsText.Text = _points.ToString();
        PointsText.Commit();

        if (_taskValues.Count > 0)
        {
            int val = _taskValues[0].Value;

            if (val > _currentTask.Target1.Value)
                val = _currentTask.Target1.Value;

            Task2Number.Text = val + "\\" + _currentTask.Target1.Value;
            Task2Number.Commit();
        }
    }

    /// <summary>
    /// Bar width is piecewise linear: 40 to 100 below Bronze, 100 to 138 from Bronze to Silver, and
    /// 138 to 173 from Silver to Gold, then it stays at 173. Example: Bronze 1000, 500 points gives
    /// 40 + 60 × 0.5 = 70.
    /// </summary>
    private void RefreshProgressbar()
    {
        float value = 0;
        int min = 40;
        int bronze = 100;
        int silver = 138;
        int gold = 173;

        if (_points < _currentTask.Bronze)
        {
            value = min + (bronze - min)*((float) _points/_currentTask.Bronze);
        }
        else if (_points < _currentTask.Silver)
        {
            value =
                bronze +
                (silver - bronze)*((float) (_points - _currentTask.Bronze)/(_currentTask.Silver - _currentTask.Bronze));
        }
        else if(_points<_currentTask.Gold)
        {
            value =
                silver +
                (gold - silver)*((float) (_points - _currentTask.Silver)/(_currentTask.Gold - _currentTask.Silver));
        }
        else
        {
            value = gold;
        }
        if (value < gold)
        {
            Progressbar.dimensions = new Vector2(value, Progressbar.dimensions.y);
        }
        else
        {
            Progressbar.dimensions = new Vector2(gold, Progressbar.dimensions.y);
        }

        // The first two stars need the score to be strictly above the threshold, the third only
        // needs to reach it. Stars are only switched on here, never off.
        if (_points > _currentTask.Bronze)
        {
            StarsUpper[0].SetActive(true);
        }

        if (_points > _currentTask.Silver)
        {
            StarsUpper[1].SetActive(true);
        }

        if (_points >= _currentTask.Gold)
        {
            StarsUpper[2].SetActive(true);
        }
    }

    private void RefreshStarPositions()
    {
        float min = -150;
        float max = 280;
        float delta = max - min;

        float bronzeMul = 0;
        float silverMul = 0;

        if (_currentTask.Gold > 0.1f)
        {
            bronzeMul = (float) _currentTask.Bronze/_currentTask.Gold;
            silverMul = (float) _currentTask.Silver/_currentTask.Gold;
        }
    }

   
    /// <summary>
    /// Only Target1 gets an icon, matching the single target counter shown by RefreshTaskText.
    /// </summary>
    private void RefreshTaskSprite()
    {
        Task1Icon.SetSprite("starPoints");

        if (_currentTask.Target1.Type != TaskType.none)
        {
            Task2Icon.SetSprite(GetTaskSpriteName(_currentTask.Target1.Type,_currentTask.Target1.Color));
        }
    }

    /// <summary>
    /// Stone and rune targets pick a colour variant. A colourless stone gets a generic sprite,
    /// while a colourless rune or an unlisted type gets an empty name.
    /// </summary>
    private string GetTaskSpriteName(TaskType type, TaskColor color)
    {
        switch (type)
        {
            case TaskType.red:
                return "task_tile_red";
            case TaskType.green:
                return "task_tile_green";
            case TaskType.blue:
                return "task_tile_blue";
            case TaskType.yellow:
                return "task_tile_yellow";
            case TaskType.purple:
                return "task_tile_purple";
            case TaskType.white:
                return "task_tile_white";
            case TaskType.back:
                return "task_ice";
            case TaskType.block:
                switch (color)
                {
                    case TaskColor.blue:
                        return "task_stone_blue";
                    case TaskColor.green:
                        return "task_stone_green";
                    case TaskColor.purple:
                        return "task_stone_purple";
                    case TaskColor.red:
                        return "task_stone_red";
                    case TaskColor.white:
                        return "task_stone_white";
                    case TaskColor.yellow:
                        return "task_stone_yellow";
                    default:
                        return "task_stone";
                }
            case TaskType.down:
                switch (color)
                {
                    case TaskColor.blue:
                        return "task_rune_blue";
                    case TaskColor.green:
                        return "task_rune_green";
                    case TaskColor.purple:
                        return "task_rune_purple";
                    case TaskColor.red:
                        return "task_rune_red";
                    case TaskColor.white:
                        return "task_rune_white";
                    case TaskColor.yellow:
                        return "task_rune_yellow";
                    default:
                        return string.Empty;
                }
        }

        return string.Empty;
    }

    /// <summary>
    /// Called after each move resolves. A pending win ends the level even if the move ran out at
    /// the same time. Otherwise an empty move budget opens the loss flow.
    /// </summary>
    public void ReportStepFinished()
    {
        if (_isWin)
        {
            FinalLevel();
            return;
        }

        if (_steps <= 0)
        {
            TryLoose(false);
        }
    }

    /// <summary>
    /// A non-explosion loss only offers more moves; the level is not marked lost until
    /// OnPurchaseSteps reports a refusal. An explosion loss is final at once.
    /// </summary>
    private void TryLoose(bool explode)
    {
        if (!explode)
        {
            PostLevelHelper.ShowPostLooseWindows(OnPurchaseSteps);
            firstLoose = false;
        }
        else
        {
            SoundManager.PlaySound(SoundType.ExplosionBomb);
            _isLoose = true;
            FireOnLevelLooseEvent();
            PostLevelHelper.ShowPostLoseWindowPermanent();
        }

    }

    /// <summary>
    /// Success adds moves: AD_MOVES_RESTORED when the last video result was FreeMoves, otherwise
    /// MOVES_RESTORED with a purchase analytics event. Failure records the loss.
    /// </summary>
    private void OnPurchaseSteps(bool success)
    {
        if (success)
        {
            if (UserDataHolder.videoResult == VideoResultAction.FreeMoves)
            {
                _steps += Constants.AD_MOVES_RESTORED;
                RefreshStepsText();

                GoodiesRewardWindow w = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Reward) as GoodiesRewardWindow;
                w.Init(RewardTypes.Moves, Constants.AD_MOVES_RESTORED);
            }
            else
            {
                SendBuyMovesAnalyctis();
                _steps += Constants.MOVES_RESTORED;
                RefreshStepsText();

                GoodiesRewardWindow w = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Reward) as GoodiesRewardWindow;
                w.Init(RewardTypes.Moves, Constants.MOVES_RESTORED);
            }
        }
        else
        {
            _isLoose = true;
            FireOnLevelLooseEvent();
        }
    }

    private void SendBuyMovesAnalyctis()
    {
        AppController controller = AppController.GetInstance();

        AnalyticsEvent e = new AnalyticsEvent();
        e.event_name = "get extra moves";
        e.event_category = "purchase";
        e.event_label = "moves end ";
        e.screen = "move store";
        e.event_id = "3.2";
        e.event_value = Constants.MOVES_RESTORED;
        // The viral action id is incremented before it is read, so each purchase event carries a
        // new count.
        ViralController.IncreaseViralActionId();
        e.event_count = ViralController.GetViralActionId();
        e.coin_operations = Constants.MOVES_PRICE;
        e.value2 = _amountMoves;

        TaskData task = controller.GetTaskForLevel(controller.currentSeason, controller.currentLevel);
        if (task != null)
        {
            e.value4 = task.Moves;
        } 
            

        controller.AnalyticsSender.SendEvent(e);
    }

    /// <summary>
    /// Runs at the start of a move, before ReportStepFinished checks the count, so the final move
    /// leaves _steps at zero.
    /// </summary>
    public void ReportStepStarted()
    {
        _steps--;
        _amountMoves++;
        RefreshStepsText();
        
    }
    #endregion

    #region GETTERS
    public bool GetIsWinState()
    {
        return _isWin;
    }

    public bool GetIsLooseState()
    {
        return _isLoose;
    }

    public TaskColor GetTaskColorFromItemType(ItemType type)
    {
        switch (type)
        {
            case ItemType.RedTile:
                return TaskColor.red;
            case ItemType.GreenTile:
                return TaskColor.green;
            case ItemType.BlueTile:
                return TaskColor.blue;
            case ItemType.YellowTile:
                return TaskColor.yellow;
            case ItemType.PurpleTile:
                return TaskColor.purple;
            case ItemType.WhiteTile:
                return TaskColor.white;
        }

        return TaskColor.none;
    }

    private TaskColor GetTaskColorFromItemTypeBlock(ItemType type)
    {
        switch (type)
        {
            case ItemType.StoneBlue:
                return TaskColor.blue ;
            case ItemType.StoneGreen:
                return TaskColor.green;
            case ItemType.StonePurple:
                return TaskColor.purple;
            case ItemType.StoneRed:
                return TaskColor.red;
            case ItemType.StoneWhite :
                return TaskColor.white;
            case ItemType.StoneYellow:
                return TaskColor.yellow;
        }

        return TaskColor.none;
    }

    public TaskData GetCurrentTask()
    {
        return _currentTask;
    }

    /// <summary>
    /// Returns null for an out-of-range index instead of throwing. Index 0 is Target1's counter
    /// when present.
    /// </summary>
    public LevelTarget GetLevelTarget(int index)
    {
        if (index <0 || index>=_taskValues.Count)
        {
            return null;
        }

        return _taskValues[index];
    }

    public int GetCurrentMoves()
    {
        
        return _steps;
    }

    public int GetAmountMoves()
    {
        return _amountMoves;
    }

    public int GetCurrentPoints()
    {
        return _points;
    }

    #endregion

    /// <summary>
    /// Adds 3000 points directly, bypassing AddPoints, so no score sound plays. It does not call
    /// CalculateTask either.
    /// </summary>
    public void ReportStarDeleted()
    {
        _points += 3000;
        RefreshProgressbar();
        RefreshTaskText();
    }

    /// <summary>
    /// Counts the displayed moves down to zero without touching the real _steps.
    /// </summary>
    public void ReportStarEmmited()
    {
        if (_fakeSteps > 0)
        {
            _fakeSteps--;
        }

        StepsText.Text = _fakeSteps.ToString();
        StepsText.Commit();
    }

    #region SERVICE

    private void RefreshStepsText()
    {
        StepsText.Text = _steps.ToString();
        StepsText.Commit();
    }
    #endregion



}
