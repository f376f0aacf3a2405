/*
 * Picks the tutorial for a season and level, shows its steps as the player acts, and gates bonuses
 * by progress. Init maps (season, level) to a FieldTutorialType, shows the first step and hides
 * the dragon; for bonus tutorials it also puts BonusesController into tutorial mode. Game events
 * advance the current FieldTutorial. When the tutorial reports its last step done, a post message
 * shows for two seconds, the tutorial is marked complete and the dragon reappears.
 * TutorialLevelData supplies the season-major ordering used for matching and gating.
 */
using System.Collections;
using UnityEngine;

public class FieldTutorialsContoller : MonoBehaviour {

	public Transform TutorialMasksParent;
	/// <summary>
	/// Indexed by (int)FieldTutorialType, so the entries must follow the enum order of the tutorial
	/// types.
	/// </summary>
	public FieldTutorial[] Tutorials;
	public GameObject YourselfGroup;
	public TextMeshController YourselfText;
	public GameObject[] BonusSelectMask;
	public TextMeshController[] BonusSelectText;

	public BonusesController BonusesController;


	private FieldTutorialType _currentTutorial;
	/// <summary>
	/// Starts true, so the event handlers do nothing until Init finds a tutorial.
	/// </summary>
	private bool _isTutorialComplete = true;
	
	private int _bonusTutorialType = -1;


	/// <summary>
	/// Level keys for each tutorial, as (season, level). GetTurorialType matches them exactly, and
	/// IsCanUseBonus compares against the BONUS_ ones.
	/// </summary>
	private TutorialLevelData THREE_IN_LINE = new TutorialLevelData(0,0);
	private TutorialLevelData FOUR_IN_LINE = new TutorialLevelData(0,1);
	private TutorialLevelData BOMB = new TutorialLevelData(0,2);
	private TutorialLevelData AMULET = new TutorialLevelData(0,3);
	private TutorialLevelData ICE = new TutorialLevelData(0, 5);
	private TutorialLevelData RUNE = new TutorialLevelData(0, 7);
	private TutorialLevelData BONUS_TAIL = new TutorialLevelData(0,8);
	private TutorialLevelData BONUS_WAND = new TutorialLevelData(0,10);
	private TutorialLevelData BONUS_TORNADO = new TutorialLevelData(1,0);
	private TutorialLevelData BONUS_HAND = new TutorialLevelData(1,4);
	private TutorialLevelData ROPE = new TutorialLevelData(1,7);
	private TutorialLevelData STONE = new TutorialLevelData(2,3);
	private TutorialLevelData CSTONE = new TutorialLevelData(20, 0);
	private TutorialLevelData LAVA = new TutorialLevelData(21, 0);
	private TutorialLevelData BOSS = new TutorialLevelData(22, 0);
	private TutorialLevelData SPIDER = new TutorialLevelData(50, 0);
  
	/// <summary>
	/// Returns true when the level has a tutorial. Otherwise it returns false and changes nothing.
	/// </summary>
	public bool Init(float fieldScale, int season, int level)
	{
		_currentTutorial = GetTurorialType(season, level);

		if(_currentTutorial != FieldTutorialType.None)
		{
			_isTutorialComplete = false;
			Tutorials[(int)_currentTutorial].ShowNextStep();

			BonusesController.Dragon.Show(false);
		
			if (IsBonusTutoral(_currentTutorial))
			{
				BonusesController.StartTutorialMode();
			}

			return true;
		}else
		{
			return false;
		}

	
	}

	/// <summary>
	/// Each bonus unlocks from its tutorial level onward, compared season first and then level.
	/// Tail is usable at (0,8), (0,9) and also (1,0), since a later season wins; Hand needs (1,4)
	/// or later. Other bonus types are never allowed here.
	/// </summary>
	public bool IsCanUseBonus(BonusTypes type, int season, int level)
	{
        TutorialLevelData levelData =  new TutorialLevelData(season,level);

		switch (type)
		{
			case BonusTypes.Tail:
				return levelData >= BONUS_TAIL;

			case BonusTypes.Tornado:
				return levelData >= BONUS_TORNADO;

			case BonusTypes.MagicWand:
				return levelData >= BONUS_WAND;

			case BonusTypes.Hand:
				return levelData >= BONUS_HAND;
					
				default: return false;

		}
	}


	/// <summary>
	/// Each finished swap advances non-bonus and bonus tutorials alike. When ShowNextStep returns
	/// true the steps are exhausted and the completion sequence runs.
	/// </summary>
	public void ReportSwapEnded()
	{
		if (!_isTutorialComplete) 
		{
			if (Tutorials[(int)_currentTutorial].ShowNextStep())
			{
				YourselfGroup.SetActive(true);
				YourselfText.Text = LangManager.GetText(Tutorials[(int)_currentTutorial].PostMessage);
				YourselfText.Commit();
				StartCoroutine(WaitAndHideYourselfGroup());
					
				_isTutorialComplete = true;

				BonusesController.Dragon.Show(true);
			}
		}
	}

	IEnumerator WaitAndHideYourselfGroup()
	{
		// Hides the post message two seconds after completion.
		yield return new WaitForSeconds(2f);
        YourselfGroup.SetActive(false);
	}


	/// <summary>
	/// Selecting a bonus advances only bonus tutorials. The returned bool is ignored, so this path
	/// never completes a tutorial.
	/// </summary>
	public void OnBonusSelected()
	{
		if (!_isTutorialComplete)
		{
			if(IsBonusTutoral(_currentTutorial))
			{
				Tutorials[(int)_currentTutorial].ShowNextStep();
			}
		}
	} 


