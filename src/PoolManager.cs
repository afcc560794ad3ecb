/*
 * Persistent singleton with one ObjectPool per kind of spawnable object. Before the first scene it
 * is found in the scene or loaded from Resources, and its Awake fills every pool.
 */
using UnityEngine;

public class PoolManager : MonoBehaviour
{
	public ObjectPool EnemiesPool;
	public ObjectPool EnemiesProjectilesPool;
	public ObjectPool PlayerProjectilesPool;
	public ObjectPool TrapsPool;
	public ObjectPool BalistasPool;
	public ObjectPool FortPool;
	public ObjectPool IceWallPool;
	public ObjectPool MeteorPool;

	public static PoolManager Instance { get; private set; }

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void OnRuntimeMethodLoad()
	{
		var managers = FindObjectOfType<PoolManager>();
		if (managers == null)
			managers = Instantiate(Resources.Load<PoolManager>("Prefabs/PoolManager"));
		DontDestroyOnLoad(managers);
		Instance = managers;
	}

	public void Awake ()
	{
		// Each Init creates that pool's inactive objects and keeps the pool alive across scene
		// loads.
		EnemiesPool.Init();
		EnemiesProjectilesPool.Init();
		PlayerProjectilesPool.Init();
		TrapsPool.Init();
		BalistasPool.Init();
		FortPool.Init();
		IceWallPool.Init();
		MeteorPool.Init();
	}
}
