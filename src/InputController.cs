/*
 * Turns horizontal swipes into steps sent to an input delegate. Each frame, if input is enabled
 * and no UI object is selected in the EventSystem, the first touch is sampled; movement of at
 * least the threshold since the last sample sends a direction of 1 or -1, and lifting the finger
 * sends a release. The start position moves to every sample, so a long swipe sends a series of
 * steps rather than one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputController : MonoBehaviour
{
    // PRIVATE MEMBERS

    private bool _isTouchDetected;
    /// <summary>
    /// Minimum horizontal movement, in screen pixels, between two samples before a step is sent;
    /// Start sets it to the same 5.
    /// </summary>
    private float kSwipeThreshold = 5f;
    private IInputDelegate _inputDelegate;

    private Vector2 _startPos;
    /// <summary>
    /// Holds -1, 0 or 1; movement to the right maps to -1 and to the left maps to 1.
    /// </summary>
    private int _direction;
    private bool _isInputEnabled = true;

    public IInputDelegate InputDelegate
    {
        get
        {
            return _inputDelegate;
        }

        set
        {
            _inputDelegate = value;
        }
    }

    // MONOBEHAVIOUR
    // Start is called before the first frame update
    void Start()
    {
        kSwipeThreshold = 5;
    }

    // Update is called once per frame
    void Update()
    {
        if (_isInputEnabled == false)
        {
            return;
        }

        // not sending input when control buttons are selected!
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            SwipeTouch();
        }
    }

    /// <summary>
    /// Mouse version of SwipeTouch: while button 0 is held, each frame compares x with the last
    /// sample; the movement check runs before the press check, so the press frame sends nothing.
    /// </summary>
    private void SwipeMouse()
    {
        if (_isTouchDetected == true)
        {
            var deltaPos = Input.mousePosition.x - _startPos.x;
            if (deltaPos >= kSwipeThreshold)
            {
                _direction = -1;
            }
            else if (deltaPos <= -1.0f * kSwipeThreshold)
            {
                _direction = 1;
            }
            else
            {
                _direction = 0;
            }

            if (_direction != 0)
            {
                _inputDelegate.HandleInput(true, false, _direction);
            }

            _startPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButtonDown(0))
        {
            _isTouchDetected = true;
            _startPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            _direction = 0;
        }

        if (Input.GetMouseButtonUp(0))
        {
            _isTouchDetected = false;
            _inputDelegate.HandleInput(false, true, 0);
            _startPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            _direction = 0;
        }
    }

    private void SwipeTouch()
    {
        // Only the first touch is read; other phases such as Stationary and Canceled change
        // nothing.
        if (Input.touchCount > 0)
        {
            Touch firstTouch = Input.GetTouch(0);
            switch (firstTouch.phase)
            {
                case TouchPhase.Began:
                    {
                        _isTouchDetected = true;
                        _startPos = firstTouch.position;
                        _direction = 0;
                        break;
                    }
                case TouchPhase.Moved:
                    {
                        // Delta is measured from the last sample, not from where the touch began.
                        // Example: start x 100, move to 108 gives 8, at least 5, so -1 is sent and
                        // the start becomes 108; a further move to 110 gives 2 and sends nothing.
                        var deltaPos = firstTouch.position.x - _startPos.x;
                        if (deltaPos >= kSwipeThreshold)
                        {
                            _direction = -1;
                        }
                        else if (deltaPos <= -1.0f * kSwipeThreshold)
                        {
                            _direction = 1;
                        }
                        else
                        {
                            _direction = 0;
                        }

                        if (_direction != 0)
                        {
                            // The delegate is called without a null check, so it must be assigned
                            // before touches arrive.
                            _inputDelegate.HandleInput(true, false, _direction);
                        }

                        _startPos = firstTouch.position;
                        break;
                    }
                case TouchPhase.Ended:
                    {
                        // A release is reported, with direction 0, only for a touch whose Began
                        // was seen.
                        if (_isTouchDetected == true)
                        {
                            _inputDelegate.HandleInput(false, true, 0);
                            _isTouchDetected = false;
                            _direction = 0;
                        }
                        break;
                    }
            }
        }
    }

    // PUBLIC METHODS

    public void EnableInput()
    {
        _isInputEnabled = true;
    }

    public void DisableInput()
    {
        _isInputEnabled = false;
    }

    public void Reset()
    {
    }
}
