/*
 * Places a temporary ice wall that halts enemies and damages them over time. OnEnable resets the
 * wall's stats and clamps its x position into a fixed lane. It also starts TimeToDie, which counts
 * down once per second and then plays the "dead" animation; WallDead deactivates the object.
 * Tagged enemies that touch the wall and are not already damaged are kept in a set, start a
 * damage-over-time coroutine on this wall and have their speed set to zero. Colliders without the
 * Enemy tag are deactivated. OnDisable restores the stored enemies' movement and animator speed,
 * then empties the set.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class IceWallScript.
/// Implements IPoolObject
/// </summary>
public class IceWallScript : MonoBehaviour, IPoolObject
{
    Coroutine dot;
    [SerializeField] private float duration;
    [SerializeField] private int dmg;
    private float speedModifier;
    private Animator animator;
    private SpriteRenderer rend;
    private readonly HashSet<EnemyClass> goblins = new HashSet<EnemyClass>();
    /// <summary>
    ///  deactivates the object when level 1 is loaded, returning it to the pool.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        if (level == 1) gameObject.SetActive(false);
    }
    /// <summary>
    ///  deactivates the object after the given time.
    /// </summary>
    private IEnumerator Wait(float time)
    {
        var wait = new WaitForSeconds(time);
        yield return wait;
        gameObject.SetActive(false);
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();
    }
    private void OnEnable()
    {
        // These values replace any serialized ones on every reuse from the pool.
        duration = 15;
        speedModifier = 0f;
        dmg = 2;
        MasterAudio.PlaySoundAndForget("build.icewall");
        rend.sortingOrder = Mathf.RoundToInt(-transform.position.y / 4 * 100);
        StartCoroutine(TimeToDie());
        // This keeps the wall inside the playable lane; for example, x = -3 becomes -2.15 and x =
        // 4 becomes 3.65.
        float leftPs = -2.15f, rightPs = 3.65f;
        if (transform.position.x < leftPs)
        {
            transform.position = new Vector2(leftPs, transform.position.y);
        }
        else if (transform.position.x > rightPs)
        {
            transform.position = new Vector2(rightPs, transform.position.y);
        }
    }

    private IEnumerator TimeToDie()
    {
        // Starting from 15, the loop runs 14 times, so the "dead" trigger fires about 14 seconds
        // after enabling.
        while (duration > 1)
        {
            duration -= 1;
            yield return new WaitForSeconds(1f);
        }
        MasterAudio.PlaySoundAndForget("destcruction.icewall");
        animator.SetTrigger("dead");
    }

    private void WallDead()
    {
        gameObject.SetActive(false);
    }
    private void OnDisable()
    {
        // Entries can be null if an enemy was destroyed while touching the wall, hence the null
        // check.
        foreach (EnemyClass goblin in goblins)
        {
            if (goblin != null)
            {
                goblin.SpeedModifer = 1f;//when object disable we return the enemies speed
                // The damage coroutine was started on this wall, not on the enemy, so it is
                // stopped here.
                StopCoroutine(dot);
                goblin.GetComponent<Animator>().speed = 1f;
            }
        }
        goblins.Clear();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Enemy"))
        {
            collision.gameObject.SetActive(false);//we want only that the enemy will stop, not the projectile
        }
        else if (!collision.GetComponentInParent<EnemyClass>().isDamaged)
        {
            MasterAudio.PlaySoundAndForget("goblin.on.icewall");
            // The HashSet stores an enemy only once, even if several of its colliders enter.
            goblins.Add(collision.GetComponentInParent<EnemyClass>());
            dot = StartCoroutine(collision.GetComponentInParent<EnemyClass>().DamageOverTime(dmg, "iceWall"));
            // speedModifier is zero after OnEnable, so a touching enemy stops moving until
            // OnDisable resets it to 1.
            collision.GetComponentInParent<EnemyClass>().SpeedModifer = speedModifier;
        }
    }
}
