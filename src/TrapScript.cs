using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;

/// <summary>
/// Class TrapScript.
/// Implements IPoolObject
/// </summary>
public class TrapScript : MonoBehaviour, IPoolObject
{
    [SerializeField] private float duration;
    [SerializeField] private int dmg;
    /// <summary>
    ///  deactivates the object when level 1 is loaded, returning it to the pool.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        if (level == 1) gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        StartCoroutine(Wait(duration));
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

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Enemy"))
            return;

        EnemyClass goblin = collision.GetComponentInParent<EnemyClass>();
        if (!goblin.isDamaged)
        {
            MasterAudio.PlaySoundAndForget("trap.activate");
            // Runs on the trap, so the stuns and damage stop when the trap goes inactive.
            StartCoroutine(goblin.DamageOverTime(dmg, "trap"));
        }
    }
}
