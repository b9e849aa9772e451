/*
 * Fires projectiles from a ProjectilePool and turns their outcomes into events. FireProjectile
 * takes a Fish object from the pool, registers itself as that projectile's delegate, sets its
 * speed and launches it. When the projectile reports a hit or miss, it is reset, returned to the
 * pool, and the matching event is raised. Pause, Resume and Stop act on whatever projectiles the
 * pool currently lists as in use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ProjectileMasterController : MonoBehaviour, IProjectileDelegate 
{
    #region Private properties
    private float _projectileSpeed = 1.0f;
    private Vector2 _crossHairPosition;
    /// <summary>
    /// Multiplier from ProjectileSpeed to the force handed to each projectile; with the default
    /// speed of 1 the force is 150.
    /// </summary>
    private float kSpeedFactor = 150.0f; 
    private bool _isPaused;
    #endregion
    #region Public properties
    public ProjectilePool Pool;
    public Camera GameCamera;
    public float ProjectileSpeed
    {
        get { return _projectileSpeed; }
        set { _projectileSpeed = value; }
    }
    #endregion
    #region Events
    public event EventHandler<System.EventArgs> ProjectileFired;
    public event EventHandler<System.EventArgs> ProjectileTargetHit;
    public event EventHandler<System.EventArgs> ProjectileTargetMiss;
    #endregion 
    #region Unity framework
    // Use this for initialization
    void Start()
    {
	
    }

    // Update is called once per frame
    void Update()
    {
	
    }
    #endregion
    #region Private methods
    /// <summary>
    /// Hit and miss follow the same order. Reset deactivates the object, PutBack moves it from the
    /// pool's used list to its free list so GetObject can reuse it, and only then are listeners
    /// told.
    /// </summary>
    void IProjectileDelegate.OnHitTarget(ProjectileController projectile)
    {
        projectile.Reset();
        Pool.PutBack(projectile.gameObject, ProjectilePoolObjectType.Fish);
        
        OnProjectileTargetHit();
    }
    void IProjectileDelegate.OnMissTarget(ProjectileController projectile)
    {
        projectile.Reset();
        Pool.PutBack(projectile.gameObject, ProjectilePoolObjectType.Fish);
        
        OnProjectileTargetMiss();
    }
    /// <summary>
    /// Casts a 3D physics ray through _crossHairPosition on GameCamera and returns the point
    /// struck, unless that collider is tagged Projectile. With no usable hit, it returns the point
    /// 375 units along the ray.
    /// </summary>
    private Vector3 FindObjectPositionFromScreen ()
    {
        Ray ray = GameCamera.ScreenPointToRay (_crossHairPosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider.tag != "Projectile")
            {
                return hit.point;
            }
        }

        return ray.GetPoint(375);
    }
    #endregion

    #region Private Eventing methods 
    private void OnProjectileFired()
    {
        if (ProjectileFired != null)
        {
            ProjectileFired(this, EventArgs.Empty);
        }
    }
    private void OnProjectileTargetHit()
    {
        if (ProjectileTargetHit != null)
        {
            ProjectileTargetHit(this, EventArgs.Empty);
        }
    }
    private void OnProjectileTargetMiss()
    {
        if (ProjectileTargetMiss != null)
        {
            ProjectileTargetMiss(this, EventArgs.Empty);
        }
    }
    #endregion
    #region Public methods
    public void FireProjectile(Vector3 position, Quaternion rotation) 
    {
        GameObject projectile = Pool.GetObject(ProjectilePoolObjectType.Fish);

        // Each call overwrites the delegate and speed, because a reused object still holds the
        // values from its last shot.
        ProjectileController projectileController = (ProjectileController)projectile.GetComponent(typeof(ProjectileController));
        projectileController.ProjectileDelegate = this;
        projectileController.Speed =_projectileSpeed * kSpeedFactor;
        // Spawn must run first: it sets position and rotation and clears leftover velocity. Fire
        // then pushes along the new rotation's up axis.
        projectileController.Spawn(position, rotation);
        projectileController.Fire();

        OnProjectileFired();
    }
    public void Stop()
    {
        _isPaused = false;

        // The pool hands back its own list, not a copy, so the loops here walk the live set of
        // in-use projectiles.
        List<GameObject> usedPoolObjects = Pool.GetUsedPoolObjects(ProjectilePoolObjectType.Fish);
        if(usedPoolObjects != null && usedPoolObjects.Count > 0)
        {
            foreach(GameObject projectile in usedPoolObjects)
            {
                ProjectileController projectileController = (ProjectileController)projectile.GetComponent(typeof(ProjectileController));

                if(projectileController != null)
                {
                    projectileController.Reset();  
                }
            }
        }

        // ClearAll destroys every pooled object, free or used, and empties both lists, so the next
        // FireProjectile instantiates a new prefab.
        Pool.ClearAll();
    }
    public void Pause()
    {
        List<GameObject> usedPoolObjects = Pool.GetUsedPoolObjects(ProjectilePoolObjectType.Fish);
        if(usedPoolObjects != null)
        {
            foreach(GameObject projectile in usedPoolObjects)
            {
                ProjectileController projectileController = (ProjectileController)projectile.GetComponent(typeof(ProjectileController));
                projectileController.Pause();  
            }    
        }
        
        _isPaused = true;
    }
    public void Resume()
    {
        List<GameObject> usedPoolObjects = Pool.GetUsedPoolObjects(ProjectilePoolObjectType.Fish);
        if(usedPoolObjects != null)
        {
            foreach(GameObject projectile in usedPoolObjects)
            {
                ProjectileController projectileController = (ProjectileController)projectile.GetComponent(typeof(ProjectileController));
                projectileController.Resume();  
            }    
        }
        
        _isPaused = false;
    }
    #endregion
}
