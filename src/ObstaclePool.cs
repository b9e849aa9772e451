/*
 * Keeps free and used lists of obstacle GameObjects for each ObstacleType. GetObject reuses the
 * first free object, or else instantiates a random prefab of that type, and records it as used.
 * PutBack moves an object back to the free list, and ClearAll destroys every pooled object and
 * empties both maps. The dictionaries are created in Start, and again on demand in GetObject if
 * that runs first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstaclePool : MonoBehaviour
{
    public GameObject[] BallonPrefabArray;
    public GameObject[] BallPrefabArray;
    public GameObject[] BallonCopterPrefabArray;
    public GameObject[] CopterPrefabArray;

    private Dictionary<ObstacleType, List<GameObject>> _freePoolObjects;
    private Dictionary<ObstacleType, List<GameObject>> _usedPoolObjects;

    // Use this for initialization
    void Start()
    {
        _freePoolObjects = new Dictionary<ObstacleType, List<GameObject>>();
        _usedPoolObjects = new Dictionary<ObstacleType, List<GameObject>>();
    }
	
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The integer Random.Range excludes maxIndex, giving an index from 0 to Length-1. An empty
    /// array gives index 0 and the array access throws, and a type with no case returns null.
    /// </summary>
    private GameObject GetRandomPrefab(ObstacleType poolObjectType)
    {
        int minIndex = 0;
        int maxIndex = 0;
        int indexValue = 0;
        GameObject returnValue = null;

        switch (poolObjectType)
        {
            case ObstacleType.Ballon:
                {
                    maxIndex = BallonPrefabArray.Length;
			        indexValue = Random.Range(minIndex, maxIndex);
			        returnValue = BallonPrefabArray[indexValue];
                }
			    break;
            case ObstacleType.Ball:
                {
                    maxIndex = BallPrefabArray.Length;
                    indexValue = Random.Range(minIndex, maxIndex);
                    returnValue = BallPrefabArray[indexValue];
                }
                break;
            case ObstacleType.BallonCopter:
                {
                    maxIndex = BallonCopterPrefabArray.Length;
                    indexValue = Random.Range(minIndex, maxIndex);
                    returnValue = BallonCopterPrefabArray[indexValue];
                }
                break;
            case ObstacleType.Copter:
                {
                    maxIndex = CopterPrefabArray.Length;
                    indexValue = Random.Range(minIndex, maxIndex);
                    returnValue = CopterPrefabArray[indexValue];
                }
                break;
        }

        return returnValue;
    }

    public void ClearAll()
    {
        // The loop casts 0 to count-1 to ObstacleType, so it reaches every type only if the enum's
        // values run contiguously from 0.
        int poolObjectTypeCount = System.Enum.GetNames(typeof(ObstacleType)).Length;

        if (_freePoolObjects != null)
        {
            for (int index = 0; index < poolObjectTypeCount; index++)
            {
                ObstacleType poolObjectType = (ObstacleType)index;

                if (_freePoolObjects.ContainsKey(poolObjectType))
                {
                    foreach (GameObject gameObject in _freePoolObjects[poolObjectType])
                    {
                        if (gameObject != null)
                        {
                            Destroy(gameObject);
                        }
                    }
                }
            }
        }

        if (_usedPoolObjects != null)
        {
            for (int index = 0; index < poolObjectTypeCount; index++)
            {
                ObstacleType poolObjectType = (ObstacleType)index;

                if (_usedPoolObjects.ContainsKey(poolObjectType))
                {
                    foreach (GameObject gameObject in _usedPoolObjects[poolObjectType])
                    {
                        if (gameObject != null)
                        {
                            Destroy(gameObject);
                        }
                    }
                }
            }
        }

        // Emptying the lists also empties any list a caller got from GetUsedPoolObjects, since
        // that method hands out these same instances. The Destroy calls above take effect at the
        // end of the frame.
        foreach (ObstacleType poolObjectType in _freePoolObjects.Keys)
        {
            _freePoolObjects[poolObjectType].Clear();
        }

        foreach (ObstacleType poolObjectType in _usedPoolObjects.Keys)
        {
            _usedPoolObjects[poolObjectType].Clear();
        }

        _freePoolObjects.Clear();
        _usedPoolObjects.Clear();
    }

    public GameObject GetObject(ObstacleType objectType)
    {
        if (_freePoolObjects == null)
        {
            // Creating the maps on demand lets GetObject work even when it is called before this
            // component's Start.
            _freePoolObjects = new Dictionary<ObstacleType, List<GameObject>>();
        }

        if (_usedPoolObjects == null)
        {
            _usedPoolObjects = new Dictionary<ObstacleType, List<GameObject>>();
        }

        if (!_freePoolObjects.ContainsKey(objectType))
        {
            _freePoolObjects.Add(objectType, new List<GameObject>());
        }

        if (!_usedPoolObjects.ContainsKey(objectType))
        {
            _usedPoolObjects.Add(objectType, new List<GameObject>());
        }

        if (_freePoolObjects[objectType].Count > 0)
        {
            // The first free object is taken, so objects are reused in the order they were put
            // back.
            GameObject freePoolObject = _freePoolObjects[objectType][0];
            _usedPoolObjects[objectType].Add(freePoolObject);
            _freePoolObjects[objectType].Remove(freePoolObject);

            return freePoolObject;
        }
        else
        {
            // Each new instance picks its own random prefab, so objects of one type can differ in
            // appearance.
            GameObject newPoolObject = Instantiate(GetRandomPrefab(objectType));
            _usedPoolObjects[objectType].Add(newPoolObject);

            return newPoolObject;
        }
    }

    /// <summary>
    /// This expects a used list for the type to exist, and GetObject always creates one.
    /// List.Remove returns false for an object that is not listed, so the object is still added to
    /// the free list.
    /// </summary>
    public void PutBack(GameObject gameObject, ObstacleType objectType)
    {
        if (!_freePoolObjects.ContainsKey(objectType))
        {
            _freePoolObjects.Add(objectType, new List<GameObject>());
        }

        _usedPoolObjects[objectType].Remove(gameObject);
        _freePoolObjects[objectType].Add(gameObject);
    }

    /// <summary>
    /// Returns the live used list rather than a copy, or null if the type has never been requested
    /// since the last ClearAll.
    /// </summary>
    public List<GameObject> GetUsedPoolObjects(ObstacleType objectType)
    {
        if (_usedPoolObjects.ContainsKey(objectType))
        {
            return _usedPoolObjects[objectType];
        }

        return null;
    }
}
