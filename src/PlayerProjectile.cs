/*
 * Drives a pooled player projectile that flies along its up axis and deactivates itself for reuse
 * when it passes Range, drops below a floor or leaves the screen. Its property setters push state
 * straight into the Animator, the colliders and the SpriteRenderer, so they rely on the components
 * that Awake caches. Each activation reloads damage and speed from the player's class. It also
 * subscribes to the animator's state-exit event, which hides the projectile again.
 */
using System;
using UnityEngine;

public class PlayerProjectile : MonoBehaviour, IPoolObject
{
	bool superArrow;
	ProjectyleType type;
	bool blast;
	bool crashedStone;

	public float Dmg { get; set; }
	public float SpeedModifer { get; set; }
	public float Range { get; set; }
	public bool SuperArrow
	{
		get { return superArrow; }
		set
		{ 
			superArrow = value;
			animator.SetBool("superArrow", superArrow);
			circle.enabled = superArrow;
		}
	}
	public ProjectyleType Type
	{
		get { return type; }
		set
		{ 
			type = value;
			animator.SetFloat("type", (float)type);
		}
	}
	public bool Blast
	{
		get { return blast; }
		set
		{ 
			blast = value;
			circle.enabled = blast;
		}
	}
	public bool CrashedStone
	{
		get { return crashedStone; }
		set
		{
			crashedStone = value;
			// Only stones react to this flag. A crashed stone stops, loses its box collider and
			// sorts among objects by height: y = -2 gives order 0 and y = 2 gives -100.
			if(type == ProjectyleType.Stone)
			{
				animator.SetBool("crashedStone", crashedStone);
				Blast = false;
				transform.rotation = Quaternion.Euler(0, 0, 0);
				SpeedModifer = 0;
				box.enabled = !crashedStone;
				rend.sortingLayerName = "Objects";
				rend.sortingOrder = Mathf.RoundToInt(- (this.transform.position.y + 2) / 4 * 100);
			}
		}
	}

	Animator animator;
	SpriteRenderer rend;
	StateMachineEvent.StateEventHandler onStateExited;

	Vector2 startPos;
	float TotalSpeed
	{
		// With SpeedModifer at 1, this is 10 world units per second of scaled time.
		get { return 10f * Time.deltaTime * SpeedModifer; }
	}

	BoxCollider2D box;
	CircleCollider2D circle;


	void Awake ()
	{
		animator = GetComponent<Animator>();
		rend = GetComponent<SpriteRenderer>();
		box = GetComponent<BoxCollider2D>();
		circle = GetComponent<CircleCollider2D>();

		// These calls must come after the components are fetched, because each setter touches the
		// animator or a collider.
		Blast = false;
		SuperArrow = false;
		CrashedStone = false;

		onStateExited += (Animator a, AnimatorStateInfo si, int li) => 
		{ 
			CrashedStone = false;
			gameObject.SetActive(false);
		};
	}

	void OnEnable ()
	{
		animator.GetBehaviour<StateMachineEvent>().OnStateExited += onStateExited;
		if(PlayerController.Instance.Class != null)
		{
			Dmg = PlayerController.Instance.Class.Damage.Value;
			Range = 5.55f;
			SpeedModifer = 1;
			gameObject.layer = 11;
			rend.color = Color.white;
		}

		startPos = transform.position;
		rend.sortingLayerName = "Projectiles";
		rend.sortingOrder = 0;
		box.enabled = true;
	}

	void OnDisable ()
	{
		// The handler is removed on disable and added again on enable, so reusing the projectile
		// never attaches it twice.
		animator.GetBehaviour<StateMachineEvent>().OnStateExited -= onStateExited;

		Blast = false;
		SuperArrow = false;
		CrashedStone = false;
		transform.rotation = Quaternion.Euler(0, 0, 0);
	}

	void Update ()
	{
		if(transform.localPosition.y < Range)
			transform.position += transform.up * TotalSpeed;
		else
			gameObject.SetActive(false);

		if(transform.localPosition.y <= -1.2f)
			gameObject.SetActive(false);
	}

	void OnBecameInvisible ()
	{
		gameObject.SetActive(false);
		if(Type == ProjectyleType.Stone)
			CrashedStone = true;
	}
}
