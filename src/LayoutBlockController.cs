/*
 * Moves a block back and forth along one axis, between MinX and MaxX or MinY and MaxY, while it is
 * active and IsMoving is set. Each frame steps the position by MovementSpeed times 1.25 per second
 * in the current direction, then flips the direction once a bound is reached. Show and Resume
 * start movement, and Pause and Hide stop it; none of them changes the GameObject's visibility.
 */
using UnityEngine;

public class LayoutBlockController : MonoBehaviour
{
    // PRIVATE MEMBERS

    private bool _isActive;
    private float _movementSpeed = 1.0f;
    /// <summary>
    /// Starts at -1, so a moving block first heads left or down.
    /// </summary>
    private int _direction = -1;
    /// <summary>
    /// Example: MovementSpeed 1 gives 1.25 units per second; heading left from x 0, the block
    /// reaches MinX -2.75 after 2.2 seconds.
    /// </summary>
    private float kSpeedFactor = 1.25f;

    // PUBLIC MEMBERS

    public bool IsMoving;
    public LayoutBlockMovementDirection MovementDirection;
    public float MinX = -2.75f;
    public float MaxX = 2.75f;
    public float MinY = 1.0f;
    public float MaxY = 1.0f;

    public float MovementSpeed
    {
        get
        {
            return _movementSpeed;
        }
        set
        {
            _movementSpeed = value;
        }
    }

    // MONOBEHAVIOUR

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (_isActive == false)
        {
            return;
        }

        if (IsMoving == true)
        {
            var position = this.transform.position;
            if (MovementDirection == LayoutBlockMovementDirection.LeftRight)
            {
                // The bound is checked after stepping, and the new position is kept even past the
                // bound, so the block can overshoot by one frame's step before turning back.
                position += Vector3.right * _movementSpeed * kSpeedFactor * _direction * Time.deltaTime;
                if (position.x <= MinX)
                {
                    _direction = 1;
                }
                else if (position.x >= MaxX)
                {
                    _direction = -1;
                }
            }
            else if (MovementDirection == LayoutBlockMovementDirection.UpDown)
            {
                position += Vector3.up * _movementSpeed * kSpeedFactor * _direction * Time.deltaTime;
                if (position.y <= MinY)
                {
                    _direction = 1;
                }
                else if (position.y >= MaxY)
                {
                    _direction = -1;
                }
            }

            this.transform.position = position;
        }
    }

    // PUBLIC METHODS

    public void Show()
    {
        _isActive = true;
    }

    public void Pause()
    {
        _isActive = false;
    }

    public void Resume()
    {
        _isActive = true;
    }

    /// <summary>
    /// Like Pause, this only stops movement; the GameObject stays active.
    /// </summary>
    public void Hide()
    {
        _isActive = false;
    }
}
