using UnityEngine;

public class PlayButtonController : MonoBehaviour
{
    #region Declarations

    #region Public

    public TextMeshController LevelNumberTextMesh;

    public tk2dSprite MainSprite;

    public bool IsBonus;

	#endregion // public

	#region Except

	/// <summary>
	/// Level number for opening UI.
	/// </summary>
	public int LevelNumber;

    /// <summary>
    /// Season number which level start from.
    /// </summary>
    public int SeasonNumber;

    /// <summary>
    /// Indicate if level was activate.
    /// </summary>
    private bool _isActiveButton;

    public GameObject[] Conches;

    public GameObject ConchBackground;

    public tk2dSprite LockIcon;

    public GameObject[] Stars;

    public GameObject StarBackground;

    public ChestController Chest;

    protected Color OutlineTextColorEnabled;

    protected Color OutlineTextColorDisabled;

    #endregion // except

    #endregion // declarations

    #region Unity Interface methods

    /// <summary>
    /// Unity interface method which called when Game object is initialized.
    /// </summary>
    private void Start() 
    {
        // set color for outline text
        OutlineTextColorEnabled = new Color(0.2f, 0.32f, 0.64f);

        // set color for outline text
        OutlineTextColorDisabled = new Color(0.36f, 0.36f, 0.36f);

        // Starts as disabled; RefreshGraphics below sets the real color once the active state is
        // known.
        LevelNumberTextMesh.EffectColor = OutlineTextColorDisabled;
        // refresh effect for outline text
        LevelNumberTextMesh.RefreshEffect();

        if (!IsBonus)
        {   // set number of current level
            SetLevelNumber(SeasonNumber, LevelNumber);
        }
        else
        {
            SetBonusLevelNumber(SeasonNumber, LevelNumber);
        }

        // refresh button graphics 
        RefreshGraphics();
    }

    #endregion // unity interface

    #region Complex Methods

    /// <summary>
    /// Set number of level for current button.
    /// </summary>
    /// <param name="levelNumber">Number of current button</param>
    public void SetLevelNumber(int seasonNumber, int levelNumber)
    {
        LevelNumber = levelNumber;
        SeasonNumber = seasonNumber;

        RefreshText();
    }

    private void RefreshText()
    {
        // Displayed numbers are 1-based and continue across seasons of 12 levels: season 1, level
        // 0 shows "13".
        string numberForText = (LevelNumber + 1 + SeasonNumber * Constants.MAX_LEVEL_IN_SEASON).ToString();

        LevelNumberTextMesh.Text = numberForText;
        LevelNumberTextMesh.Commit();
    }


    public void SetBonusLevelNumber(int seasonNumber, int levelNumber)
    {
        LevelNumber = levelNumber;
        SeasonNumber = seasonNumber;

        // Bonus buttons show the conch count needed to unlock them rather than a level number.
        string numberForText = UserDataHolder.GetConchesForBonusLevel(levelNumber).ToString();

        LevelNumberTextMesh.Text = numberForText;
        LevelNumberTextMesh.Commit();
    }

    /// <summary>
    /// Check and set level button active or not
    /// </summary>
    /// <param name="seasonIndex">Actual season number</param>
    /// <param name="levelIndex">Actual level number</param>
    public bool SetLevelActive(int seasonIndex, int levelIndex)
    {
        // A level is open if its season is earlier than the player's, or the same season with
        // index up to levelIndex.
        _isActiveButton = false;
        if (seasonIndex > SeasonNumber)
        {
            _isActiveButton = true;
        }
        else
        {
            if (seasonIndex == SeasonNumber)
            {
                if (levelIndex >= LevelNumber)
                { 
                    _isActiveButton = true;
                }
            }
        }

        if (this.collider != null)
        {
            this.collider.enabled = _isActiveButton;
        }
        
        RefreshGraphics();

        if (ConchBackground != null)
        {
            ConchBackground.SetActive(_isActiveButton);    
        }
        
        // Unlike ConchBackground, StarBackground must be assigned or this throws.
        StarBackground.SetActive(_isActiveButton);

        RefreshConches(UserDataHolder.GetConchesForLevel(SeasonNumber, LevelNumber));
        RefreshStars(UserDataHolder.GetStarsForLevel(SeasonNumber, LevelNumber));

        return _isActiveButton;
    }


