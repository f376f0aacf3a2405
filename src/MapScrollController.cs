using UnityEngine;

/// <summary>
/// Class allow to handle mouse drag of game object on map.
/// </summary>
public class MapScrollController : MonoBehaviour
{
    #region Consts

    /// <summary>
    /// Multiplies the release momentum; it is also the decay rate of that momentum, so raising it
    /// both flings further and stops faster.
    /// </summary>
    private const float ADD_SPEED_FACTOR = 2f;

    private const float LOW_PANEL_HEIGHT = 121f;

    #endregion

    #region Declarations

    #region Public

    public Transform MainTransform;

    /// <summary>
    /// Reference to camera for calculate screen extents.
    /// </summary>
    public tk2dCamera tk2dMainCamera;

    #endregion

    #region Private

    /// <summary>
    /// Indicate if we catch drag.
    /// </summary>
    private bool _isDrag;

    private Vector3 _prevMousePosition;

    private Vector3 _deltaMousePosition;

    private float _additionalSpeed;

    /// <summary>
    /// Converts a normalized screen delta (0..1 of screen height) into map units; a drag across the
    /// full screen height moves the map 1200 units.
    /// </summary>
    private float _scrollFactor = 1200f;

    /// <summary>
    /// Time-weighted sum of recent drag deltas, decayed each frame, so only the last moments of a
    /// drag set the fling speed.
    /// </summary>
    private Vector3 _deltaChange;

    private Vector3 _lastActiveButtonPostiton;

    private bool _isTutorialMode;

    #endregion

    #endregion // declarations

    #region Unity Interface methods

    /// <summary>
    /// Call when class initialize.
    /// </summary>
    private void Start()
    {
        // Runs before any button has called ChangePrevPostition in this frame, so on first visit
        // with no saved position it may leave the map where it is.
        GoToDefaultPosition();
    }


    /// <summary>
    /// Called when controller turn off.
    /// </summary>
    private void OnDisable()
    {
        // Saves the scroll so GoToDefaultPosition restores it; a saved position of exactly zero
        // counts as "nothing saved".
        UserDataHolder.PreviousMapPosition = MainTransform.localPosition;
    }


    /// <summary>
    /// Called each frame.
    /// </summary>
    private void Update()
    {
        #region Mouse handling

        // on mouse down
        if (Input.GetMouseButtonDown(0))
        {
            // Normalized to 0..1 so drag speed does not depend on screen resolution.
            Vector3 touchPosition = RecalculateMousePosition();

            // Starting a drag clears leftover momentum and accumulated deltas, so a tap stops a
            // fling in progress.
            if (IsCanStartDrag(touchPosition))
            {
                _prevMousePosition = touchPosition;
                _isDrag = true;
                _additionalSpeed = 0f;
                _deltaChange = Vector3.zero;
            }
        }

        // on mouse up
        if (Input.GetMouseButtonUp(0))
        {
            // when current drag turned off we calculate additional speed which depend on last mouse speed
            if (_isDrag)
            {
                // Example: a _deltaChange.y of 0.01 gives 0.01 * 1200 * 2 = 24 units per frame of
                // initial fling.
                _additionalSpeed = _deltaChange.y * _scrollFactor * ADD_SPEED_FACTOR; // ADD_SPEED_FACTOR need for add additional speed after drag
            }

            _isDrag = false;
        }

        #endregion

        // While a popup is open or a tutorial runs, neither dragging nor momentum moves the map,
        // but the mouse events above are still tracked.
        if (IsCanDrag())
        {
            if (_isDrag)
            {
                Vector3 touchPosition = RecalculateMousePosition();

                // calculate delta mouse position for calculate mouse direction
                _deltaMousePosition = _prevMousePosition - touchPosition;
                _prevMousePosition = touchPosition;
                // Weighted by frame time so the fling speed is comparable across frame rates.
                _deltaChange += _deltaMousePosition * Time.deltaTime;

                // Only the vertical component moves the map; horizontal motion is ignored.
                Vector3 action = new Vector3(0f, _deltaMousePosition.y, 0f) * _scrollFactor;

                // Map y stays within [GetMaxHeight(), 0]; moving down clamps at the max-height
                // bound, moving up clamps at 0, and x is reset to 0 whenever clamped.
                if (_deltaMousePosition.y > 0f)
                {
                    if (MainTransform.localPosition.y - action.y > GetMaxHeight())
                    {
                        MainTransform.Translate(-action);
                    }
                    else
                    {
                        MainTransform.localPosition = new Vector3(0f, GetMaxHeight(), MainTransform.localPosition.z);
                    }
                }

                if (_deltaMousePosition.y < 0f)
                {
                    if (MainTransform.localPosition.y - action.y < 0f)
                    {
                        MainTransform.Translate(-action);
                    }
                    else
                    {
                        MainTransform.localPosition = new Vector3(0f, 0f, MainTransform.localPosition.z);
                    }
                }

                // Decays accumulated motion while the finger holds still, so releasing after a
                // pause produces little or no fling.
                _deltaChange = Vector3.Lerp(_deltaChange, Vector3.zero, Time.deltaTime * 10f);
            }
            else
            {
                // after stop drag calculate diminishing additional speed
                if (Mathf.Abs(_additionalSpeed) > 0.1f)
                {
                    // Same bounds as dragging: y is clamped to [GetMaxHeight(), 0] while coasting.
                    if (_additionalSpeed > 0f)
                    {
                        if (MainTransform.localPosition.y - _additionalSpeed > GetMaxHeight())
                        {
                            MainTransform.localPosition -= new Vector3(0f, _additionalSpeed, 0f);
                        }
                        else
                        {
                            MainTransform.localPosition = new Vector3(0f, GetMaxHeight(), MainTransform.localPosition.z);
                        }
                    }

                    if (_additionalSpeed < 0f)
                    {
                        if (MainTransform.localPosition.y - _additionalSpeed < 0f)
                        {
                            MainTransform.localPosition -= new Vector3(0f, _additionalSpeed, 0f);
                        }
                        else
                        {
                            MainTransform.localPosition = new Vector3(0f, 0f, MainTransform.localPosition.z);
                        }
                    }

                    // diminishing additional speed
                    _additionalSpeed = Mathf.Lerp(_additionalSpeed, 0f, Time.deltaTime * ADD_SPEED_FACTOR);
                }
            }
        }
    }


