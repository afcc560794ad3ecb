/*
 * Sets up the uncommon goblin: below wave 13 it uses the normal look with 6 HP, and from wave 13
 * the red variant with 12 HP and higher rewards. Half its starting HP marks a bloodlust stage that
 * doubles its speed. The stage starts either from damage taken in OnTriggerEnter2D or, while the
 * goblin is visible, from a timed attack that cuts its HP to the threshold itself.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;

public class UncommonGoblin : EnemyClass
{
    float attackDelay, speedStage1;
    bool stage;
    int hpTreshold;

    protected override void OnEnable()
    {
        base.OnEnable();
        if (waveManager.GetComponent<WaveManager>()._waveNumber < 13)
        {
            Animator.runtimeAnimatorController = GameManager.Instance.Uncommon;
            StatesInit();

            HP = 6;
            BaseSpeed = 0.52f;
            PointsForKill = 15;
            expForDeath = 2;
        }
        else
        {
            Animator.runtimeAnimatorController = GameManager.Instance.RedUncommon;
            StatesInit();

            HP = 12;
            BaseSpeed = 0.55f;
            PointsForKill = 20;
            expForDeath = 3;
        }
        projType = EnemyProjectyleType.uncommon;
        PenaltyPoints = PointsForKill;
        PointsForHit = 2;

        Speed = BaseSpeed;

        // The threshold is half the starting HP: 6 gives 3, 12 gives 6.
        hpTreshold = Mathf.RoundToInt(HP / 2);

        speedStage1 = BaseSpeed * 2;

        ShootSound = "uncommon.attack";

        PlayStepEvent = "PlayNormalGoblinsStep";
        StopStepEvent = "StopNormalGoblinsStep";

        box.offset = new Vector2(0.1f, -0.39f);
        box.size = new Vector2(0.46f, 0.19f);
    }

    /// <summary>
    /// Unity runs this message as a coroutine while the goblin is visible. The integer
    /// Random.Range(0, 7) yields 0–6, so attacks come every 3–9 seconds.
    /// </summary>
    protected IEnumerator OnBecameVisible()
    {
        while (true)
        {
            attackDelay = 3f + Mathf.Round(Random.Range(0, 7));

            yield return new WaitForSeconds(attackDelay);

            // The bloodlust attack fires only above y 1.5 and above the threshold. It drops HP to
            // the threshold and sets the stage flag directly, so the damage path will not trigger
            // the stage again.
            if (transform.localPosition.y > 1.5f && HP > hpTreshold)
            {
                Animator.SetTrigger("attack");
                HP = hpTreshold;
                Speed = speedStage1;
                stage = true;

                MasterAudio.PlaySoundAndForget("uncommon.bloodlust", 1f);
            }
        }
    }

    private void Attack()
    {
        Shoot();
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);

        // After the base trigger handling, crossing the threshold for the first time starts the
        // stage. The stage flag keeps later hits from repeating it.
        if (HP <= hpTreshold && !stage && !IsDead)
        {
            ChangeStage();
        }
    }

    private void ChangeStage()
    {
        // The stage is skipped while the goblin is dead or its animator is stopped; stage stays
        // false, so a later hit can still start it.
        if (IsDead || Animator.speed == 0)
            return;

        MasterAudio.PlaySoundAndForget("uncommon.bloodlust", 1f);

        Animator.SetTrigger("changeStage");
        Speed = speedStage1;
        stage = true;
    }
}
