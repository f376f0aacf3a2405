/*
 * Picks which map tutorial step to show and later clears it. Init checks three modes in a fixed
 * order: normal mode, then jar mode, then the time mode tutorial. The first unfinished one shows
 * the pointer group, sets the localized tip text and freezes map scrolling. OnCheckpointSelected
 * reverses that display once a checkpoint is picked, unfreezing the map through
 * MapScrollController.OnTutorialModeEnd. Every scene reference is null-checked, so any of them may
 * be left unassigned without an exception.
 */
using UnityEngine;

public class MapTutorialsController : BaseModeTutorialController
{
    public TextMeshController SelectCheckPointTip;
    public GameObject SelectCheckpointGroup;

    public MapScrollController MapScrollController;

    /// <summary>
    /// Returns true when one of the three branches ran, so the caller can hold back later
    /// tutorials. When all three modes are complete, nothing is touched and false comes back.
    /// </summary>
    public bool Init()
    {
        bool isTutorialShown = false;

        // в первую очередь показываем туториал для обычного режима
        if (!UserDataHolder.IsNormalModeCompleted())
        {
            // активируем палочку
            if (SelectCheckpointGroup != null)
            {
                SelectCheckpointGroup.SetActive(true);
            }

            // выставляем флаг, чтобы не показывались последующие туторы
            isTutorialShown = true;

            if (MapScrollController != null)
            {
                // Tutorial mode makes MapScrollController.IsCanDrag return false. That stops both
                // finger dragging and leftover inertial scrolling until OnTutorialModeEnd is
                // called.
                MapScrollController.OnTutorialModeStart();
            }

            if (SelectCheckPointTip != null)
            {
                SelectCheckPointTip.Text = LangManager.GetText(LangElement.TutorialMap1);
            }

            if (SelectCheckPointTip != null)
            {
                SelectCheckPointTip.Commit();
            }
        }
        else if (!UserDataHolder.IsJarModeCompleted())
        {
            // активируем палочку
            if (SelectCheckpointGroup != null)
            {
                SelectCheckpointGroup.SetActive(true);
            }

            // выставляем флаг, чтобы не показывались последующие туторы
            isTutorialShown = true;

            if (MapScrollController != null)
            {
                MapScrollController.OnTutorialModeStart();
            }

            if (SelectCheckPointTip != null)
            {
                // Only the localized entry differs between the three branches; the pointer and
                // scroll-lock steps are identical.
                SelectCheckPointTip.Text = LangManager.GetText(LangElement.TutorialMap4);
            }

            if (SelectCheckPointTip != null)
            {
                SelectCheckPointTip.Commit();
            }
        }
        else if (!UserDataHolder.IsTimeModeTutorialComplete())
        {
            // активируем палочку
            if (SelectCheckpointGroup != null)
            {
                SelectCheckpointGroup.SetActive(true);
            }

            // выставляем флаг, чтобы не показывались последующие туторы
            isTutorialShown = true;

            if (MapScrollController != null)
            {
                MapScrollController.OnTutorialModeStart();
            }

            if (SelectCheckPointTip != null)
            {
                SelectCheckPointTip.Text = LangManager.GetText(LangElement.TutorialMap6);
            }

            if (SelectCheckPointTip != null)
            {
                SelectCheckPointTip.Commit();
            }
        }
        return isTutorialShown;
    }

    /// <summary>
    /// The first branch tests the selection tutorial rather than normal mode completion. Only that
    /// branch records progress, while the jar and time branches just hide the pointer and unlock
    /// scrolling.
    /// </summary>
    public void OnCheckpointSelected()
    {
        // режим уровня еще не проходился
        if (!UserDataHolder.IsSelectionTutorialComplete())
        {
            // если выбрали уровень, то отключаем палочку и продолжаем туториал
            if (SelectCheckpointGroup != null)
            {
                SelectCheckpointGroup.SetActive(false);
            }

            // Once reported, later calls skip this branch and fall through to the jar and time
            // mode checks.
            UserDataHolder.ReportSelectionTutorialCompleted();

            if (MapScrollController != null)
            {
                MapScrollController.OnTutorialModeEnd();
            }
        }
        else if (!UserDataHolder.IsJarModeCompleted())
        {
            // если выбрали уровень, то отключаем палочку и продолжаем туториал
            if (SelectCheckpointGroup != null)
            {
                SelectCheckpointGroup.SetActive(false);
            }

            if (MapScrollController != null)
            {
                MapScrollController.OnTutorialModeEnd();
            }            
        }
        else if (!UserDataHolder.IsTimeModeTutorialComplete())
        {
            // если выбрали уровень, то отключаем палочку
            if (SelectCheckpointGroup != null)
            {
                SelectCheckpointGroup.SetActive(false);
            }

            if (MapScrollController != null)
            {
                MapScrollController.OnTutorialModeEnd();
            }            
        }
    }
}
