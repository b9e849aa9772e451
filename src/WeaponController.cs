/*
 * Tilts a weapon object about its z axis within ±45 degrees while Aim is called each frame, raises
 * WeaponFired with the projectile spawn position and weapon rotation on Fire, and draws a bouncing
 * aim line each frame while the powerup flag is set. Aim only records a request; Update applies
 * one rotation step and clears it, so turning stops on the first frame without an Aim call. Awake
 * stores the weapon's local pose, which Reset restores along with the tracked angle. The line uses
 * a LineRenderer on the weapon object that Start fetches and hides, and ShowLazyScope rebuilds its
 * points from 2D raycasts.
 */
using System;
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    // Rotation
    private bool _isAiming = false;
    /// <summary>
    /// Sign of the turn: the step is multiplied by it, so 1 and -1 turn in opposite directions.
    /// </summary>
    private int _direction = 1;
    private float _tiltSpeed = 0.5f;
    /// <summary>
    /// Degrees turned since the initial pose, kept within -45 to 45 by Update and zeroed by Reset.
    /// </summary>
    private float _currentAngle = 0.0f;
    /// <summary>
    /// With the default tilt speed, 0.5 * 100 gives 50 degrees per second, which is a 1-degree step
    /// at a 0.02 s frame.
    /// </summary>
    private float kSpeedFactor = 100.0f;
    public float TiltSpeed 
    {
        get { return _tiltSpeed; }
        set { _tiltSpeed = value; }
    }

    // Weapon
    public GameObject WeaponGameObject;
    public Transform ProjectileLocation;

    // Raycast
    private bool _isRotationDisabled = false;
    private LineRenderer lazyScopeLineRenderer;
    public Transform LazyScopeProjectionStartPoint;
    private bool _isLazyScopePowerupActive;
    /// <summary>
    /// Raised by Fire with ProjectileLocation's world position and the weapon's world rotation;
    /// nothing is raised when there are no subscribers.
    /// </summary>
    public event EventHandler<WeaponFiredEventArgs> WeaponFired;

    // Initial
    private Vector3 _weaponInitialPosition;
    private Quaternion _weaponInitialRotation;
    public bool IsRotationDisabled { 
        get {  return _isRotationDisabled; }
        set { _isRotationDisabled = value;  }
    }

   
    /// <summary>
    /// Runs before any Update can rotate the weapon, so Reset returns it to its starting pose.
    /// </summary>
    private void Awake()
    {
        _weaponInitialRotation = WeaponGameObject.transform.localRotation;
        _weaponInitialPosition = WeaponGameObject.transform.localPosition;
    }

    private void Start()
    {
        _isLazyScopePowerupActive = false;
        // The LineRenderer must sit on the weapon object itself, and it stays hidden until the
        // powerup draws it.
        lazyScopeLineRenderer = WeaponGameObject.GetComponent<LineRenderer>();
        lazyScopeLineRenderer.enabled = false;
    }

    private void Update()
    {
        if (WeaponGameObject == null)
        {
            return;
        }

        // Returning here also skips the scope drawing below, so while rotation is disabled the
        // line keeps the points it last had.
        if (_isRotationDisabled)
        {
            return;
        }

        if (_isAiming)
        {
            // The angle is advanced before the range check, so the branches below can see how far
            // a step would overshoot.
            _currentAngle += _direction * _tiltSpeed * kSpeedFactor * Time.deltaTime;

            // Clamp:
            if (_currentAngle <= 45.0f && _currentAngle >= -45.0f)
            {
                // The transform turns with the tracked angle, so the visible pose and
                // _currentAngle stay in step; a step that would cross the limit turns only up to it.
                WeaponGameObject.transform.Rotate(0, 0, _direction * _tiltSpeed * kSpeedFactor * Time.deltaTime);
            }
            else if (_currentAngle > 45.0f)
            {
                // Rotating by 45 minus the new angle plus the step equals 45 minus the old angle,
                // so the weapon lands exactly on the limit: from 40 with an 8-degree step the
                // angle becomes 48, the turn is 45 - 48 + 8 = 5, and the angle is set to 45.
                WeaponGameObject.transform.Rotate(0, 0, 45.0f - _currentAngle + _direction * _tiltSpeed * kSpeedFactor * Time.deltaTime);
                _currentAngle = 45.0f;
            }
            else if (_currentAngle < -45.0f)
            {
                // Mirror of the upper clamp: from -44 with a -3 step the angle becomes -47, the
                // turn is -45 + 47 - 3 = -1, and the angle stops at -45.
                WeaponGameObject.transform.Rotate(0, 0, -45.0f - _currentAngle + _direction * _tiltSpeed * kSpeedFactor * Time.deltaTime);
                _currentAngle = -45.0f;
            }

            // Because this is cleared after one step, Aim must be called every frame for
            // continuous turning.
            _isAiming = false;
        }


        if (_isLazyScopePowerupActive) {
            ShowLazyScope();
        }
    }

    private void OnWeaponFired() {
        if (WeaponFired != null) {
            WeaponFired(this, new WeaponFiredEventArgs(ProjectileLocation.position, WeaponGameObject.transform.rotation));
        }
    }

    /// <summary>
    /// Casts a ray along the start point's local up axis and follows up to four reflections off
    /// colliders tagged obstacle, writing the path to the line renderer. At each level the incoming
    /// segment is reflected about the hit normal, and the next ray is cast from 0.5 units along the
    /// new direction.
    /// </summary>
    private void ShowLazyScope()
    {
        lazyScopeLineRenderer.enabled = true;
        // Cleared first so each frame's points replace the previous frame's; every branch below
        // sets its own count.
        lazyScopeLineRenderer.positionCount = 0;
        lazyScopeLineRenderer.useWorldSpace = true; 

        float distance = 100;
        Vector3 initialRayDirection = (LazyScopeProjectionStartPoint.rotation * Vector3.up);
        Vector3 initialRayOrigin = LazyScopeProjectionStartPoint.position;
        // Only colliders on layers 9 and 13 are hit; all other layers are passed through.
        int layerMask= (1 << 9) | (1 << 13);


        RaycastHit2D initialRay = Physics2D.Raycast(initialRayOrigin, initialRayDirection, distance, layerMask);
        // RaycastHit2D converts to true only on a hit, and only obstacle-tagged colliders make the
        // ray bounce.
        if (initialRay && initialRay.collider != null && initialRay.collider.gameObject.tag == "obstacle")
        {
            Vector3 ray1Origin = new Vector3(initialRay.point.x, initialRay.point.y);
            Vector3 normalInitial = new Vector3(initialRay.normal.x, initialRay.normal.y);
            // The incoming direction is the segment from the previous origin to the hit point; 2D
            // points and normals become Vector3 with z = 0.
            Vector3 ray1Direction = Vector3.Reflect((ray1Origin - initialRayOrigin), normalInitial).normalized;
            // Starting the next cast 0.5 units out means it does not begin on the surface that was
            // just hit.
            Vector3 offsetPoint1 = ray1Origin + (ray1Direction) * 0.5f;
            RaycastHit2D ray1 = Physics2D.Raycast(offsetPoint1, ray1Direction, distance, layerMask);
            if (ray1 && ray1.collider != null && ray1.collider.gameObject.tag == "obstacle")
            {
                Vector3 ray2Origin = new Vector3(ray1.point.x, ray1.point.y);
                Vector3 normal1 = new Vector3(ray1.normal.x, ray1.normal.y);
                Vector3 ray2Direction = Vector3.Reflect((ray2Origin - offsetPoint1), normal1).normalized;
                Vector3 offsetPoint2 = ray2Origin + (ray2Direction) * 0.5f;
                RaycastHit2D ray2 = Physics2D.Raycast(offsetPoint2, ray2Direction, distance, layerMask);
                if (ray2 && ray2.collider != null && ray2.collider.gameObject.tag == "obstacle")
                {
                    Vector3 ray3Origin = new Vector3(ray2.point.x, ray2.point.y);
                    Vector3 normal2 = new Vector3(ray2.normal.x, ray2.normal.y);
                    Vector3 ray3Direction = Vector3.Reflect((ray3Origin - offsetPoint2), normal2).normalized;
                    Vector3 offsetPoint3 = ray3Origin + (ray3Direction) * 0.5f;
                    RaycastHit2D ray3 = Physics2D.Raycast(offsetPoint3, ray3Direction, distance, layerMask);
                    if (ray3 && ray3.collider != null && ray3.collider.gameObject.tag == "obstacle")
                    {
                        Vector3 ray4Origin = new Vector3(ray3.point.x, ray3.point.y);
                        Vector3 normal3 = new Vector3(ray3.normal.x, ray3.normal.y);
                        Vector3 ray4Direction = Vector3.Reflect((ray4Origin - offsetPoint3), normal3).normalized;
                        // After the fourth bounce no ray is cast, and the line ends 0.5 units
                        // along the last reflected direction.
                        Vector3 offsetPoint4 = ray4Origin + (ray4Direction) * 0.5f;

                        // Six points: the start, four hit points and the short final stub.
                        lazyScopeLineRenderer.positionCount = 6;
                        lazyScopeLineRenderer.SetPosition(0, initialRayOrigin);
                        lazyScopeLineRenderer.SetPosition(1, ray1Origin);
                        lazyScopeLineRenderer.SetPosition(2, ray2Origin);
                        lazyScopeLineRenderer.SetPosition(3, ray3Origin);
                        lazyScopeLineRenderer.SetPosition(4, ray4Origin);
                        lazyScopeLineRenderer.SetPosition(5, offsetPoint4);
                    }
                    else 
                    {
                        // A ray that hits a wheel- or Mouse-tagged collider ends at the hit point;
                        // any other hit, or no hit, draws the full 100-unit length.
                        Vector3 lastLaserPoint;
                        if (ray3 && ray3.collider != null)
                        {
                            if (ray3.collider.gameObject.tag == "wheel" || ray3.collider.gameObject.tag == "Mouse")
                            {
                                lastLaserPoint = new Vector3(ray3.point.x, ray3.point.y);
                            }
                            else
                            {
                                lastLaserPoint = offsetPoint3 + (ray3Direction) * distance;

                            }
                        }
                        else
                        {
                            lastLaserPoint = offsetPoint3 + (ray3Direction) * distance;
                           
                        }

                        lazyScopeLineRenderer.positionCount = 6;
                        lazyScopeLineRenderer.SetPosition(0, initialRayOrigin);
                        lazyScopeLineRenderer.SetPosition(1, ray1Origin);
                        lazyScopeLineRenderer.SetPosition(2, ray2Origin);
                        lazyScopeLineRenderer.SetPosition(3, ray3Origin);
                        lazyScopeLineRenderer.SetPosition(4, offsetPoint3);
                        lazyScopeLineRenderer.SetPosition(5, lastLaserPoint);
                    }
                }
                else 
                {
                    Vector3 lastLaserPoint;
                    if (ray2 && ray2.collider != null)
                    {
                        if (ray2.collider.gameObject.tag == "wheel" || ray2.collider.gameObject.tag == "Mouse")
                        {
                            lastLaserPoint = new Vector3(ray2.point.x, ray2.point.y);
                        }
                        else
                        {
                            lastLaserPoint = offsetPoint2 + (ray2Direction) * distance;

                        }
                    }
                    else
                    {
                        lastLaserPoint = offsetPoint2 + (ray2Direction) * distance;

                    }

                    // Five points: the start, two hits, the offset point and the end.
                    lazyScopeLineRenderer.positionCount = 5;
                    lazyScopeLineRenderer.SetPosition(0, initialRayOrigin);
                    lazyScopeLineRenderer.SetPosition(1, ray1Origin);
                    lazyScopeLineRenderer.SetPosition(2, ray2Origin);
                    lazyScopeLineRenderer.SetPosition(3, offsetPoint2);
                    lazyScopeLineRenderer.SetPosition(4, lastLaserPoint);
                }
            }
            else
            {
                Vector3 lastLaserPoint;
                if (ray1 && ray1.collider != null)
                {
                    if (ray1.collider.gameObject.tag == "wheel" || ray1.collider.gameObject.tag == "Mouse")
                    {
                        lastLaserPoint = new Vector3(ray1.point.x, ray1.point.y);
                    }
                    else
                    {
                        lastLaserPoint = offsetPoint1 + (ray1Direction) * distance;

                    }
                }
                else
                {
                    lastLaserPoint = offsetPoint1 + (ray1Direction) * distance;

                }

                // Four points when only the first ray bounced.
                lazyScopeLineRenderer.positionCount = 4;
                lazyScopeLineRenderer.SetPosition(0, initialRayOrigin);
                lazyScopeLineRenderer.SetPosition(1, ray1Origin);
                lazyScopeLineRenderer.SetPosition(2, offsetPoint1);
                lazyScopeLineRenderer.SetPosition(3, lastLaserPoint);
            }
        }
        else
        {
            // With no bounce, the line runs straight from the start point to a wheel or Mouse hit,
            // or to full distance otherwise.
            Vector3 lastLaserPoint;
            if (initialRay && initialRay.collider != null)
            {
                if (initialRay.collider.gameObject.tag == "wheel" || initialRay.collider.gameObject.tag == "Mouse")
                {
                    lastLaserPoint = new Vector3(initialRay.point.x, initialRay.point.y);
                }
                else
                {
                    lastLaserPoint = initialRayOrigin + (initialRayDirection) * distance;

                }
            }
            else
            {
                lastLaserPoint = initialRayOrigin + (initialRayDirection) * distance;
            }


            lazyScopeLineRenderer.positionCount = 2;
            lazyScopeLineRenderer.SetPosition(0, initialRayOrigin);
            lazyScopeLineRenderer.SetPosition(1, lastLaserPoint);
        }
    }



    /// <summary>
    /// Only records the request; the next Update applies one step scaled by direction.
    /// </summary>
    public void Aim(int direction)
    {
        _direction = direction;
        _isAiming = true;
    }

    /// <summary>
    /// Drops a pending aim request so the next Update does not turn the weapon, then raises the
    /// event.
    /// </summary>
    public void Fire()
    {
        _isAiming = false;
        OnWeaponFired();
    }

    /// <summary>
    /// Re-enables rotation and restores the pose captured in Awake, zeroing the angle to match it;
    /// the scope flag and line are left unchanged.
    /// </summary>
    public void Reset()
    {
        _isRotationDisabled = false;
        _currentAngle = 0.0f;
        _direction = 1;
        _isAiming = false;

        WeaponGameObject.transform.localPosition = _weaponInitialPosition;
        WeaponGameObject.transform.localRotation = _weaponInitialRotation;
    }

    /// <summary>
    /// Takes effect on the next Update, which redraws the line every frame while the flag stays
    /// set.
    /// </summary>
    public void EnableLazyScope() {
        _isLazyScopePowerupActive = true;
    }

    /// <summary>
    /// The null check covers calls made before Start has fetched the renderer.
    /// </summary>
    public void DisableLazyScope() {
        _isLazyScopePowerupActive = false;
        if (lazyScopeLineRenderer != null) {
            lazyScopeLineRenderer.positionCount = 0;
            lazyScopeLineRenderer.enabled = false;
        }
    }
}
