/*
 * Drives one pooled projectile through a shot. Spawn places it and clears leftover physics, and
 * Fire pushes it along its up axis and starts a one-second timer. Either a collision with an
 * object tagged Mouse or the timer running out is then reported to the delegate, and _isActive
 * decides which report happens. Pause and Resume freeze and restore the rigidbody and the timer.
 */
using UnityEngine;
using System.Collections;

public class ProjectileController : MonoBehaviour 
{
	#region Private properties
	/// <summary>
	/// Seconds a fired projectile may fly before it counts as a miss.
	/// </summary>
	private const float kProjectileResetDelay = 1.0f;

	private IProjectileDelegate _projectileDelegate;
	private Coroutine _projectileCoroutine;
	private bool _isActive;
	private bool _isPaused;
	private float _speed;
	private float _currentPathPercent;
	private float _curveValue;
	private Vector3 _targetPosition;
	private Vector3 _middlePosition;
	private Vector3 _currentPosition;
	/// <summary>
	/// Velocity saved by Pause and restored by Resume.
	/// </summary>
	private Vector2 _projectileVelocity = Vector2.zero;
	#endregion 
	#region Public properties
	public IProjectileDelegate ProjectileDelegate
	{
		get{ return _projectileDelegate; }
		set{ _projectileDelegate = value; }
	}
	public float Speed 
	{
		get{ return _speed; }
		set{ _speed = value; }
	}
	#endregion
	#region Unity framework
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	void OnCollisionEnter2D(Collision2D collider) 
	{
		// _isActive is cleared before the callback so that the still-pending timer reports no miss
		// afterwards.
		if(collider.transform.tag == "Mouse")
		{
			_isActive = false;
			_projectileDelegate.OnHitTarget(this);
		}
	}
	#endregion
	#region Private methods

	private IEnumerator ResetAfterDelay() 
	{
		yield return new WaitForSeconds(kProjectileResetDelay);

		if(_isActive == true)
		{
			_isActive = false;
			_projectileDelegate.OnMissTarget(this);
		}
	}
	#endregion 
	#region Public methods 
	public void Spawn(Vector3 position, Quaternion rotation)
	{
		_currentPathPercent = 0;

		this.transform.position = position;
		this.transform.rotation = rotation;
		
		Rigidbody2D rigidBody = this.gameObject.GetComponent<Rigidbody2D>();
		if(rigidBody != null) 
		{
			rigidBody.velocity = Vector2.zero;
			rigidBody.angularVelocity = 0f;
			rigidBody.freezeRotation = false;
		}

		this.transform.gameObject.SetActive(true);
	}
	public void Fire()
	{
		Rigidbody2D rigidBody = this.gameObject.GetComponent<Rigidbody2D>();

		if(rigidBody != null) 
		{
			// The force scales with Speed. FireProjectile sets Speed to ProjectileSpeed times 150,
			// so a ProjectileSpeed of 1 gives a push of 150 along transform.up.
			rigidBody.AddForce(this.gameObject.transform.up * _speed);
		}

		_projectileCoroutine = StartCoroutine(ResetAfterDelay());
		_isActive=true;
	}
	public void Reset()
	{
		this.transform.position = Vector3.zero;
		this.transform.gameObject.SetActive(false);
		_currentPathPercent = 0;
		_isActive = false;
		_isPaused = false;
	}
	public void Pause()
	{
		_isPaused = true;
		
		if(_projectileCoroutine != null)
		{
			StopCoroutine(_projectileCoroutine);
		}
		
		Rigidbody2D rigidBody = this.gameObject.GetComponent<Rigidbody2D>();
		if(rigidBody != null) 
		{
			_projectileVelocity = rigidBody.velocity;
			rigidBody.velocity = Vector2.zero;
			rigidBody.freezeRotation = true;
		}
	}
	public void Resume()
	{
		Rigidbody2D rigidBody = this.gameObject.GetComponent<Rigidbody2D>();
		if(rigidBody != null) 
		{
			rigidBody.velocity = _projectileVelocity;
			rigidBody.freezeRotation = false;
		}
		
		// The timer restarts with the full one-second delay, not with the time that was left when
		// Pause ran.
		_projectileCoroutine = StartCoroutine(ResetAfterDelay());
		_isPaused = false;
	}
	#endregion
}
