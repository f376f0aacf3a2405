/*
 * Drives a step-by-step hint on the mode selection screen. At screen start it shows hint step 0
 * for the first mode not yet completed, checked in the order normal, jar, time. Choosing that mode
 * replaces step 0 with step 1 and its start text, and pressing play hides every hint group. Each
 * mode has a pair of parallel arrays (groups and tips) indexed by step, so entries 0 and 1 must
 * exist for each mode.
 */
using UnityEngine;


public class BaseModeTutorialController : MonoBehaviour
{
    public GameObject[] NormalModeGroups;
    public TextMeshController[] NormalModeTips;

    public GameObject[] JarModeGroups;
    public TextMeshController[] JarModeTips;

    public GameObject[] TimeModeGroups;
    public TextMeshController[] TimeModeTips;

    /// <summary>
    /// Returns true only when a hint was opened. Because the checks are chained with else, at most
    /// one mode gets a hint. For example, if normal is done and jar is not, only the jar step 0
    /// hint is shown and the method returns true.
    /// </summary>
    public bool OnModeSelectionStart()
    {
        var result = false;
        if (!UserDataHolder.IsNormalModeCompleted())
        {
            NormalModeGroups[0].SetActive(true);
            NormalModeTips[0].Text = LangManager.GetText(LangElement.TutorialMap2);
            NormalModeTips[0].Commit();
            result = true;
        }
        else if (!UserDataHolder.IsJarModeCompleted())
        {
            JarModeGroups[0].SetActive(true);
            JarModeTips[0].Text = LangManager.GetText(LangElement.TutorialMap2);
            JarModeTips[0].Commit();
            result = true;
        }
        else if (!UserDataHolder.IsTimeModeTutorialComplete())
        {
            TimeModeGroups[0].SetActive(true);
            TimeModeTips[0].Text = LangManager.GetText(LangElement.TutorialMap2);
            TimeModeTips[0].Commit();
            result = true;
        }
        return result;
    }

    public void OnNormalModeSelected()
    {
        // The completion check is repeated so that choosing an already finished mode leaves every
        // hint untouched.
        if (!UserDataHolder.IsNormalModeCompleted())
        {
            NormalModeGroups[0].SetActive(false);
            NormalModeGroups[1].SetActive(true);
            NormalModeTips[1].Text = LangManager.GetText(LangElement.TutorialMapStart);
            NormalModeTips[1].Commit();
        }
    }

    public void OnJarModeSelected()
    {
        if (!UserDataHolder.IsJarModeCompleted())
        {
            JarModeGroups[0].SetActive(false);
            JarModeGroups[1].SetActive(true);
            JarModeTips[1].Text = LangManager.GetText(LangElement.TutorialMapStart);
            JarModeTips[1].Commit();
        }
    }

    public void OnTimeModeSelected()
    {
        if (!UserDataHolder.IsTimeModeTutorialComplete())
        {
            TimeModeGroups[0].SetActive(false);
            TimeModeGroups[1].SetActive(true);
            TimeModeTips[1].Text = LangManager.GetText(LangElement.TutorialMapStart);
            TimeModeTips[1].Commit();
        }
    }

    public void OnPlayButtonPressed()
    {
        // The loop bound comes from NormalModeGroups alone, so the jar and time group arrays need
        // at least as many entries or the indexing throws.
        for (int i = 0; i < NormalModeGroups.Length; i++)
        {
            NormalModeGroups[i].SetActive(false);
            JarModeGroups[i].SetActive(false);
            TimeModeGroups[i].SetActive(false);
        }
    }
}
