/*
 * Makes sure one persistent UIManager exists before the first scene loads, reusing one from the
 * scene or creating it on a new GameObject.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public static UIManager Instance { get; private set; }

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void OnRuntimeMethodLoad()
	{
		var managers = FindObjectOfType<UIManager>();
		if (managers == null)
			managers = new GameObject ("UIManager").AddComponent<UIManager>();
		DontDestroyOnLoad(managers);
		Instance = managers;
	}
}
