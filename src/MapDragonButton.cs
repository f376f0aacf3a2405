/*
 * A dragon button with a speech bubble that animates once per app run. Init starts the cycle only
 * for the first caller while the static ReadyForShow flag is true. Update then keeps the bubble
 * hidden for MaxHideTime seconds, shows it with localized text for MaxShowTime seconds, hides it
 * and stops. Clicks on the dragon or the bubble are forwarded to OnDragonButtonPressed and hide
 * the bubble.
 */
using UnityEngine;

public class MapDragonButton : MonoBehaviour
{
    public GameObject Bubble;
    public TextMeshController MessageTextMesh;
    public int MaxShowTime = 3;
    public int MaxHideTime = 1;
    private float _timer;
    private bool _currentState;
    public tk2dUIItem DragonUI_Item;
    public tk2dUIItem BubbleUI_Item;
    public GameObject Parent;

    private bool _isAnimated;

    public System.Action<tk2dUIItem> OnDragonButtonPressed;

    /// <summary>
    /// Static, so it is shared by all instances. After the first Init it stays false, and later
    /// Init calls neither show nor animate.
    /// </summary>
    public static bool ReadyForShow = true;

    public void ChangeState(bool state)
    {
        Parent.SetActive(state);
    }

    public void Init()
    {
        if (ReadyForShow)
        {
            ShowBubble(false);
            _isAnimated = true;
        }
        ReadyForShow = false;
    }

    private void OnEnable()
    {
        DragonUI_Item.OnClickUIItem += OnClickUIItem;
        BubbleUI_Item.OnClickUIItem += OnClickUIItem;
    }

    private void OnDisable()
    {
        DragonUI_Item.OnClickUIItem -= OnClickUIItem;
        BubbleUI_Item.OnClickUIItem -= OnClickUIItem;
    }

    private void OnClickUIItem(tk2dUIItem obj)
    {
        if (this.OnDragonButtonPressed != null)
        {
            OnDragonButtonPressed(obj);
        }
        // Hiding resets the timer to the hidden phase. If the animation is still running, the
        // bubble reappears after another MaxHideTime seconds.
        ShowBubble(false);
    }

    void Update()
    {
        if (_isAnimated)
        {
            if (!_currentState)
            {
                // With the defaults 1 and 3, the bubble stays hidden for about one second, shows
                // for about three, then the animation ends.
                if (_timer < MaxHideTime)
                    _timer += Time.deltaTime;
                else
                    ShowBubble(true);
            }
            else
            {
                if (_timer < MaxShowTime)
                    _timer += Time.deltaTime;
                else
                {
                    ShowBubble(false);
                    StopAnimation();
                }
            }
        }
    }

    private void ShowBubble(bool enabled)
    {
        Bubble.SetActive(enabled);

        if (enabled)
        {
            MessageTextMesh.Text = LangManager.GetText(LangElement.ViralQuestDragonMessage);
            MessageTextMesh.Commit();
        }

        // Resetting the timer on every switch makes each phase count from zero.
        _timer = 0;
        _currentState = enabled;
    }

    private void StopAnimation()
    {
        _isAnimated = false;
    }
}
