/*
 * Moves one pooled obstacle each frame according to the type that Spawn gives it. A Ballon drifts
 * upward and sideways at fixed per-second rates. Ball, Copter and BallonCopter follow a
 * Vector3.Slerp arc around a center point raised above the midpoint of two end points. A Ball runs
 * its arc once and then hands itself back through the delegate's OnNeedsReset, while the copter
 * types swap ends and restart their arc until something outside resets them. Pause and Resume
 * shift the arc's start time so that time spent paused does not count toward progress.
 */
using System.Collections;
using UnityEngine;

public class ObstacleController : MonoBehaviour
{
    /// <summary>
    /// Receives OnNeedsReset when a Ball arc ends or the 10-second timer fires; both paths call it
    /// directly, so it must be assigned before Spawn.
    /// </summary>
    private IObstacleDelegate _obstacleDelegate;
    /// <summary>
    /// Per-second drift rates used only by the Ballon branch of Update; Spawn sets both.
    /// </summary>
    private float _currentFloatingSidewardsFactor;
    private float _currentFloatingUpwardsFactor;
    private float _currentMaxX;
    private float _startTime;
    private float _pauseTime;
    /// <summary>
    /// Pivot of the arc; _startPosition and _endPosition below are the end points expressed
    /// relative to it, because Slerp rotates vectors about the origin.
    /// </summary>
    private Vector3 _centerPosition;
    private Vector3 _startPosition;
    private Vector3 _endPosition;
    /// <summary>
    /// Absolute end points of the current arc in world space; they are kept so the copter branches
    /// can rebuild the relative vectors when the arc flips.
    /// </summary>
    private Vector3 _destinationPosition;
    private Vector3 _sourcePosition;
    private ObstacleType _currentObstacleType;
    private ObstacleMovementDirection _currentObstacleMovementDirection;
    private Rigidbody2D _rigidbody2D;
    private float _movementSpeed = 1.0f;
    private float _minX = -2.75f;
    private float _maxX = 2.75f;
    private float _minY = 1.0f;
    private float _maxY = 1.0f;
    private float _duration = 1.0f;
    /// <summary>
    /// It is -1 while the current copter arc heads toward _maxX and 1 while it heads toward _minX;
    /// Update flips it each time an arc completes.
    /// </summary>
    private int _direction = -1;
    private Vector3 _floatingDirection = Vector3.right;
    private bool _isActive = true;
    private float kSpeedFactor = 3.0f;

    public IObstacleDelegate ObstacleDelegate
    {
        get
        {
            return _obstacleDelegate;
        }
        set
        {
            _obstacleDelegate = value;
        }
    }

    public ObstacleType CurrentObstacleType
    {
        get
        {
            return _currentObstacleType;
        }
    }

    public ObstacleMovementDirection CurrentObstacleMovementDirection
    {
        get
        {
            return _currentObstacleMovementDirection;
        }
        set
        {
            _currentObstacleMovementDirection = value;
        }
    }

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

    public float MinX
    {
        get
        {
            return _minX;
        }
        set
        {
            _minX = value;
        }
    }

    public float MaxX
    {
        get
        {
            return _maxX;
        }
        set
        {
            _maxX = value;
        }
    }

    public float MinY
    {
        get
        {
            return _minY;
        }
        set
        {
            _minY = value;
        }
    }

