/*
 * Keeps one list of instances per prefab, keyed by the prefab object itself. Get takes the first
 * inactive instance in the prefab's list, or instantiates a new one and adds it, then moves it to
 * the requested pose.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses instances of a prefab: an instance counts as free once it has been deactivated.
/// </summary>
public static class PoolManager
{
	static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	
	public static GameObject Get(GameObject _prefab, Vector3 _position, Quaternion _rotation)
	{
		List<GameObject> pool;
		if(!pools.TryGetValue(_prefab, out pool))
		{
			pool = new List<GameObject>();
			pools[_prefab] = pool;
		}
		// Unity objects that have been destroyed compare equal to null, so they are dropped here
		// before the activeSelf check reads them.
		pool.RemoveAll(delegate(GameObject _go) { return _go == null; });
		
		GameObject instance = pool.Find(delegate(GameObject _go) { return !_go.activeSelf; });
		if(instance == null)
		{
			instance = Object.Instantiate(_prefab, _position, _rotation) as GameObject;
			// The instance is returned inactive and stays free until the caller activates it, so
			// two Get calls with no activation between them return the same object.
			instance.SetActive(false);
			pool.Add(instance);
		}
		instance.transform.position = _position;
		instance.transform.rotation = _rotation;
		return instance;
	}
}
