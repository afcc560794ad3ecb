/*
 * Pre-creates inactive copies of a prefab under this object and hands out the first inactive copy
 * through Object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
	[SerializeField]
	GameObject poolObject;
	[SerializeField]
	int poolCapacity = 50;
	List<GameObject> _pool = new List<GameObject>();

	public GameObject Object
	{
		get
		{
			GameObject go;
			try
			{
				// First throws when every copy is active. The catch then adds a new parented copy
				// to the pool and returns it as it was instantiated.
				go = _pool.First(x => x.activeInHierarchy == false);
			}
			catch (System.Exception)
			{
				go = Instantiate(poolObject);
				go.transform.SetParent(transform);
				_pool.Add(go);
			}
			return go;
		}
	}

	public void Init ()
	{
		for(int i = 0; i < poolCapacity; i ++)
		{
			var go = Instantiate(poolObject);
			go.SetActive(false);
			go.transform.SetParent(transform);
			_pool.Add(go);
		}

		DontDestroyOnLoad(gameObject);
	}
}
