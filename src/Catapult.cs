/*
 * Lets a catapult fire stones at whatever stays inside its trigger. Each physics step with a
 * collider inside records that collider's position as the target and sets the "attack" animator
 * trigger. When the animator enters the state carrying the StateMachineEvent behaviour, the
 * handler registered in Awake takes a projectile from the player projectile pool. It sets the
 * projectile up as a blasting stone with this catapult's damage and aims it at the most recently
 * recorded target.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class Catapult : MonoBehaviour, IPoolObject
{
    private Animator animator;
    private SpriteRenderer rend;
    private Vector3 target;
    [SerializeField] private float spread;
    [SerializeField] private int dmg;
    private void OnLevelWasLoaded(int level)
    {
        if(level == 1) gameObject.SetActive(false);
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();
        animator.GetBehaviour<StateMachineEvent>().OnStateEntered += (Animator a, AnimatorStateInfo si, int li) =>
        {
            var spawned = PoolManager.Instance.PlayerProjectilesPool.Object;
            MasterAudio.PlaySoundAndForget("catapult.attack");
            spawned.gameObject.SetActive(true);
            spawned.transform.position = new Vector3(transform.position.x, transform.position.y + 0.4f);
            spawned.GetComponent<PlayerProjectile>().Type = ProjectyleType.Stone;
            spawned.GetComponent<PlayerProjectile>().Blast = true;
            spawned.GetComponent<PlayerProjectile>().Dmg = dmg;
            spawned.GetComponent<PlayerProjectile>().SpeedModifer = 0.75f;
            // The up vector is the negated forward axis, and only the z and w parts are kept, so
            // the projectile turns within the 2D plane toward the target.
            var dir = Quaternion.LookRotation(target - transform.position, -transform.forward);
            spawned.transform.rotation = new Quaternion(0, 0, dir.z, dir.w);
            MasterAudio.PlaySoundAndForget("catapult.reload");
        };
    }

    private void OnEnable()
    {
        // Objects lower on screen draw in front: y = -2 gives order 50, y = 2 gives -50.
        rend.sortingOrder = Mathf.RoundToInt(-transform.position.y / 4 * 100);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        target = collision.transform.position;
        animator.SetTrigger("attack");
    }
}
