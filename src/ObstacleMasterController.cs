/*
 * Runs obstacle spawning for one obstacle type at a time. It takes instances from ObstaclePool and
 * registers itself as each one's delegate, so finished obstacles come back through OnNeedsReset
 * and return to the pool. Ball and Ballon come from a repeating coroutine whose delay grows with
 * the number spawned, while the copter types are spawned once, one or two at a time, and then loop
 * by themselves. Pause, Resume and StopSpawning reach only the in-use pool objects of the current
 * type. StopSpawning also destroys everything the pool holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleMasterController : MonoBehaviour, IObstacleDelegate
{
    private float _movementSpeed = 1.0f;
    /// <summary>
    /// This wait applies once more than five obstacles have been counted; below that, the wait
    /// grows with the count.
    /// </summary>
    private float _delayBetweenObstacleSpawning = 3.0f;
    /// <summary>
    /// Gates spawning inside the coroutine; the loop itself keeps running while this is false.
    /// </summary>
    private bool _isActive;
    private bool _isObstacleSpawningInProgress;
    private ObstacleType _currentObstacleType;
    private GameLevel _currentLevel;
    /// <summary>
    /// Counts obstacles spawned since the last StopSpawning; OnNeedsReset does not lower it, so
    /// only StopSpawning sets it back to zero.
    /// </summary>
    private int _numberOfActiveObstacles;
    private Coroutine _spawnCoroutine;
	
    public GameLevel CurrentLevel
    {
        get
        {
            return _currentLevel;
        }
        set
        {
            _currentLevel = value;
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

    public ObstaclePool Pool;
    public float MinX = -1.75f;
    public float MaxX = 1.75f;
    public float MinY;
    public float MaxY = 3.0f;
    public Transform ObstacleInitialLeftPosition;
    public Transform ObstacleInitialRightPosition;
    public Transform ObstacleInitialUpPosition;
    public Transform ObstacleInitialDownPosition;

    // Use this for initialization
    void Start()
    {
    }
	
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Hides and deactivates the obstacle before handing it back, so the free list holds only
    /// inactive objects.
    /// </summary>
    void IObstacleDelegate.OnNeedsReset(ObstacleController obstacle)
    {
        obstacle.Reset();
        Pool.PutBack(obstacle.gameObject, obstacle.CurrentObstacleType);
    }

    IEnumerator Spawn()
    {
        ObstacleMovementDirection movementDirection = ObstacleMovementDirection.LeftRight;
        Vector3 spawnPosition = Vector3.zero;

        // The loop runs until StopSpawning clears this flag and stops it; while paused it keeps
        // waking up but spawns nothing.
        while (_isObstacleSpawningInProgress)
        {
            if (_isActive)
            {
                GameObject obstacleGameObject = Pool.GetObject(_currentObstacleType);

                if (_currentObstacleType == ObstacleType.Ballon)
                {
                    // The integer Random.Range excludes 3, so the result is enum value 1 or 2.
                    // Only LeftRight picks the left spawn point; any other value uses the right
                    // one.
                    movementDirection = (ObstacleMovementDirection)Random.Range(1, 3);

                    if (movementDirection == ObstacleMovementDirection.LeftRight)
                    {
                        spawnPosition = ObstacleInitialLeftPosition.position;
                    }
                    else
                    {
                        spawnPosition = ObstacleInitialRightPosition.position;
                    }

                    ObstacleController obstacleController = obstacleGameObject.GetComponent<ObstacleController>();
                    obstacleController.ObstacleDelegate = this;
                    obstacleController.Spawn(_currentObstacleType, movementDirection, spawnPosition);
                }
                else if (_currentObstacleType == ObstacleType.Ball)
                {
                    // Ball is always sent LeftRight, so it gets the left point as source and the
                    // right point as destination.
                    movementDirection = ObstacleMovementDirection.LeftRight;

                    if (movementDirection == ObstacleMovementDirection.LeftRight)
                    {
                        spawnPosition = ObstacleInitialLeftPosition.position;

                        ObstacleController obstacleController = obstacleGameObject.GetComponent<ObstacleController>();
                        obstacleController.ObstacleDelegate = this;
                        obstacleController.Spawn(_currentObstacleType, movementDirection, spawnPosition, ObstacleInitialLeftPosition.position, ObstacleInitialRightPosition.position);
                    }
                    else
                    {
                        spawnPosition = ObstacleInitialRightPosition.position;

                        ObstacleController obstacleController = obstacleGameObject.GetComponent<ObstacleController>();
                        obstacleController.ObstacleDelegate = this;
                        obstacleController.Spawn(_currentObstacleType, movementDirection, spawnPosition, ObstacleInitialRightPosition.position, ObstacleInitialLeftPosition.position);
                    }
                }

                _numberOfActiveObstacles ++;
            }

            if (_numberOfActiveObstacles > 5)
            {
                // The waits follow the count: after 1 to 5 spawns they are 0.5, 1.0, 1.5, 2.0 and
                // 2.5 seconds, and after that a fixed 3 seconds. While paused with a count of 0,
                // the wait is 0 seconds.
                yield return new WaitForSeconds(_delayBetweenObstacleSpawning);
            }
            else
            {
                yield return new WaitForSeconds(0.5f * _numberOfActiveObstacles);
            }
        }
    }

    /// <summary>
    /// MinX and MaxX are copied before Spawn because Spawn builds the copter's end points from
    /// them. A zero position puts the path at y=0 and sends the copter one of two random
    /// directions.
    /// </summary>
    private void SpawnCopter()
    {
        Vector3 position = Vector3.zero;
        GameObject obstacleGameObject = Pool.GetObject(_currentObstacleType);
        ObstacleMovementDirection movementDirection = (ObstacleMovementDirection)Random.Range(1, 3);
        ObstacleController obstacleController = obstacleGameObject.GetComponent<ObstacleController>();
        obstacleController.ObstacleDelegate = this;
        obstacleController.MinX = MinX;
        obstacleController.MaxX = MaxX;
        obstacleController.Spawn(_currentObstacleType, movementDirection, position);  
    }

    /// <summary>
    /// Spawns two copters at the up and down anchor points, moving in opposite directions.
    /// </summary>
    private void SpawnCopters()
    {
        GameObject obstacleGameObject1 = Pool.GetObject(_currentObstacleType);
        ObstacleController obstacleController1 = obstacleGameObject1.GetComponent<ObstacleController>();
        obstacleController1.ObstacleDelegate = this;
        obstacleController1.MinX = MinX;
        obstacleController1.MaxX = MaxX;
        obstacleController1.Spawn(_currentObstacleType, ObstacleMovementDirection.LeftRight, ObstacleInitialUpPosition.position);  

        GameObject obstacleGameObject2 = Pool.GetObject(_currentObstacleType);
        ObstacleController obstacleController2 = obstacleGameObject2.GetComponent<ObstacleController>();
        obstacleController2.ObstacleDelegate = this;
        obstacleController2.MinX = MinX;
        obstacleController2.MaxX = MaxX;
        obstacleController2.Spawn(_currentObstacleType, ObstacleMovementDirection.RightLeft, ObstacleInitialDownPosition.position);
    }

    /// <summary>
    /// Uses the same two-object pattern as SpawnCopters, for the BallonCopter type.
    /// </summary>
    private void SpawnBallonCopter()
    {
        GameObject obstacleGameObject1 = Pool.GetObject(_currentObstacleType);
        ObstacleController obstacleController1 = obstacleGameObject1.GetComponent<ObstacleController>();
        obstacleController1.ObstacleDelegate = this;
        obstacleController1.MinX = MinX;
        obstacleController1.MaxX = MaxX;
        obstacleController1.Spawn(_currentObstacleType, ObstacleMovementDirection.LeftRight, ObstacleInitialUpPosition.position);

        GameObject obstacleGameObject2 = Pool.GetObject(_currentObstacleType);
        ObstacleController obstacleController2 = obstacleGameObject2.GetComponent<ObstacleController>();
        obstacleController2.ObstacleDelegate = this;
        obstacleController2.MinX = MinX;
        obstacleController2.MaxX = MaxX;
        obstacleController2.Spawn(_currentObstacleType, ObstacleMovementDirection.RightLeft, ObstacleInitialDownPosition.position);
    }

    public void StartSpawning(ObstacleType obstacleType)
    {
        _currentObstacleType = obstacleType;

        if (_currentObstacleType == ObstacleType.Ball || _currentObstacleType == ObstacleType.Ballon)
        {
            // The flag must be true before StartCoroutine, because the coroutine runs right away
            // up to its first yield and exits at once if the flag is false. Since _isActive is set
            // only afterward, on a fresh start that first pass spawns nothing.
            _isObstacleSpawningInProgress = true;
            _spawnCoroutine = StartCoroutine(Spawn());
        }
        else if (_currentObstacleType == ObstacleType.BallonCopter)
        {
            SpawnBallonCopter();
        }
        else
        {
            // Above level 10 two copters appear instead of one; the same rule applies to any type
            // that is not Ball, Ballon or BallonCopter.
            if ((int)AppController.GetSharedInstance().GameState.CurrentGameLevel > 10)
            {
                SpawnCopters();
            }
            else
            {
                SpawnCopter();
            }
        }

        _isActive = true;
    }

    public void Pause()
    {
        _isActive = false;

        // Only objects of the current type are reached. The returned list is the pool's own list,
        // and it may be null if that type was never requested.
        List<GameObject> usedPoolObjects = Pool.GetUsedPoolObjects(_currentObstacleType);

        if (usedPoolObjects != null && usedPoolObjects.Count > 0)
        {
            foreach (GameObject poolObject in usedPoolObjects)
            {
                ObstacleController obstacleController = poolObject.GetComponent<ObstacleController>();

                if (obstacleController != null)
                {
                    obstacleController.Pause();
                }

                // The animator is looked up on children as well, so obstacles whose animation sits
                // on a child object still freeze.
                Animator poolObjectAnimator = poolObject.GetComponentInChildren<Animator>();

                if (poolObjectAnimator != null)
                {
                    poolObjectAnimator.enabled = false;
                }
            }
        }
    }

    public void Resume()
    {
        List<GameObject> usedPoolObjects = Pool.GetUsedPoolObjects(_currentObstacleType);

        if (usedPoolObjects != null && usedPoolObjects.Count > 0)
        {
            foreach (GameObject poolObject in usedPoolObjects)
            {
                ObstacleController obstacleController = poolObject.GetComponent<ObstacleController>();

                if (obstacleController != null)
                {
                    obstacleController.Resume();
                }

                Animator poolObjectAnimator = poolObject.GetComponentInChildren<Animator>();

                if (poolObjectAnimator != null)
                {
                    poolObjectAnimator.enabled = true;
                }
            }
        }

        // Spawning is turned back on only after the obstacles have resumed.
        _isActive = true;
    }

    public void StopSpawning()
    {
        _isActive = false;
        _isObstacleSpawningInProgress = false;

        if (_spawnCoroutine != null)
        {
            // Stopping the coroutine in addition to clearing the flag ends a wait that is already
            // under way.
            StopCoroutine(_spawnCoroutine);
        }

        List<GameObject> usedPoolObjects = Pool.GetUsedPoolObjects(_currentObstacleType);

        if (usedPoolObjects != null && usedPoolObjects.Count > 0)
        {
            foreach (GameObject poolObject in usedPoolObjects)
            {
                ObstacleController obstacleController = poolObject.GetComponent<ObstacleController>();

                if (obstacleController != null)
                {
                    // Only the current type's in-use obstacles are reset before ClearAll destroys
                    // the pooled objects of every type, so the next StartSpawning creates fresh
                    // instances.
                    obstacleController.Reset();
                }
            }
        }

        Pool.ClearAll();

        _numberOfActiveObstacles = 0;
    }
}
