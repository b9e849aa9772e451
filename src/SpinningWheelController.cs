/*
 * Rotates the wheel object about its Z axis while spinning is on, and picks which of two wheel
 * graphics to show from the current level in the shared GameState.
 */
using UnityEngine;
using System;

public class SpinningWheelController : MonoBehaviour 
{
	#region Private properties
	private float _openingWidth;
	private bool _isSpinning;
	private bool _isSlowWheelPowerupActive;
    private GameState _gameState;
	#endregion
	#region Public properties 
	public GameObject SpinningWheel;
	private float _speed = 10.0f;
    private float kSpeedFactor = 40.0f;
    public GameObject Wheel1;
    public GameObject Wheel2;
	
	public float Speed 
	{
		get{ return _speed; }
		set{ _speed = value; }
	}
	#endregion
	#region Unity framework
	private int _direction = -1;
    void Awake()
    {
        _gameState = AppController.GetSharedInstance().GameState;

        // Levels numbered above 10 show Wheel2 and the rest show Wheel1. StartSpin repeats this
        // check because the level can change after Awake.
        if ((Int32)_gameState.CurrentGameLevel > 10)
        {
            Wheel1.SetActive(false);
            Wheel2.SetActive(true);
        }
        else
        {
            Wheel2.SetActive(false);
            Wheel1.SetActive(true);
        }

    }
	// Use this for initialization
	void Start () 
	{
		_isSlowWheelPowerupActive = false;
    }
	
	// Update is called once per frame
	void Update () 
	{
		if(_isSpinning == true)
		{
			// Degrees per second: the default speed of 10 times 40 gives 400, or 200 with the
			// slow-wheel power-up. A _direction of -1 makes the turn negative about
			// Vector3.forward.
			float speed = _speed * kSpeedFactor;

			if(_isSlowWheelPowerupActive == true)
			{
				speed *= 0.5f;
			}

			// Multiplying by Time.deltaTime keeps the rate per second independent of the frame
			// rate.
			SpinningWheel.transform.Rotate(
				Vector3.forward * (speed * _direction) * Time.deltaTime);
		}
	}
	#endregion
	#region Public methods
	public void StartSpin()
	{
        if ((Int32)_gameState.CurrentGameLevel > 10)
        {
            Wheel1.SetActive(false);
            Wheel2.SetActive(true);
        }
        else
        {
            Wheel2.SetActive(false);
            Wheel1.SetActive(true);
        }
        _isSpinning = true;
    }
	public void StopSpin()
	{
        _isSpinning = false;
	}
	public void EnableSlowWheel()
	{
		_isSlowWheelPowerupActive = true;
	}
	public void DisableSlowWheel()
	{
		_isSlowWheelPowerupActive = false;
	}
	#endregion
}
