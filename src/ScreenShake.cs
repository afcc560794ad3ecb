/*
 * After ShakeIt, shakes the camera and fades in a red overlay for a short time, but only while the
 * game is in progress. At all other times the camera sits at its rest position.
 */
using UnityEngine;

public class ScreenShake : MonoBehaviour 
{
	[SerializeField]
	private Camera _camera;
	float _shake = 0.0f;
	public float shake;
	[SerializeField] private GameObject redScreen;
	private float shakeAmount;
	private float decreaseFactor;

	void OnEnable()
	{
		shake = 0f; 
		shakeAmount = 0.7f; 
		decreaseFactor = 1.0f;
	}

	public void ShakeIt() 
	{
		// With decreaseFactor at 1, the shake lasts about 0.2 seconds of scaled time.
		shake = 0.2f;
	}

	// Transform the camera position on the real quick
	void Update() 
	{ 
		if (shake > 0 && GameManager.Instance.StateManager.CurrentState == GameState.InProgress) 
		{
			if (!redScreen.activeInHierarchy)
			{
				redScreen.SetActive (true);
				redScreen.GetComponent<TweenAlpha>().PlayForward();
				redScreen.GetComponent<TweenAlpha>().duration = shake;
			}
			Vector3 offset = new Vector3 (Random.Range(0f, 0.5f), Random.Range(0f, 0.25f), -12.21f);
			_camera.transform.localPosition = offset * shakeAmount;
			this.shake -= Time.deltaTime * decreaseFactor;
		}
		else 
		{
			// A shake requested outside InProgress is dropped here, not kept for later.
			shake = 0f;
			_camera.transform.localPosition = new Vector3 (0f, 0.5f, -8.7f);
		}
	} 

	public void HideRedScreen()
	{
		redScreen.GetComponent<TweenAlpha>().ResetToBeginning();
		redScreen.SetActive(false);
	}
}
