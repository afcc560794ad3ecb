/*
 * Runs a pooled enemy that appears at a random point near the top of the screen, walks downward
 * and reacts to hits from player projectiles, the player, fort structures and meteors. Animator
 * state callbacks registered in StatesInit drive movement, footstep audio, the death sequence and
 * deactivation, so tagged "walk" and "death" states steer control flow. A lethal hit sets IsDead,
 * triggers the "death" animation, awards score and may drop a buff. Entering the death state later
 * calls Death, which grants experience and raises EnemyDiedEvent. IsDead is the shared flag that
 * keeps kill rewards from being paid twice.
 */
using System;
using System.Collections;
using UnityEngine;
using DarkTonic.MasterAudio;

public class EnemyClass : MonoBehaviour, IPoolObject
{
    /// <summary>
    /// Raised from Death with this enemy, once per entry into a "death"-tagged state.
    /// </summary>
    public delegate void EnemyDied(EnemyClass enemy);
    public event EnemyDied EnemyDiedEvent;

    protected Animator Animator;
    protected float BaseSpeed;

    protected EnemyProjectyleType projType;
    /// <summary>
    /// PointsForKill is scaled by combo and score modifier on kills; PenaltyPoints is subtracted
    /// when the enemy reaches the bottom.
    /// </summary>
    protected int PointsForKill;
    protected int PenaltyPoints;
    protected float PointsForHit;
    protected int expForDeath;

    /// <summary>
    /// Compared against Random.value in [0,1], so 0.25 drops a buff on about one kill in four.
    /// </summary>
    protected float DropChance;
    protected BuffType[] DropableBuffs;
    protected StateMachineEvent[] states;
    
    /// <summary>
    /// When true, a non-SuperArrow projectile is turned back instead of stunning; its damage is
    /// still applied first.
    /// </summary>
    protected bool IsReflecting;

    protected BoxCollider2D box;

    public bool isDamaged = false;

    [SoundGroup]
    public string PlayStepEvent;
    [SoundGroup]
    public string StopStepEvent;
    [SoundGroup]
    protected string ShootSound;
    [SoundGroup]
    protected string HitSound;

    protected GameObject waveManager;

    private bool IsBuffed { get; set; }

    protected int HP { get; set; }
    public float Speed { get; set; }
    public float SpeedModifer { get; set; }
    public int Penalty { get { return PenaltyPoints; } }

    public bool IsDead { get; set; }

    /// <summary>
    /// Distance moved per frame, e.g. Speed 2, modifier 0.5 and deltaTime 0.02 give 0.02 units.
    /// </summary>
    protected float TotalSpeed { get { return Speed * SpeedModifer * Time.deltaTime; } }

    public HUDText HudText { get; private set; }

    void OnLevelWasLoaded(int level)
    {
        if (level == 1)
            gameObject.SetActive(false);
    }

    void Awake()
    {
        Animator = GetComponent<Animator>();

        // Needs PlayerController.Instance and its Class to exist at Awake; the hit sound is picked
        // once from the player's projectile type.
        if (PlayerController.Instance.Class.ProjectyleType == ProjectyleType.Stone)
            HitSound = "rock.hit";
        else
            HitSound = "hit.character";
    }

    protected virtual void OnEnable()
    {
        // Resets per-activation state, because pooled enemies are re-enabled rather than
        // recreated.
        Animator.speed = 1.0f;
        float yPos = UnityEngine.Random.Range(7.1f, 7.4f);
        // Spawn x lies in [-4.3, 5.5] and y in [7.1, 7.4].
        transform.localPosition = new Vector3(UnityEngine.Random.Range(-4.3f, 5.5f), yPos);
        SpeedModifer = 1.0f;
        IsDead = false;
        waveManager = GameObject.Find("WaveManager");
        // Paired with the Destroy in OnDisable, which removes this collider when the enemy is
        // deactivated.
        box = gameObject.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        isDamaged = false;
    }

