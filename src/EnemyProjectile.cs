using UnityEngine;

public class EnemyProjectile : MonoBehaviour, IPoolObject
{
	// Units per second down the lane.
	const float speed = 3f;

	EnemyProjectyleType type;

	public EnemyProjectyleType Type
	{
		get { return type; }
		set
		{
			type = value;
			animator.SetFloat("type", (float)type);
		}
	}

	Animator animator;

	void OnLevelWasLoaded (int level)
	{
		if(level == 1)
			gameObject.SetActive(false);
	}

	void Awake ()
	{
		animator = GetComponent<Animator>();
	}

	void Update ()
	{
		transform.position -= transform.up * speed * Time.deltaTime;

		// Below -2 it has passed the player's line at -1.2 and can no longer hit.
		if(transform.localPosition.y <= -2f)
			gameObject.SetActive(false);
	}

	void OnBecameInvisible ()
	{
		gameObject.SetActive(false);
	}
}
