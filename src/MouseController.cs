/*
 * Drives the mouse character's run animation through its Animator, with pause, resume, a short hit
 * freeze and a slow-motion mode. Playback speed is AnimationSpeed scaled by kSpeedFactor, and slow
 * motion halves it again. _isActive and _isPaused decide whether a resume may restart the run.
 * AnimationSpeed is read only when the run starts or resumes, so setting it does not change a run
 * already playing.
 */
using System.Collections;
using UnityEngine;

public class MouseController : MonoBehaviour 
{
	private	bool	_isActive;
	private	float	_animationSpeed;
	private	bool	_isPaused;
	private	bool	_isInSlowMotion;
	private	float	kSpeedFactor				= 0.4f;

    public	GameObject		MouseGameObject;
	public	Animator		MouseAnimator;
	public	Animator		MouseEffectAnimator;

	public	float			AnimationSpeed
	{
		set {	_animationSpeed = value;	}
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}	

	/// <summary>
	/// Freezes the run for 0.09 s while the hit clips play. Afterwards the run resumes only if no
	/// pause or stop came in between.
	/// </summary>
	private	IEnumerator		_PlayHitAnimation()
	{
		_PauseAnimation();

		MouseAnimator.Play("MouseBtmHit");
		MouseEffectAnimator.Play("MouseHit");

		yield return new WaitForSeconds(0.09f);		

		if (!_isPaused && _isActive)
		{
			_ResumeAnimation();
		}


	}

	private	void	_PauseAnimation()
	{
		MouseAnimator.StopPlayback();
		MouseAnimator.speed = 0f;
	}

	private	void	_ResumeAnimation()
	{
		float	factoredSpeed;

		// Example: an AnimationSpeed of 2 gives 2 × 0.4 = 0.8, which becomes 0.4 in slow motion.
		factoredSpeed = _animationSpeed * kSpeedFactor;

		if (_isInSlowMotion)
		{
			// Slow down even further
			factoredSpeed = factoredSpeed * 0.5f;
		}

		MouseAnimator.speed = factoredSpeed;
		MouseAnimator.Play("MouseRun");		
	}





	public	void	StartAnimation()
	{
		_isPaused = false;
		// Starting clears pause and slow motion, so a slow-wheel effect does not carry over into a
		// new run.
		_isInSlowMotion = false;
		
		MouseGameObject.SetActive (true);
	
		MouseAnimator.speed = _animationSpeed * kSpeedFactor;
		MouseAnimator.Play("MouseRun");
		
		_isActive = true;
	}
	
	public	void	PauseAnimation()
	{
		if (!_isActive)
		{
			return;
		}

		_isPaused = true;

		_PauseAnimation();
	}
	
	public	void	ResumeAnimation()
	{	
		if (!_isActive)
		{
			return;
		}

		// Only a PauseAnimation call sets _isPaused. A hit freeze leaves it false, so this method
		// does nothing during a freeze, and the hit coroutine does the resuming.
		if (_isPaused)
		{
			_isPaused = false;
			
			_ResumeAnimation();
		}
	}	
	
	public	void	StopAnimation()
	{
		_isActive = false;
		
		MouseAnimator.StopPlayback();
		MouseEffectAnimator.StopPlayback();		
		MouseAnimator.speed = 0f;
	}

	public	void PlayHitAnimation()
	{
		StartCoroutine (_PlayHitAnimation());
	}
	
	public	void ApplySlowWheelEffect()
	{
		// Slow motion stays on through later pauses and hits until StartAnimation clears it.
		_isInSlowMotion = true;

		MouseAnimator.StopPlayback();
		MouseAnimator.speed = _animationSpeed * kSpeedFactor * 0.5f;
		MouseAnimator.Play("MouseRun");
		
	}
}
