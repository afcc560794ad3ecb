/*
 * A pooled ballista that, once enabled, triggers its attack animation every 0.2 s until its
 * duration runs out, then deactivates itself. Entering any state on its animator's
 * StateMachineEvent behaviour starts CreateProjectile, which spawns a pooled player projectile
 * carrying the ballista's damage after a 0.6 s reload. Each collider that is not a player
 * projectile costs one hit point, and at zero the animator's dead flag is set. OnDisable restores
 * time, hp and dmg from the serialized values, so the next activation from the pool starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class Balista : MonoBehaviour, IPoolObject
{
	[SerializeField]
	private float duration;

	private float time;

	[SerializeField]
	private int health;

	[SerializeField]
	private float balistaDmg;

	private float dmg;

	private int hp;

	private bool isBlinking;

	private SpriteRenderer rend;

	private Animator animator;


	void OnLevelWasLoaded(int level)
	{
		if (level == 1)
		{
			gameObject.SetActive(false);
		}
	}

	private void Awake()
	{
		time = duration;
		dmg = balistaDmg;
		hp = health;
		animator = GetComponent<Animator>();
		rend = GetComponent<SpriteRenderer>();
		animator.GetBehaviour<StateMachineEvent>().OnStateEntered += delegate {
			StartCoroutine(CreateProjectile());
		};
	}

	private void OnEnable()
	{
		animator.SetBool("dead", false);
		rend.color = new Color(rend.color.r, rend.color.g, rend.color.b, 1.0f);
		// Lower positions draw in front: y = -2 gives -(-0.5) * 100 = 50.
		rend.sortingOrder = Mathf.RoundToInt(-(transform.position.y / 4f) * 100f);
		StartCoroutine(Shoot());
		StartCoroutine(Blink());
        MasterAudio.PlaySoundAndForget("ballista.install");
    }

    private IEnumerator Shoot()
	{
		float delay = 0.2f;
		WaitForSeconds wait = new WaitForSeconds(delay);
		// Each pass subtracts 0.2 s, so about duration / 0.2 attack triggers fire before the
		// object turns itself off.
		while (time > 0f)
		{
			yield return wait;
			animator.SetTrigger("attack");
			time -= delay;
		}
		gameObject.SetActive(false);
	}

	private IEnumerator CreateProjectile()
	{
		MasterAudio.PlaySoundAndForget("ballista.reload");
		WaitForSeconds wait = new WaitForSeconds(0.6f);
		yield return wait;
		PlayerProjectile projectile = PoolManager.Instance.PlayerProjectilesPool.Object.GetComponent<PlayerProjectile>();
		projectile.gameObject.SetActive(true);
		projectile.Type = ProjectyleType.BalistaProjectile;
		projectile.Dmg = dmg;
		projectile.transform.position = new Vector3(transform.position.x, transform.position.y + 0.5f);

        MasterAudio.PlaySoundAndForget("ballista.shot");
    }

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!collision.CompareTag("PlayerProjectile"))
		{
			if (!collision.CompareTag("Enemy"))
			{
				// Enemies themselves stay active, while anything else that touches the ballista,
				// such as an enemy projectile, is consumed.
				collision.gameObject.SetActive(false);
			}
			hp--;
			if (hp <= 0)
			{
				animator.SetBool("dead", true);

                MasterAudio.PlaySoundAndForget("destruction.build");
            }
            
		}
	}

	private IEnumerator Blink()
	{
		// Blinking starts 1.5 s before the end and runs 14 steps of 0.25 s, alternating the alpha
		// between 0.6 and 1.
		yield return new WaitForSeconds(time - 1.5f);
		isBlinking = true;
		float alpha = 0.6f;
		for (int i = 0; i < 14; i++)
		{
			rend.color = new Color(rend.color.r, rend.color.g, rend.color.b, alpha);
			alpha = alpha.Equals(1f) ? 0.6f : 1f;
			yield return new WaitForSeconds(0.25f);
		}
		isBlinking = false;
	}

	private void Dead()
	{
		gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		// Restoring the values here is what lets a pooled ballista reuse Awake's initial state on
		// its next OnEnable.
		time = duration;
		hp = health;
		dmg = balistaDmg;
		StopAllCoroutines();
	}

	private void OnStateChanged(GameState prevState, GameState newState)
	{
		if (newState == GameState.NotStarted)
		{
			gameObject.SetActive(false);
		}
	}
}