    #endregion // UnityInterface

    #region Common methods

    /// <summary>
    /// Check if entry pint is valid for making drug gestures.
    /// </summary>
    /// <param name="mousePos">Mouse position to start drag</param>
    /// <returns>If it is possible</returns>
    private bool IsCanStartDrag(Vector3 mousePos)
    {
        // Touches in the lowest 10% of the screen cannot start a drag.
        if (mousePos.y > 0.1f)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Recalculate mouse/touch screen position according to screen resolution and device type.
    /// </summary>
    /// <returns></returns>
    private Vector3 RecalculateMousePosition()
    {
        return new Vector3(Input.mousePosition.x / Screen.width,  Input.mousePosition.y / Screen.height, 0f);
    }


    /// <summary>
    /// Check if it need to allow end user make game object move.
    /// </summary>
    /// <returns>If it is possible</returns>
    private bool IsCanDrag()
    {
        // The map is locked whenever any window is open or tutorial mode is on.
        return AppController.GetInstance().WindowsController.WindowsCount() == 0 && !_isTutorialMode; // because doesn't allow scrolling when active popup windows
    }



    #endregion

    private float GetMaxHeight()
    {
        // Negative bound for scroll; a taller visible area (larger extents height) lets the map
        // scroll less far.
        return -2360 + tk2dMainCamera.ScreenExtents.height;
    }

    public void ChangePrevPostition(Vector3 lastActiveButtonPostition)
    {
        // Only read by GoToDefaultPosition, so it must be set before that is called to take
        // effect.
        _lastActiveButtonPostiton = lastActiveButtonPostition;
    }

    /// <summary>
    /// Moving visible part of map to where we where at last time.
    /// If this the first time we calulate new position to move next checkpoint button in visible zone 
    /// </summary>
    public void GoToDefaultPosition()
    {
        // A saved position wins over centering on the last active button.
        if (UserDataHolder.PreviousMapPosition != Vector3.zero)
        {
            MainTransform.localPosition = UserDataHolder.PreviousMapPosition;
        }
        else
        {
            if (_lastActiveButtonPostiton != Vector3.zero)
            {
                // Centers the button vertically on screen; the result is then clamped to
                // [GetMaxHeight(), 0].
                Vector3 localPosition = new Vector3(0f, -_lastActiveButtonPostiton.y + tk2dMainCamera.ScreenExtents.height / 2, MainTransform.localPosition.z);
            
                if (localPosition.y < GetMaxHeight())
                {
                    MainTransform.localPosition = new Vector3(0f, GetMaxHeight(), MainTransform.localPosition.z);
                }
                else if (localPosition.y < 0f)
                {
                    MainTransform.localPosition = new Vector3(0f, localPosition.y, MainTransform.localPosition.z);
                }
                else
                {
                    MainTransform.localPosition = new Vector3(0f, 0f, MainTransform.localPosition.z);
                }
            }
        }   
    }

    public void OnTutorialModeStart()
    {
        // Blocks dragging and momentum until OnTutorialModeEnd is called.
        _isTutorialMode = true;
    }

    public void OnTutorialModeEnd()
    {
        _isTutorialMode = false;
    }
}
