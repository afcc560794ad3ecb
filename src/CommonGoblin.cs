using UnityEngine;

/// <summary>
/// The plain goblin WaveManager spawns when no other kind is due; it only walks.
/// </summary>
public class CommonGoblin : EnemyClass
{
    protected override void OnEnable()
    {
        base.OnEnable();
        // From wave 13 on, the stronger red variant spawns with double HP.
        if (waveManager.GetComponent<WaveManager>()._waveNumber < 13)
        {
            Animator.runtimeAnimatorController = GameManager.Instance.Common;
            StatesInit();

            HP = 3;
            BaseSpeed = 0.5f;
            PointsForKill = 10;
            expForDeath = 1;
        }
        else
        {
            Animator.runtimeAnimatorController = GameManager.Instance.RedCommon;
            StatesInit();

            HP = 6;
            BaseSpeed = 0.53f;
            PointsForKill = 15;
            expForDeath = 2;
        }
        // Letting this goblin through costs the same as killing it gives.
        PenaltyPoints = PointsForKill;
        PointsForHit = 1;

        Speed = BaseSpeed;

        PlayStepEvent = "PlayNormalGoblinsStep";
        StopStepEvent = "StopNormalGoblinsStep";

        box.offset = new Vector2(0.05f, -0.37f);
        box.size = new Vector2(0.44f, 0.19f);
    }
}
