using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named pools of copies of registered prefabs: objects handed back are kept inactive under this
/// object and handed out again, earliest made first, before new copies are made.
/// </summary>
public class ObjectsPool : Singleton<ObjectsPool>
{
	[Serializable]
	public class Pool
	{
		public string name;
		public GameObject prefab;
	}

	public List<Pool> pools = new List<Pool>();

	private readonly Dictionary<string, List<GameObject>> free = new Dictionary<string, List<GameObject>>();
	private readonly Dictionary<GameObject, string> owners = new Dictionary<GameObject, string>();

	public GameObject GetObjectFromPool(string poolName, Vector3 position, Quaternion rotation)
	{
		GameObject go = null;
		List<GameObject> list;
		if (free.TryGetValue(poolName, out list))
		{
			// Pooled objects destroyed elsewhere are dropped.
			list.RemoveAll(o => o == null);
			// The earliest made goes out first, so copies keep the order in which they were made.
			foreach (GameObject o in list)
			{
				if (go == null || o.GetInstanceID() < go.GetInstanceID())
				{
					go = o;
				}
			}
			list.Remove(go);
		}
		if (go == null)
		{
			Pool pool = pools.Find(p => p.name == poolName);
			if (pool == null)
			{
				Debug.LogError("ObjectsPool: no pool named " + poolName);
				return null;
			}
			go = Instantiate(pool.prefab);
			owners[go] = poolName;
		}
		go.transform.position = position;
		go.transform.rotation = rotation;
		return go;
	}

	public void ReturnObjectToPool(GameObject go)
	{
		string poolName;
		if (!owners.TryGetValue(go, out poolName))
		{
			Destroy(go);
			return;
		}
		go.SetActive(false);
		go.transform.SetParent(transform, false);
		List<GameObject> list;
		if (!free.TryGetValue(poolName, out list))
		{
			list = new List<GameObject>();
			free[poolName] = list;
		}
		if (!list.Contains(go))
		{
			list.Add(go);
		}
	}
}
