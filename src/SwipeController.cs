/*
 * Turns a horizontal drag by mouse or first touch into a season change on the map, optionally
 * sliding the previous or next button along with the drag. Each frame, Update merges mouse and
 * touch input into one phase and position and ignores input while any window is open. Began
 * records the start, Moved offsets a button by the fraction of minSwipeDist covered, and Ended or
 * a full-distance move runs the swipe check. A swipe must finish within maxSwipeTime and cover
 * minSwipeDist, with each check skipped when its limit is zero or less. It then calls
 * IncreaseSeason or DecreaseSeason according to direction and resets the buttons.
 */
using UnityEngine;

public class SwipeController : MonoBehaviour 
{
    public MapGUIController mapGUIController;
    public tk2dUIItem PrevButton;
    public tk2dUIItem NextButton;
    public bool moveButons = false;
    public float buttonMoveDelta = 30.0f;
    private float startTime;
    private Vector3 startPos;
    private bool couldBeSwipe;
    public float comfortZone = 0;
    public float minSwipeDist = 0;
    public float maxSwipeTime = 0;

    private bool mouseDown;
    private bool touchEnded;
    private Vector3 lastTouchPos;

    private float buttonMovePercent;
    private float lastSwipeDist = 0;
    private Vector3 prevButtonStartPos;
    private Vector3 nextButtonStartPos;
    private bool swipeStart;

	// Use this for initialization
	void Start () 
	{
        if (comfortZone <= 0)
            comfortZone = Screen.width;

        // Resting positions that the buttons snap back to when there is no input or after a swipe.
        prevButtonStartPos = PrevButton.transform.localPosition;
        nextButtonStartPos = NextButton.transform.localPosition;
	}

	// Update is called once per frame
	void Update () 
    {
        if (AppController.GetInstance().WindowsController.WindowsCount() > 0)
            return;

        bool isTouch = false;
        TouchPhase phase = TouchPhase.Stationary;
        Vector3 pos = Vector3.zero;

        // mouseDown turns the held button into Began on the first frame, Moved on every later held
        // frame even without motion, and Ended on the first frame after release.
        if (Input.GetMouseButton(0))
        {
            isTouch = true;
            if (!mouseDown)
            {
                mouseDown = true;
                phase = TouchPhase.Began;
            }
            else
            {
                phase = TouchPhase.Moved;
            }
            pos = Input.mousePosition;
        }
        else if (mouseDown)
        {
            isTouch = true;
            phase = TouchPhase.Ended;
            pos = Input.mousePosition;
            mouseDown = false;
        }
        // Touch is read after the mouse and overrides its phase and position while a finger is
        // down. touchEnded starts false, so the first frame with no touch reports a synthetic
        // Ended at the last touch position and the Ended case then sets touchEnded; later frames
        // without touch report nothing.
        if (Input.touchCount > 0)
        {
            isTouch = true;
            touchEnded = false;
            Touch touch = Input.touches[0];
            pos = touch.position;
            lastTouchPos = new Vector3(pos.x, pos.y, pos.z);
            phase = touch.phase;
        }
        else if (!touchEnded)
        {
            isTouch = true;
            pos = lastTouchPos;
            phase = TouchPhase.Ended;
        }

        bool endSwipe = false;

        if (isTouch)
        {
            switch (phase)
            {
                case TouchPhase.Began:
                    // A new press re-arms the swipe and clears the button-offset tracking.
                    couldBeSwipe = true;
                    lastSwipeDist = 0;
                    startPos = pos;
                    startTime = Time.time;
                    swipeStart = false;
                    break;
                case TouchPhase.Moved:
                    // Button tracking runs only until the drag reaches minSwipeDist and only with
                    // moveButons set, so with moveButons off a swipe can complete only on release.
                    if (couldBeSwipe && !swipeStart && moveButons)
                    {
                        float currentSwipeDist = (new Vector3(pos.x,0,0) - new Vector3(startPos.x,0,0)).magnitude;
                        // With moveButons set, a drag to the right (positive x) gives dir -1,
                        // which selects NextButton here and IncreaseSeason at the end; a drag to
                        // the left selects PrevButton and DecreaseSeason. Mathf.Sign(0) is 1.
                        float dir = Mathf.Sign(pos.x - startPos.x) * (moveButons ? -1 : +1);;
                        if (minSwipeDist > 0 && currentSwipeDist != lastSwipeDist)
                        {
                            lastSwipeDist = currentSwipeDist;
                            // Buttons movement
                            float percent = currentSwipeDist * 100f / minSwipeDist;

                            // Reaching the full distance caps the percentage and ends the swipe in
                            // this same frame, without waiting for release.
                            if (percent >= 100)
                            {
                                percent = 100;
                                swipeStart = true;
                                endSwipe = true;
                            }
                            else
                            {
                                endSwipe = false;
                                swipeStart = false;
                            }
                            if (percent < 0)
                                percent = 0;

                            tk2dUIItem btn = dir < 0 ? NextButton : PrevButton;
                            Vector3 buttonStartPos = dir < 0 ? nextButtonStartPos : prevButtonStartPos;

                            if (moveButons)
                            {
                                btn.transform.localPosition = new Vector3(
                                    buttonStartPos.x - percent * buttonMoveDelta * dir / 100,
                                    btn.transform.localPosition.y,
                                    btn.transform.localPosition.z);
                            }
                        }
                    }
                    break;
                case TouchPhase.Stationary:
                    // Only a touch reports Stationary, because a held mouse reports Moved each
                    // frame; when a time limit is set, a finger that stops moving cancels the
                    // swipe.
                    if (maxSwipeTime > 0)
                    {
                        couldBeSwipe = false;
                        touchEnded = true;
                    }
                    break;
                case TouchPhase.Ended:
                    // A release always runs the swipe check below, whatever distance was covered.
                    touchEnded = true;
                    swipeStart = true;
                    endSwipe = true;
                    break;
            }
        }
        else
        {
            // With no input this frame, both buttons snap back to their resting positions.
            NextButton.transform.localPosition = nextButtonStartPos;
            PrevButton.transform.localPosition = prevButtonStartPos;
        }

        if (swipeStart && endSwipe)
        {
            // Time and distance are measured from the Began frame, and only the x component counts
            // toward the distance.
            float swipeTime = Time.time - startTime;
            float dist = (new Vector3(pos.x, 0, 0) - new Vector3(startPos.x, 0, 0)).magnitude;

            if (couldBeSwipe)
            {
                if (maxSwipeTime <= 0 || swipeTime <= maxSwipeTime)
                {
                    if (minSwipeDist <= 0 || dist >= minSwipeDist)
                    {
                        float dir = Mathf.Sign(pos.x - startPos.x) * (moveButons ? -1 : +1);

                        NextButton.transform.localPosition = nextButtonStartPos;
                        PrevButton.transform.localPosition = prevButtonStartPos;

                        if (dir < 0)
                            mapGUIController.IncreaseSeason(null);
                        else
                            mapGUIController.DecreaseSeason(null);
                        // Disarming keeps one drag from changing the season twice, for example
                        // when release follows a full-distance Moved frame.
                        couldBeSwipe = false;
                    }
                }
            }
        }
	}
}
