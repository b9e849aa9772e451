using UnityEngine;

public class ObstacleController1 : MonoBehaviour
{
	private float _movementSpeed = 1f;
	/// <summary>
	/// Starts at -1, so the first motion is leftward.
	/// </summary>
	private int _direction = -1;
	private bool _isAnimating = true;
	private float kSpeedFactor = 3f;

	public float MovementSpeed { 	get { return _movementSpeed; }
																set { _movementSpeed = value; }
																}

	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (_isAnimating)
		{
			Vector3 position = transform.position;
			// At speed 1 the obstacle travels 3 units per second, independent of frame rate.
			position += Vector3.right * _movementSpeed * kSpeedFactor * _direction * Time.deltaTime;
			transform.position = position;

			// Edges are checked after the move, so one frame's step can carry it past ±2.75 before
			// it turns back.
			if (position.x <= -2.75f)
			{
				_direction = 1;
			}
			else if (position.x >= 2.75f)
			{
				_direction = -1;
			}
		}
	}

	public void Show()
	{
		// Make the object visible
		gameObject.SetActive(true);
	}

	public void Animate()
	{
		// Start the animation
		_isAnimating = true;
	}

	public void Pause()
	{
		// Pause the animation
		_isAnimating = false;
	}

	public void Resume()
	{
		// Resume the animation
		_isAnimating = true;
	}

	public void Stop()
	{
		// Stop the animation
		_isAnimating = false;
	}

	public void Hide()
	{
		// Make the object invisible
		gameObject.SetActive(false);
	}
}