    protected void StatesInit()
    {
        // Requires Animator from Awake; each call adds another set of handlers, so it belongs once
        // per component.
        states = Animator.GetBehaviours<StateMachineEvent>();

        for (int i = 0; i < states.Length; i++)
        {
            states[i].OnStateMachineEntered += (Animator animator, int stateMachinePathHash) =>
            {
                // Integer Random.Range excludes 7, so deathIndex is 0 to 6.
                animator.SetInteger("deathIndex", UnityEngine.Random.Range(0, 7));
            };

            states[i].OnStateEntered += (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) =>
            {
                //States
                if (stateInfo.IsTag("walk"))
                    MasterAudio.FireCustomEvent(PlayStepEvent, transform.position);

                else if (stateInfo.IsTag("death"))
                {
                    MasterAudio.FireCustomEvent(StopStepEvent, transform.position);
                    // Death runs on entering the death state, not at the hit, so experience and
                    // EnemyDiedEvent follow the animation.
                    this.Death();

                    transform.position = new Vector3(transform.position.x, (transform.position.y - 0.35f));
                    Animator.speed = 1.0f;
                }
            };

            states[i].OnStateExited += (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) =>
            {
                if (stateInfo.IsTag("death")) {
                    // Deactivation runs OnDisable, which strips the collider and this component;
                    // the object is parked off-screen at y 10.
                    gameObject.SetActive(false);
                    transform.localPosition = new Vector3(0.0f, 10.0f, 0.0f);
                }
            };

            states[i].OnStateUpdated += (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) =>
            {
                if (stateInfo.IsTag("walk"))
                {
                    if (transform.position.y > -0.5f)
                    {
                        // Lower enemies draw in front, e.g. y 2 gives round(-2/4*100) = -50 while
                        // y -0.4 gives 10.
                        GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt(-transform.position.y / 4.0f * 100);
                        transform.position -= transform.up * TotalSpeed;
                    }
                    else
                    {
                        // Passing y -0.5 costs the player one HP and PenaltyPoints; Death then
                        // grants no experience because of its y check.
                        Animator.SetTrigger("death");
                        Animator.speed = 1.0f;
                        PlayerController.Instance.HP--;
                        PlayerController.Instance.Score -= PenaltyPoints;
                        IsDead = true;
                        ShowHUDText(string.Format("-{0}", PenaltyPoints), Color.white, 0.0f);
                    }
                }
            };
        }
    }

    protected virtual void Shoot()
    {
        // Takes a pooled projectile, sets its type from projType and places it 0.2 left of the
        // enemy.
        GameObject enemyProjectile = PoolManager.Instance.EnemiesProjectilesPool.Object;

        enemyProjectile.SetActive(true);
        enemyProjectile.GetComponent<EnemyProjectile>().Type = projType;
        enemyProjectile.transform.localPosition = new Vector3(this.transform.localPosition.x - 0.2f, this.transform.localPosition.y);
        enemyProjectile.transform.localScale = Vector3.one;
        MasterAudio.PlaySoundAndForget(ShootSound);
    }

    protected virtual void OnDisable()
    {
        // Restores sprite colour and sorting, then destroys the collider and this component, so
        // the enemy behaviour must be added again before reuse.
        GetComponent<SpriteRenderer>().color = Color.white;
        GetComponent<SpriteRenderer>().sortingOrder = 1;
        Destroy(gameObject.GetComponent<BoxCollider2D>());
        Destroy(this);
    }

    public IEnumerator DamageOverTime(int dmg, string name)
    {
        isDamaged = true;
        // Subtracts dmg once per second while HP exceeds 1, e.g. HP 5, dmg 2 goes 5, 3, 1 over two
        // ticks; HP 1 skips straight to the kill.
        while (HP > 1)
        {
            // An "iceWall" source freezes the animation; other sources play stun each tick.
            if (name == "iceWall")
                Animator.speed = 0.0f;
            else
                Animator.SetTrigger("stun");
            HP -= dmg;
            WaitForSeconds wait = new WaitForSeconds(1.0f);
            yield return wait;
        }
        // Skips rewards if a collision already killed the enemy while the coroutine waited.
        if (!IsDead)
        {
            IsDead = true;
            Animator.speed = 1.0f;

            PlayerController.Instance.Score += Mathf.RoundToInt(PointsForKill * PlayerController.Instance.scoreModifer);
            ShowHUDText(string.Format("+{0}", PointsForKill), Color.white, 0.0f);
            Drop();
            Animator.SetTrigger("death");
        }
    }

