/*
 * Sets up the unique goblin, a 21 HP enemy with no shot sound. While visible and above a height
 * limit, it randomly either attacks or teleports. Teleport works in two parts: a coroutine that
 * waits, then fires the teleport animation and blink sound, and a method that picks a new random
 * position. The isTeleporting flag keeps teleports from overlapping.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;

public class UniqueGoblin : EnemyClass
{
    bool isTeleporting;
    float attackDelay;
    protected override void OnEnable()
    {
        base.OnEnable();
        Animator.runtimeAnimatorController = GameManager.Instance.Unique;
        StatesInit();

        ShootSound = "None";

        projType = EnemyProjectyleType.unique;

        HP = 21;
        BaseSpeed = 0.49f;

        PointsForKill = 30;
        PenaltyPoints = 30;
        PointsForHit = 1;

        Speed = BaseSpeed;

        PlayStepEvent = "PlayNormalGoblinsStep";
        StopStepEvent = "StopNormalGoblinsStep";

        box.offset = new Vector2(-0.02f, -0.31f);
        box.size = new Vector2(0.56f, 0.25f);

        expForDeath = 4;
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }

    /// <summary>
    /// Integer Random.Range(0, 6) gives 0–5, so each decision waits 3–8 seconds. An extra 1.75 s
    /// pause follows each action taken above y 1.5.
    /// </summary>
    protected IEnumerator OnBecameVisible()
    {
        while (true)
        {
            attackDelay = 3f + Mathf.Round(Random.Range(0, 6));

            yield return new WaitForSeconds(attackDelay);

            if (transform.localPosition.y > 1.5f)
            {
                // Attack and teleport each have an even chance.
                if (Random.value < .5f)
                {
                    Animator.SetTrigger("attack");
                }
                else
                {
                    StartCoroutine(Teleport());
                }

                yield return new WaitForSeconds(1.75f);
            }
        }
    }

    private void Attack()
    {
        Shoot();
    }

    private void PlayCastSound()
    {
        MasterAudio.FireCustomEvent("UniquePlayCastSound", transform.position);
    }

    private void StopCastSound()
    {
        MasterAudio.FireCustomEvent("UniqueStopCastSound", transform.position);
    }

    private void changePosition()
    {
        // x is random in −4 to 4, and y rises by up to 0.9 from its current value; the
        // two-argument Vector3 sets z to 0.
        Animator.transform.position = new Vector3(Random.Range(-4f, 4f),
                Random.Range(Animator.transform.position.y, Animator.transform.position.y + .9f));
    }

    private IEnumerator Teleport()
    {
        // A call made while another teleport is in progress exits at once.
        if (isTeleporting) yield break;

        isTeleporting = true;

        // Both range bounds are 3, so the wait is always 3 seconds. isTeleporting stays set for
        // about 4.2 seconds in all: the 3 s wait plus the 1.2 s after the trigger.
        var wait = new WaitForSeconds(Random.Range(3f, 3f));
        yield return wait;

        Animator.SetTrigger("teleport");
        MasterAudio.PlaySoundAndForget("unique.blink", 1f);

        yield return new WaitForSeconds(1.2f);
        isTeleporting = false;
    }

    public override void Death()
    {
        base.Death();
    }
}