    /// <summary>
    /// Refreshes only lock and chest graphics; the collider is not changed here.
    /// </summary>
    public void SetBonusLevelActive(int conches)
    {
        _isActiveButton = GetBonusLevelOpenedState(conches);
        RefreshGraphics();
    }


    public int GetLevelNumber()
    {
        return LevelNumber;
    }


    public int GetSeasonNumber()
    {
        return SeasonNumber;
    }


    public int GetLevelNumeration()
    {
        // Zero-based global index; RefreshText shows this value plus one.
        return SeasonNumber * Constants.MAX_LEVEL_IN_SEASON + LevelNumber;
    }

    /// <summary>
    /// Check if we can make our level active ore this conches count is not enough to pass current level
    /// </summary>
    /// <param name="conches">Conches counter in user account</param>
    /// <returns>If we can make this level play able</returns>
    public bool GetBonusLevelOpenedState(int conches)
    {
        // Each bonus level needs 20 more conches: level 0 needs 20, level 2 needs 60.
        if ((LevelNumber + 1) * Constants.CONCHES_TO_BOUNS <= conches)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Check if this button is active now.
    /// </summary>
    /// <returns>If it is active</returns>
    public bool GetActiveState()
    {
        return _isActiveButton;
    }

    /// <summary>
    /// Set graphics for button, depend on active state.
    /// </summary>
    private void RefreshGraphics()
    {
        if (!IsBonus)
        {
            if (_isActiveButton)
            {
                LevelNumberTextMesh.EffectColor = OutlineTextColorEnabled;
                LevelNumberTextMesh.RefreshEffect();
                MainSprite.SetSprite("checkPoint");
            }
            else
            {
                LevelNumberTextMesh.EffectColor = OutlineTextColorDisabled;
                LevelNumberTextMesh.RefreshEffect();
                MainSprite.SetSprite("checkPoint_disabled");
            }
        }
        else
        {
            if (_isActiveButton)
            {
                LockIcon.SetSprite("bonus");

            }
            else
            {
                LockIcon.SetSprite("lock");
            }

            // Chest state is looked up with season and level, even though bonus display uses the
            // level alone.
            Chest.ChangeChestState(UserDataHolder.GetChestState(SeasonNumber, LevelNumber));

            MainSprite.SetSprite("cap_bonus");
        }
    }


    /// <summary>
    /// Refresh graphics for conches depend on number of cconches for current level.
    /// </summary>
    /// <param name="conchesNumber">Number of conches for current level. Value in range [0, 3]</param>
    private void RefreshConches(int conchesNumber)
    {
        if (!IsBonus)
        {
            for (int i = 0; i < Conches.Length; i++)
            {
                // Shows the first conchesNumber icons; values above the array length show all,
                // zero or negative shows none.
                if (i < conchesNumber)
                {
                    Conches[i].SetActive(true);
                }
                else
                {
                    Conches[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Refresh graphics for stars depend on number of stars for current level.
    /// </summary>
    /// <param name="starsNumber">Number of conches for current level. Value in range [0, 3]</param>
    public void RefreshStars(int starsNumber)
    {
        if (!IsBonus)
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                // Same fill rule as conches: the first starsNumber stars are shown.
                if (i < starsNumber)
                {
                    Stars[i].SetActive(true);
                }
                else
                {
                    Stars[i].SetActive(false);
                }
            }
        }
    }

    #endregion // comlex


    /// <summary>
    /// Calls each frame.
    /// </summary>
    void Update()
    {
    }
}