	/// <summary>
	/// Finishing a bonus use advances bonus tutorials and can complete them.
	/// </summary>
	public void OnBonusUseEnded()
	{
		if (!_isTutorialComplete)
		{
			if (IsBonusTutoral(_currentTutorial))
			{
				if(Tutorials[(int)_currentTutorial].ShowNextStep())
				{
					YourselfGroup.SetActive(true);
					YourselfText.Text = LangManager.GetText(Tutorials[(int)_currentTutorial].PostMessage);
					YourselfText.Commit();
					StartCoroutine(WaitAndHideYourselfGroup());		
					_isTutorialComplete = true;
					BonusesController.Dragon.Show(true);
				
				}
			}
		}
	}

	public void OnBonuseUseStarted()
	{
	
	}


	/// <summary>
	/// Picking a target advances only the Hand tutorial, which can complete here as well as in
	/// OnBonusUseEnded.
	/// </summary>
	public void OnBonusTargetSelected()
	{
		if (!_isTutorialComplete)
		{
			if (_currentTutorial == FieldTutorialType.Hand)
			{
				if(Tutorials[(int)_currentTutorial].ShowNextStep())
				{
					YourselfGroup.SetActive(true);
					YourselfText.Text = LangManager.GetText(Tutorials[(int)_currentTutorial].PostMessage);
					YourselfText.Commit();
					StartCoroutine(WaitAndHideYourselfGroup());		
					_isTutorialComplete = true;
					BonusesController.Dragon.Show(true);
				}
			}
		}
	}


	/// <summary>
	/// Matches (season, level) exactly. Any other level, including later ones, gets None, so each
	/// tutorial appears only on its own level.
	/// </summary>
	private FieldTutorialType GetTurorialType(int season, int level)
	{
		
		TutorialLevelData data =  new TutorialLevelData(season,level);

		if(data == THREE_IN_LINE)
		{
			return FieldTutorialType.ThreeInLine;
		}else if(data == FOUR_IN_LINE)
		{
			return FieldTutorialType.FourInLine;
		}else if (data == BOMB)
		{
			return FieldTutorialType.Bomb;
		}else if (data == AMULET)
		{
			return FieldTutorialType.Amulet;
		}else if (data == ICE)
		{
			return FieldTutorialType.Ice;
		}else if (data == RUNE)
		{
			return FieldTutorialType.Rune;
		}else if (data == BONUS_TAIL)
		{
			return FieldTutorialType.Tail;
		}else if (data == BONUS_WAND)
		{
			return FieldTutorialType.Wand;
		}else if (data == BONUS_TORNADO)
		{
			return FieldTutorialType.Tornado;
		}else if (data == BONUS_HAND)
		{
			return FieldTutorialType.Hand;
		}else if (data == ROPE)
		{
			return FieldTutorialType.Rope;
		}else if (data == STONE)
		{
			return FieldTutorialType.Stone;
		}if (data == CSTONE)
		{
			return FieldTutorialType.CStone;
		}
		else if (data == LAVA)
		{
			return FieldTutorialType.Lava;
		}
		else if (data == BOSS)
		{
			return FieldTutorialType.Boss;
		}
		else if (data == SPIDER)
		{
			return FieldTutorialType.Spider;
		}


		return FieldTutorialType.None;
	}


	/// <summary>
	/// The four tutorials that teach a bonus and so switch BonusesController into tutorial mode.
	/// </summary>
	private bool IsBonusTutoral(FieldTutorialType type) 
	{
		return type == FieldTutorialType.Tail || type == FieldTutorialType.Wand || type == FieldTutorialType.Tornado || type == FieldTutorialType.Hand;  
	}
	

	public bool GetTutorialState()
	{
		return _isTutorialComplete;
	}

}

/// <summary>
/// Value key for a level, ordered by season first and then by level within the season: (0,10) &lt;
/// (1,0) &lt; (1,4).
/// </summary>
public struct TutorialLevelData
{
    public int Season;
    public int Level;

    public TutorialLevelData(int season, int level)
    {
        this.Season = season;
        this.Level = level;
    }

    public static bool operator ==(TutorialLevelData data1, TutorialLevelData data2)
    {
        return (data1.Level == data2.Level) && (data1.Season == data2.Season);
    }

    public static bool operator !=(TutorialLevelData data1, TutorialLevelData data2)
    {
        return (data1.Level != data2.Level) || (data1.Season != data2.Season);
    }

    public static bool operator >(TutorialLevelData data1, TutorialLevelData data2) 
    {
        if (data1.Season > data2.Season)
        {
            return true;
        }else
        {
            if (data1.Season == data2.Season)
            {
                if (data1.Level > data2.Level)
                {
                    return true;
                }else
                {
                    return false;
                }
            }else
            {
                return false;
            }
        }
    }

    public static bool operator <(TutorialLevelData data1, TutorialLevelData data2)
    {
        if (data1.Season < data2.Season)
        {
            return true;
        }
        else
        {
            if (data1.Season == data2.Season)
            {
                if (data1.Level < data2.Level)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Built from == and &gt;, so (1,4) &gt;= (1,4) and (1,5) &gt;= (1,4) are true, while (0,20)
    /// &gt;= (1,0) is false.
    /// </summary>
    public static bool operator >=(TutorialLevelData data1, TutorialLevelData data2)
    {
        if (data1 == data2)
        {
            return true;
        }else if(data1 > data2)
        {
            return true;
        }else
        {
            return false;
        }
    }

    public static bool operator <=(TutorialLevelData data1, TutorialLevelData data2)
    {
        if (data1 == data2)
        {
            return true;
        }
        else if (data1 < data2)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


}
