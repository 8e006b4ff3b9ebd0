/*
 * Turns touch swipes and arrow keys into a single InputDirection. GameController calls Tick from
 * Update, which reads the first touch through UpdateTouchV2 and then the arrow keys. After its
 * FixedUpdate ticks, GameController clears the direction with ResetInputDirection, so other
 * controllers read GetCurrentInputDirection in between. swipeLock allows one swipe per touch: it
 * is set when a swipe is recognised or while the level is paused, and cleared when a touch begins
 * or ends.
 */
using UnityEngine;

public class InputController : Singleton<InputController>
{
    protected InputController() 
    {
    }

    private Vector2             startPos;
    private Vector2             touchStartPosition      = Vector2.zero;
    private bool                swipeLock;
    /// <summary>
    /// Pixel distances used by UpdateTouch; UpdateTouchV2 classifies swipes by direction only.
    /// </summary>
    private float               swipeStrafeLimit        = 70f; // mobile controls
    private float               swipeUpdownLimit        = 70f;
    private bool                isTouching              = false;
    private InputDirection      currentInputDirection;

    private Vector2             firstPressPos;
    private Vector2             secondPressPos;
    private Vector2             currentSwipe;
    public float              minSwipeDistY = 100.0f;
    public float              minSwipeDistX = 100.0f;

    /// <summary>
    /// Resets all swipe state; GameController.Start calls it once during startup.
    /// </summary>
    public void Init ()
    {
        touchStartPosition      = Vector2.zero;
        currentInputDirection   = InputDirection.Null;
        swipeLock               = false;
        isTouching              = false;
    }

    public InputDirection GetCurrentInputDirection ()
    {
        return currentInputDirection;
    }

    public void SetInputReady (bool ready)
    {

    }

    public void Tick ()
    {
        // A paused level locks swiping, so a drag already in progress is ignored; the next touch
        // Began clears the lock.
        if (Singleton<LevelController>.Instance.IsLevelPaused())
        {
            swipeLock = true;
        }
        // Keys are read after touch, so a key press in the same frame overrides a swipe.
        UpdateTouchV2();
        UpdateKey();
    }

    public void ResetInputDirection ()
    {
        currentInputDirection = InputDirection.Null;
    }

    public bool ReturnIsTouching ()
    {
        return isTouching;
    }

    void UpdateTouchV2 ()
    {
        if(Input.touches.Length > 0)
        {
            // Only the first touch is tracked; any further fingers are ignored.
            Touch myTouch = Input.GetTouch(0);

            if (myTouch.phase == TouchPhase.Began)
            {
                firstPressPos = new Vector2(myTouch.position.x, myTouch.position.y);
                isTouching = true;
                swipeLock = false;
            }

            if (myTouch.phase == TouchPhase.Moved && !swipeLock)
            {
                secondPressPos = new Vector2(myTouch.position.x, myTouch.position.y);
                // The swipe is measured from where the touch began, so a move of any distance
                // counts.
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
                // After normalising, vertical needs |x| under 0.5 and horizontal needs |y| under
                // 0.75. On a unit vector these bands never overlap. A diagonal such as (0.6, 0.8)
                // fits neither, leaves swipeLock false, and keeps being re-measured as the finger
                // moves.
                currentSwipe.Normalize();



                //Up Swipe
                if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    currentInputDirection = InputDirection.Up;
                    swipeLock = true;
                }
                //Down Swipe
                if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    currentInputDirection = InputDirection.Down;
                    swipeLock = true;
                }

                //Left Swipe
                if (currentSwipe.x < 0 && currentSwipe.y > -0.75f && currentSwipe.y < 0.75f)
                {
                    currentInputDirection = InputDirection.Left;
                    swipeLock = true;
                }
                //Right Swipe
                if (currentSwipe.x > 0 && currentSwipe.y > -0.75f && currentSwipe.y < 0.75f)
                {
                    currentInputDirection = InputDirection.Right;
                    swipeLock = true;
                }
            }

            // Ending the touch releases the lock for the next touch and clears the flag reported
            // by ReturnIsTouching.
            if(myTouch.phase == TouchPhase.Ended)
            {
                isTouching = false;
                swipeLock = false;
            }
        }
    }

    /// <summary>
    /// Threshold-based swipe reading: a drag counts once it moves more than the vertical or
    /// horizontal limit from touchStartPosition, which then moves to the current point. The two
    /// axes are tested separately, so a diagonal past both limits ends as Left or Right.
    /// </summary>
    void UpdateTouch ()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            switch (touch.phase)
            {
            case TouchPhase.Began:
                touchStartPosition = touch.position;
                isTouching = true;
                swipeLock = false;
                break;
                
            case TouchPhase.Moved:
                if (swipeLock)
                {
                    // This return leaves the whole method, not just the switch.
                    return;
                }
                if ((touch.position.y - touchStartPosition.y) > swipeUpdownLimit)
                {
                    currentInputDirection = InputDirection.Up;
                    touchStartPosition = touch.position;
                    swipeLock = true;
                }
                else if ((touch.position.y - touchStartPosition.y) < -swipeUpdownLimit)
                {
                    currentInputDirection = InputDirection.Down;
                    touchStartPosition = touch.position;
                    swipeLock = true;
                }
                
                if ((touch.position.x - touchStartPosition.x) > swipeStrafeLimit)
                {
                    currentInputDirection = InputDirection.Right;
                    touchStartPosition = touch.position;
                    swipeLock = true;
                }
                else if ((touch.position.x - touchStartPosition.x) < -swipeStrafeLimit)
                {
                    currentInputDirection = InputDirection.Left;
                    touchStartPosition = touch.position;
                    swipeLock = true;
                }
                break;
                
            case TouchPhase.Ended:
                touchStartPosition = touch.position;
                isTouching = false;
                swipeLock = false;
                break;
            }
        }
        else
        {
            // With no touch at all, the lock and the touching flag are both cleared.
            swipeLock = false;
            isTouching = false;
        }
    }

    void UpdateKey ()
    {
        // Every key is checked in turn, so if several are pressed in the same frame, the last
        // match in the order right, left, up, down wins.
        if (Input.GetKeyDown("right"))
        {
            currentInputDirection = InputDirection.Right;
        }
        if (Input.GetKeyDown("left"))
        {
            currentInputDirection = InputDirection.Left;
        }
        if (Input.GetKeyDown("up"))
        {
            currentInputDirection = InputDirection.Up;
        }
        if (Input.GetKeyDown("down"))
        {
            currentInputDirection = InputDirection.Down;
        }
    }
}