    public float MaxY
    {
        get
        {
            return _maxY;
        }
        set
        {
            _maxY = value;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Pause and Reset clear this flag, so position stops updating; Resume moves the arc's
        // start time on by the paused time, so the arc goes on from where it stopped.
        if (!_isActive)
        {
            return;
        }

        if (_currentObstacleType == ObstacleType.Ballon)
        {
            Vector3 newPosition = transform.position;
            // Scaling by deltaTime makes the drift independent of frame rate: with a sideways
            // factor of 1 and an upward factor of 1.4, two seconds move it 2 sideways and 2.8 up.
            newPosition += Vector3.up * _currentFloatingUpwardsFactor * Time.deltaTime;
            newPosition += _floatingDirection * _currentFloatingSidewardsFactor * Time.deltaTime;
            transform.position = newPosition;
        }
        else if (_currentObstacleType == ObstacleType.Ball)
        {
            // For arc types _movementSpeed holds the arc's duration in seconds (Spawn sets 3 or
            // 5), so progress runs from 0 to 1 over that time; Vector3.Slerp clamps progress, so a
            // late frame lands exactly on the end point.
            float elapsedTime = Time.time - _startTime;
            float progress = elapsedTime / _movementSpeed;
            // Subtracting the Slerp result mirrors the path through the center: with source (-a,
            // y) and destination (a, y), the ball sits at (a, y+1) at the start, rises above the
            // center halfway, and reaches (-a, y+1) at the end.
            Vector3 newPosition = _centerPosition - Vector3.Slerp(_startPosition, _endPosition, progress);
            transform.position = newPosition;

            if (progress >= 1.0f)
            {
                // The flag is cleared before the delegate call so that ResetAfterDelay, which
                // checks it, does not return the same obstacle a second time.
                _isActive = false;
                _obstacleDelegate.OnNeedsReset(this);
            }
        }
        else if (_currentObstacleType == ObstacleType.BallonCopter)
        {
            // The arc points are center plus the Slerp result. For endpoints x=±1.75 with the
            // center 2 units up, both vectors have length about 2.66, so the midpoint of the arc
            // dips about 0.66 below the straight line.
            float elapsedTime = Time.time - _startTime;
            float progress = elapsedTime / _movementSpeed;
            Vector3 newPosition = _centerPosition + Vector3.Slerp(_startPosition, _endPosition, progress);
            transform.position = newPosition;

            if (progress >= 1.0f)
            {
                if (_direction == 1)
                {
                    // At the end of an arc transform.position equals the destination, so reusing
                    // its y and z keeps each new arc at the same height as the one it replaces.
                    _sourcePosition = new Vector3(_minX, transform.position.y, transform.position.z);
                    _destinationPosition = new Vector3(_maxX, transform.position.y, transform.position.z);
                    _direction = -1;
                }
                else
                {
                    _sourcePosition = new Vector3(_maxX, transform.position.y, transform.position.z);
                    _destinationPosition = new Vector3(_minX, transform.position.y, transform.position.z);
                    _direction = 1;
                }

                // _centerPosition is not recomputed, so the new relative vectors are taken about
                // the same pivot; this works because only the two end points swap.
                _startPosition = _sourcePosition - _centerPosition;
                _endPosition = _destinationPosition - _centerPosition;
                // Restarting the clock sets progress back to 0; any time past 1.0 in the finishing
                // frame is discarded.
                _startTime = Time.time;
            }
        }
        else if (_currentObstacleType == ObstacleType.Copter)
        {
            // Behaves the same as the BallonCopter branch; the two differ only in the arc duration
            // that Spawn assigns.
            float elapsedTime = Time.time - _startTime;
            float progress = elapsedTime / _movementSpeed;
            Vector3 newPosition = _centerPosition + Vector3.Slerp(_startPosition, _endPosition, progress);
            transform.position = newPosition;

            if (progress >= 1.0f)
            {
                if (_direction == 1)
                {
                    _sourcePosition = new Vector3(_minX, transform.position.y, transform.position.z);
                    _destinationPosition = new Vector3(_maxX, transform.position.y, transform.position.z);
                    _direction = -1;
                }
                else
                {
                    _sourcePosition = new Vector3(_maxX, transform.position.y, transform.position.z);
                    _destinationPosition = new Vector3(_minX, transform.position.y, transform.position.z);
                    _direction = 1;
                }

                _startPosition = _sourcePosition - _centerPosition;
                _endPosition = _destinationPosition - _centerPosition;
                _startTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Gives Ballon and Ball a 10-second lifetime. If the obstacle has already been returned, or is
    /// paused at that moment, the flag is false and nothing happens.
    /// </summary>
    IEnumerator ResetAfterDelay()
    {
        yield return new WaitForSeconds(10.0f);

        if (_isActive)
        {
            _isActive = false;
            _obstacleDelegate.OnNeedsReset(this);
        }
    }

    /// <summary>
    /// Configures motion for the given type, places the object at spawnPosition and activates it.
    /// startPosition and endPosition are read only for Ball; for the copter types, MinX and MaxX
    /// must already be set.
    /// </summary>
    public void Spawn(ObstacleType obstacleType, ObstacleMovementDirection movementDirection, Vector3 spawnPosition, Vector3 startPosition = default(Vector3), Vector3 endPosition = default(Vector3))
    {
        _currentObstacleType = obstacleType;
        _rigidbody2D = gameObject.GetComponent<Rigidbody2D>();

        if (_rigidbody2D != null)
        {
            // Zero gravity and drag keep physics from pulling the body, because every branch
            // drives the transform directly.
            _rigidbody2D.mass = 0.1f;
            _rigidbody2D.gravityScale = 0.0f;
            _rigidbody2D.drag = 0.0f;
        }

        if (_currentObstacleType == ObstacleType.Ballon)
        {
            if (movementDirection == ObstacleMovementDirection.RightLeft)
            {
                _floatingDirection = Vector3.left;
            }
            else
            {
                _floatingDirection = Vector3.right;
            }

            _currentFloatingSidewardsFactor = _movementSpeed;
            // The float Random.Range is inclusive, so the upward rate falls anywhere from 0 to
            // twice the sideways rate.
            _currentFloatingUpwardsFactor = Random.Range(0.0f, _movementSpeed * 2.0f);
        }
        else if (_currentObstacleType == ObstacleType.Ball)
        {
            // From here on, _movementSpeed holds the arc duration in seconds rather than a speed.
            _movementSpeed = 3.0f;

            // The integer Random.Range excludes its upper bound, so the whole path is lowered by
            // 0, 1 or 2 units.
            int heightOffset = Random.Range(0, 3);
            _sourcePosition = startPosition - Vector3.up * heightOffset;
            _destinationPosition = endPosition - Vector3.up * heightOffset;
            _centerPosition = (_sourcePosition + _destinationPosition) * 0.5f + new Vector3(0.0f, 0.5f, 0.0f);
            _startPosition = _sourcePosition - _centerPosition;
            _endPosition = _destinationPosition - _centerPosition;
            _startTime = Time.time;
        }
        else if (_currentObstacleType == ObstacleType.BallonCopter)
        {
            _movementSpeed = 5.0f;

            if (movementDirection == ObstacleMovementDirection.RightLeft)
            {
                // The z value comes from the current transform rather than spawnPosition, so the
                // arc stays on the object's existing depth.
                _sourcePosition = new Vector3(_minX, spawnPosition.y, transform.position.z);
                _destinationPosition = new Vector3(_maxX, spawnPosition.y, transform.position.z);
                _direction = -1;
            }
            else
            {
                _sourcePosition = new Vector3(_maxX, spawnPosition.y, transform.position.z);
                _destinationPosition = new Vector3(_minX, spawnPosition.y, transform.position.z);
                _direction = 1;
            }

            // Raising the center 2 units above the midpoint makes the arc bend below the straight
            // line between the ends, as the Update example shows.
            _centerPosition = (_sourcePosition + _destinationPosition) * 0.5f + Vector3.up * 2.0f;
            _startPosition = _sourcePosition - _centerPosition;
            _endPosition = _destinationPosition - _centerPosition;
            _startTime = Time.time;
        }
        else if (_currentObstacleType == ObstacleType.Copter)
        {
            _movementSpeed = 3.0f;

            if (movementDirection == ObstacleMovementDirection.RightLeft)
            {
                _sourcePosition = new Vector3(_minX, spawnPosition.y, transform.position.z);
                _destinationPosition = new Vector3(_maxX, spawnPosition.y, transform.position.z);
                _direction = -1;
            }
            else
            {
                _sourcePosition = new Vector3(_maxX, spawnPosition.y, transform.position.z);
                _destinationPosition = new Vector3(_minX, spawnPosition.y, transform.position.z);
                _direction = 1;
            }

            _centerPosition = (_sourcePosition + _destinationPosition) * 0.5f + Vector3.up * 2.0f;
            _startPosition = _sourcePosition - _centerPosition;
            _endPosition = _destinationPosition - _centerPosition;
            _startTime = Time.time;
        }

        // For arc types this placement lasts only until the first Update, which moves the object
        // onto the arc point for the current progress.
        transform.position = spawnPosition;
        gameObject.SetActive(true);

        // Only these two types time out; copters keep looping until Reset is called.
        if (_currentObstacleType == ObstacleType.Ballon || _currentObstacleType == ObstacleType.Ball)
        {
            StartCoroutine(ResetAfterDelay());
        }

        // Update sees the flag only after every field above is set.
        _isActive = true;
    }

    /// <summary>
    /// Pause and Resume work as a pair. With a start time of 10, a pause at 12 and a resume at 15,
    /// the start time becomes 13, so elapsed time at 15 is still 2.
    /// </summary>
    public void Pause()
    {
        _isActive = false;
        _pauseTime = Time.time;
    }

    public void Resume()
    {
        _startTime += Time.time - _pauseTime;
        _isActive = true;
    }

    /// <summary>
    /// Deactivating the GameObject also stops its running coroutines, including a pending
    /// ResetAfterDelay, so a reused object does not inherit an old timer. Returning the object to
    /// the pool is left to the caller.
    /// </summary>
    public void Reset()
    {
        _isActive = false;
        transform.rotation = Quaternion.identity;
        transform.position = Vector3.zero;
        gameObject.SetActive(false);
    }
}