    public void ShowHUDText(string text, Color _col, float time)
    {
        // The HUD text is created once, parented to the UI camera and set to follow this enemy;
        // OnDestroy removes it.
        if (HudText == null && gameObject != null)
        {
            HudText = Instantiate<HUDText>(Resources.Load<HUDText>("Prefabs/HUDText"));
            HudText.transform.SetParent(UICamera.mainCamera.transform);
            UIFollowTarget tgt = this.HudText.gameObject.AddComponent<UIFollowTarget>();
            tgt.target = this.transform;
        }

        HudText.Add(text, _col, time);
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // playerProj is null for non-projectile colliders; the crit roll and totalScore are
        // computed before the IsDead check.
        PlayerProjectile playerProj = collision.gameObject.GetComponent<PlayerProjectile>();
        //Crit logic
        float value = UnityEngine.Random.value;
        float critChance = PlayerController.Instance.Class.CritChance.Value;
        float critDmg = PlayerController.Instance.Class.CritDmg.Value;
        // E.g. PointsForKill 10, combo 1.2, score modifier 1.5 gives 18.
        int totalScore = Mathf.RoundToInt(PointsForKill * EventManagerScript.ComboValue * PlayerController.Instance.scoreModifer);
        if (IsDead)
            return;
        if (collision.CompareTag("Player"))
        {
            // Touching the player always kills the enemy, but only scores and counts a kill while
            // the player is invincible.
            if (PlayerController.Instance.isInvincible)
            {
                EventManagerScript.TotalKills++;
                PlayerController.Instance.Score += totalScore;
                ShowHUDText(string.Format("+{0}", totalScore), Color.white, 0.0f);
            }
            Animator.SetTrigger("death");
            IsDead = true;
        }
        else if (collision.CompareTag("PlayerProjectile"))
        {
            // Each projectile hit raises the combo by 0.1 before damage is dealt.
            EventManagerScript.ComboValue += 0.1f;
            // Stone and ballista shots never crit; a crit deals Dmg times CritDmg, e.g. 10 times
            // 1.5 gives 15.
            if (value <= critChance && playerProj.Type != ProjectyleType.Stone && playerProj.Type != ProjectyleType.BalistaProjectile)
            {
                HP -= Mathf.RoundToInt(playerProj.Dmg * critDmg);
                ShowHUDText("CRIT!", Color.red, 0.0f);
            }
            else
            {
                HP -= Mathf.RoundToInt(playerProj.Dmg);
            }
            // Stones are flagged as crashed and bypass both the reflect and stun branches.
            if (playerProj.Type == ProjectyleType.Stone)
                playerProj.CrashedStone = true;

            else if (IsReflecting)
            {
                if (playerProj != null)
                {
                    if (!playerProj.SuperArrow)
                    {
                        // Reflection turns the projectile 180 degrees, slows it to 0.38 and moves
                        // it to layer 13.
                        Animator.SetTrigger("reflect");
                        collision.gameObject.transform.Rotate(0, 0, 180);
                        collision.gameObject.layer = 9;
                        playerProj.SpeedModifer = 0.38f;
                        playerProj.gameObject.layer = 13;
                        MasterAudio.PlaySoundAndForget("rare.shield");
                    }
                }
            }
            else
            {
                Animator.SetTrigger("stun");
                MasterAudio.PlaySoundAndForget(HitSound);
                // SuperArrow projectiles pass through; others are returned to inactive.
                if (playerProj != null && !playerProj.SuperArrow)
                {
                    playerProj.gameObject.SetActive(false);
                }
            }
            // Only arrow, hammer and fireball hits count toward TotalHits.
            if (playerProj.Type == ProjectyleType.Arrow || playerProj.Type == ProjectyleType.Hammer|| playerProj.Type == ProjectyleType.Fireball)
            {
                EventManagerScript.TotalHits++;
            }
            if (HP < 1 && !IsDead)
            {
                Animator.SetTrigger("death");

                EventManagerScript.TotalKills++;
                Drop();

                PlayerController.Instance.Score += totalScore;
                ShowHUDText(string.Format("+{0}", totalScore), Color.white, 0.0f);

                IsDead = true;
            }

        }
        else if (collision.CompareTag("FortWall") || collision.CompareTag("FortTower") || collision.CompareTag("Ballista"))
        {
            // Fort structures kill outright by setting HP to zero.
            HP -= HP;
            Animator.SetTrigger("death");
            EventManagerScript.TotalKills++;
            Drop();
            PlayerController.Instance.Score += totalScore;
            ShowHUDText(string.Format("+{0}", totalScore), Color.white, 0.0f);
            IsDead = true;
        }
        else if (collision.CompareTag("Meteorit"))
        {
            HP -= collision.GetComponent<MeteorScript>().dmg;
            if (HP < 1)
            {
                Animator.SetTrigger("death");
                EventManagerScript.TotalKills++;
                Drop();
                PlayerController.Instance.Score += totalScore;
                ShowHUDText(string.Format("+{0}", totalScore), Color.white, 0.0f);
                IsDead = true;
            }
        }

    }

    public virtual void Death()
    {
        Character character = PlayerController.Instance.Class;
        // Experience is granted only above y -0.5 and while the player is below max level.
        if (transform.position.y > -0.5f && character.curLevel < character.maxLevel)
        {
            PlayerController.Instance.PlayerExp += expForDeath;
        }
        // Stops DamageOverTime so it cannot reward the kill again.
        StopAllCoroutines();
        MasterAudio.PlaySoundAndForget("goblin.dead");
        if (EnemyDiedEvent != null)
        {
            EnemyDiedEvent(this);
        }
    }

    void Drop()
    {
        if (UnityEngine.Random.value <= DropChance && DropableBuffs != null)
        {
            // Integer Random.Range excludes Length, so any index is valid; the Buff constructor
            // does the work and the local is not used further.
            Buff buff = new Buff(DropableBuffs[UnityEngine.Random.Range(0, DropableBuffs.Length)], transform);
        }
    }

    public void Despawn()
    {
        StopAllCoroutines();
        // Deactivation runs OnDisable, which already destroys this component before the explicit
        // Destroy.
        this.gameObject.SetActive(false);
        Destroy(this.GetComponent<EnemyClass>());
    }

    void OnDestroy()
    {
        // The HUD text is parented to the UI camera, not to this enemy, so it must be destroyed
        // explicitly.
        if (this.HudText != null)
            Destroy(this.HudText.gameObject);
    }
}
