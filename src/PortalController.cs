/*
 * Drives a portal's effects and button from a PortalState. Refresh stores the state and
 * RefreshPortal switches the two effect objects and the button to match; clicks are reported
 * through OnButtonPressed together with the stored state. Disabled hides all three, EnabledLocked
 * shows the locked effect, and EnabledUnlocked shows the active effect; both enabled states show
 * the button. A state outside these three cases leaves every object as it was.
 */
using System;
using UnityEngine;

public class PortalController : MonoBehaviour
{
    public event Action<PortalState> OnButtonPressed;

    public GameObject ActiveEffect;
    public GameObject ActiveLockedEffect;
    public GameObject ArrowObject;

    public tk2dUIItem Button;

    private PortalState _currentState;


    public void Refresh(int seasonIndex, PortalState state)
    {
        _currentState = state;
        RefreshPortal();
    }

    private void RefreshPortal()
    {
        switch (_currentState)
        {
            case PortalState.Disabled:
                ActiveEffect.SetActive(false);
                ActiveLockedEffect.SetActive(false);
                Button.gameObject.SetActive(false);
                break;
            case PortalState.EnabledLocked:
                ActiveEffect.SetActive(false);
                ActiveLockedEffect.SetActive(true);
                Button.gameObject.SetActive(true);
                break;
            case PortalState.EnabledUnlocked:
                ActiveEffect.SetActive(true);
                ActiveLockedEffect.SetActive(false);
                Button.gameObject.SetActive(true);
                break;
        }
    }

    private void OnEnable()
    {
        Button.OnClickUIItem += Button_OnClickUIItem;
    }

    private void OnDisable()
    {
        Button.OnClickUIItem -= Button_OnClickUIItem;
    }

    /// <summary>
    /// The state passed is the one stored by the last Refresh, so listeners can tell a click on a
    /// locked portal from a click on an unlocked one.
    /// </summary>
    private void Button_OnClickUIItem(tk2dUIItem obj)
    {
        if (OnButtonPressed != null)
        {
            OnButtonPressed(_currentState);
        }
    }
}
