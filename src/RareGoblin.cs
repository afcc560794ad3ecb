/*
 * Sets up the rare goblin, a slow, reflecting enemy with 75 HP that gets faster in two stages as
 * it loses health. Update checks HP against two thresholds fixed at enable time, so each stage
 * triggers once per life, with its own animation and crash sound.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class RareGoblin : EnemyClass
{
    float speedStage1, speedStage2;
    int hpTreshold1, hpTreshold2;
    bool stage1, stage2;
    protected override void OnEnable()
    {
        base.OnEnable();
        Animator.runtimeAnimatorController = GameManager.Instance.Rare;
        StatesInit();

        IsReflecting = true;

        HP = 75;
        BaseSpeed = 0.2f;
        // With 75 HP the thresholds come to 45 and about 22.
        hpTreshold1 = Mathf.RoundToInt(HP * 0.6f);
        hpTreshold2 = Mathf.RoundToInt(HP * 0.3f);

        PointsForKill = 45;
        PenaltyPoints = 45;
        PointsForHit = 3;

        Speed = BaseSpeed;

        // Stage speeds trace: 0.2 rises to 0.3, then to 0.46.
        speedStage1 = BaseSpeed * 1.5f;
        speedStage2 = BaseSpeed * 2.3f;

        PlayStepEvent = "PlayRareGoblinsStep";
        StopStepEvent = "StopRareGoblinsStep";

        box.offset = new Vector2(0.01f, -0.38f);
        box.size = new Vector2(0.81f, 0.29f);

        expForDeath = 8;
    }

    private void Update()
    {
        if (HP > 0)
            ChangeStage();
    }

    private void ChangeStage()
    {
        if (IsDead || Animator.speed == 0)
            return;

        // The else-if allows one stage per frame: HP dropping below both thresholds at once runs
        // stage 1 now and stage 2 on the next Update. Reflection ends at stage 1.
        if (HP <= hpTreshold1 && !stage1)
        {
            MasterAudio.PlaySoundAndForget("rare.crash", 1f);

            Animator.SetTrigger("stageChange");
            Animator.SetTrigger("1to2");
            Speed = speedStage1;
            stage1 = true;
            IsReflecting = false;
        }
        else if (HP <= hpTreshold2 && !stage2)
        {
            MasterAudio.PlaySoundAndForget("rare.crash", 1f);

            Animator.SetTrigger("stageChange");
            Animator.SetTrigger("2to3");
            Speed = speedStage2;
            stage2 = true;
        }
    }

    public override void Death()
    {
        base.Death();
    }
}
