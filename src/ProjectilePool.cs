/*
 * Keeps reusable projectile GameObjects in two lists per ProjectilePoolObjectType, one for free
 * objects and one for objects in use. GetObject moves the first free object to the used list, or
 * instantiates ProjectilePrefab into it when none is free. PutBack moves an object back to the
 * free list, and ClearAll destroys the objects in both. The dictionaries are made in Start and
 * also lazily in GetObject, so a GetObject call before Start still works.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ProjectilePool : MonoBehaviour 
{
	#region Private properties
	private Dictionary<ProjectilePoolObjectType, List<GameObject>> _freePoolObjects;
	private Dictionary<ProjectilePoolObjectType, List<GameObject>> _usedPoolObjects;
	#endregion
	#region Public properties
	public GameObject ProjectilePrefab;
	#endregion
	#region Unity framework
	// Use this for initialization
	void Start()
	{
		_freePoolObjects = new 
			Dictionary<ProjectilePoolObjectType, List<GameObject>>();
		_usedPoolObjects = new 
			Dictionary<ProjectilePoolObjectType, List<GameObject>>();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	#endregion
	#region Public methods
	public void ClearAll() 
	{
		// Types are visited by casting 0 to count-1 onto the enum, so every member is reached only
		// while the enum's values run from zero without gaps.
		Int32 poolObjectCount = Enum.GetNames(
			typeof(ProjectilePoolObjectType)).Length;

		ProjectilePoolObjectType projectilePoolObjectType;

		if(_freePoolObjects != null)
		{
			for(Int32 i = 0; i < poolObjectCount; i ++)
			{
				projectilePoolObjectType = (ProjectilePoolObjectType)i;

				if(_freePoolObjects.ContainsKey(projectilePoolObjectType) == true)
				{
					foreach(GameObject projectile in _freePoolObjects[projectilePoolObjectType])
					{
						if(projectile != null)
						{
							Destroy(projectile);
						}
					}
				}
			}
		}

		if(_usedPoolObjects != null)
		{
			for(Int32 i = 0; i < poolObjectCount; i ++)
			{
				projectilePoolObjectType = (ProjectilePoolObjectType)i;
				
				if(_usedPoolObjects.ContainsKey(projectilePoolObjectType) == true)
				{
					foreach(GameObject projectile in _usedPoolObjects[projectilePoolObjectType])
					{
						if(projectile != null)
						{
							Destroy(projectile);
						}
					}
				}
			}
		}


		// The loops above destroy the objects. These clear the lists and then the dictionaries, so
		// GetObject rebuilds both lists on its next call.
		foreach(ProjectilePoolObjectType projectileType in _freePoolObjects.Keys)
		{
			_freePoolObjects[projectileType].Clear();
		}
		
		foreach(ProjectilePoolObjectType projectileType in _usedPoolObjects.Keys)
		{
			_usedPoolObjects[projectileType].Clear();
		}

		_freePoolObjects.Clear ();
		_usedPoolObjects.Clear ();
	}
	public GameObject GetObject(ProjectilePoolObjectType objectType)
	{
		if(_freePoolObjects == null)
		{
			_freePoolObjects = new 
				Dictionary<ProjectilePoolObjectType, List<GameObject>>();
		}
		
		if(_usedPoolObjects == null)
		{
			_usedPoolObjects = new
				Dictionary<ProjectilePoolObjectType, List<GameObject>>();
		}
		
		if(_freePoolObjects.ContainsKey(objectType) == false) 
		{
			_freePoolObjects.Add (objectType, new List<GameObject>());
		}
		
		if(_usedPoolObjects.ContainsKey(objectType) == false) 
		{
			_usedPoolObjects.Add (objectType, new List<GameObject>());
		}
		
		if(_freePoolObjects[objectType].Count > 0) 
		{
			// Taking index 0 and removing by reference moves exactly that one object. A new
			// instance made below goes straight to the used list and joins the free list only
			// through PutBack.
			GameObject projectile = _freePoolObjects[objectType][0];
			_usedPoolObjects[objectType].Add(projectile);
			_freePoolObjects[objectType].Remove(projectile);
			return projectile;
		}
				
		GameObject newProjectile = Instantiate(ProjectilePrefab);
		// Every instance this pool creates carries the tag ball, whatever tag the prefab has.
		newProjectile.tag="ball";
		_usedPoolObjects[objectType].Add(newProjectile);
		
		return newProjectile;	
	}
	public void PutBack(GameObject gameObject, ProjectilePoolObjectType objectType) 
	{
		if(_freePoolObjects.ContainsKey(objectType) == false) 
		{
			_freePoolObjects.Add (objectType, new List<GameObject>());
		}
		
		_usedPoolObjects[objectType].Remove(gameObject);
		_freePoolObjects[objectType].Add(gameObject);
	}
	public List<GameObject> GetUsedPoolObjects(ProjectilePoolObjectType objectType) 
	{
		if((_usedPoolObjects != null) && _usedPoolObjects.ContainsKey(objectType))
		{
			// Returns the stored list itself, so callers see later GetObject and PutBack changes.
			// Null means no list exists for the type, as before its first GetObject or after
			// ClearAll.
			return _usedPoolObjects[objectType];
		}

		return null;
	}
	#endregion
}
