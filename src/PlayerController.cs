/*
 * Player singleton, created or found before the first scene loads and kept across scenes.
 * Assigning Class wires the character's skill assets into the Skill and SuperSkill delegates,
 * hooks the animator's state events and starts SP regeneration. Each frame Update reads
 * CustomInput to move the player, fire skills and drive the animator; attacks run as a coroutine
 * started when an attack-tagged animator state is entered. Score, HP, SP and experience raise
 * change callbacks, and scores and experience are written to PlayerPrefs. Loading level 1 tears
 * the class down, and loading the game level resets stats and creates the floating HUD text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerController : MonoBehaviour {

	/// <summary>
	/// Multicast delegates: CharacterInit appends the class's Use methods with +=, and the
	/// menu-level path sets both to null before clearing Class.
	/// </summary>
	public Action<Transform> Skill;
	public Action<Transform> SuperSkill;

    public event Action<int> ScoreChanged;
    public event Action<int> BestScoreChange;
    public event Action<int> LastScoreChange;

    public static PlayerController Instance { get; private set; }

    /// <summary>
    /// Runs before any scene loads and uses a scene instance or the Resources prefab;
    /// DontDestroyOnLoad keeps it alive so OnLevelWasLoaded sees every later level.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnRuntimeMethodLoad()
    {
        PlayerController player = FindObjectOfType<PlayerController>();

        if (player == null)
        {
            player = Instantiate(Resources.Load<PlayerController>("Prefabs/Player"));
        }

        DontDestroyOnLoad(player);

        Instance = player;
    }

    int score;

    public int Score {
        get
        {
            return score;
        }
        // Outside the NotStarted state every assignment writes LastScore and possibly BestScore to
        // PlayerPrefs, including the reset to 0 at round start.
        set
        {
            score = value;
            if(GameManager.Instance.StateManager.CurrentState != GameState.NotStarted ) {
                SaveScore();
            }

            if(ScoreChanged != null) {
                ScoreChanged(score);
            }
        }
    }

    /// <summary>
    /// BestScore and LastScore are set only by ResetStats from PlayerPrefs, so their events report
    /// the stored values from before the current round.
    /// </summary>
    public int bestScore;
    private int BestScore {
        get {
            return bestScore;
        }
        set {
            bestScore = value;

            if(BestScoreChange != null) {
                BestScoreChange(bestScore);
            }
        }
    }
    private int lastScore;
    private int LastScore {
        get {
            return lastScore;
        }
        set {
            lastScore = value;
            if(LastScoreChange != null) {
                LastScoreChange(lastScore);
            }
        }
    }

    int hp;
    /// <summary>
    /// No clamping: Death lowers it by one, and ResetStats sets it to 10.
    /// </summary>
    public int HP {
        get
        {
            return hp;
        }
        set
        {
            hp = value;

            if (HPChanged != null)
            {
                HPChanged(hp);
            }
        }
    }

    /// <summary>
    /// A public field rather than an event, so outside code can replace it as well as subscribe; SP
    /// itself is capped by Update and SPRecover, not by its setter.
    /// </summary>
    public Action<float> SPChanged;
    float sp;
    public float SP {
        get {
            return sp;
        }
        set {
            sp = value;

            if(SPChanged != null) {
                SPChanged(sp);
            }
        }
    }

    Character character;
    /// <summary>
    /// The setter stores the value, runs CharacterInit, which returns at once for null, and then
    /// copies it to LastClass, so clearing Class also clears LastClass.
    /// </summary>
    public Character Class
    {
        get
        {
            return character;
        }
        set
        {
            character = value;
            CharacterInit();

            LastClass = character;
        }
    }

    public Character LastClass;

    protected SpriteRenderer Renderer;
    protected Animator Animator;

    [SerializeField]
    private GameObject Bubble;
    public GameObject levelUpAnim;

    public bool canMove;

    [HideInInspector]
    public bool isBlinking;

    /// <summary>
    /// Its setter shows or hides Bubble; within this class it is set false only by ResetStats.
    /// </summary>
    bool _isInvincible;
    [HideInInspector]
    public bool isInvincible {
        get {
            return _isInvincible;
        }
        set {
            _isInvincible = value;

            OnInvincibilityChanged(_isInvincible);
        }
    }

    public float SkillCost;
    public float SuperSkillCost;

    public int PointsForDeath;

    bool canAttack;

    public HUDText HudText { get; private set; }
    UIFollowTarget _followTarget;

    public float spRecovery;
    public float scoreModifer;

    /// <summary>
    /// Distance per frame: a speed of 3 at 60 fps gives 0.05 units, which Update then multiplies by
    /// the input axis.
    /// </summary>
    private float TotalSpeed {
        get {
            return Class.MovementSpeed.Value * Time.deltaTime;
        }
    }

    public Action<int> ExpChange;


    int _exp;
    /// <summary>
    /// The value goes through Class.CurrentExp and is read back, so _exp holds whatever the
    /// character keeps; it is saved under the class name plus "_expCurrent" and needs Class to be
    /// set.
    /// </summary>
    public int PlayerExp {
        get {
            return _exp;
        }
        set {
            Class.CurrentExp = value;
            _exp = Class.CurrentExp;

            PlayerPrefs.SetInt(Class.name + "_expCurrent", _exp);

            if(ExpChange != null) {
                ExpChange(_exp);
            }
        }
    }

    public event Action<int> HPChanged;
    public string lastStatName1, lastStatName2;
    public float lastStatValue1, lastStatValue2;

    private void OnLevelWasLoaded(int level) 
    {
        //Back to menu
        if(level == 1) {
            if(character != null) {
                character.StatUninit();
                Skill = null;
                SuperSkill = null;
                Class = null;
                Animator.runtimeAnimatorController = null;
                StopAllCoroutines();
            }
        } else if(level == (int)Levels.Game) {
            // The game level assumes a class was already chosen, since character is used without a
            // null check.
            character.StatInit();
            // CharacterInit copied the experience before StatInit loaded the saved amount.
            _exp = character.CurrentExp;
            ResetStats();

            // The HUD text lives under the UI camera and follows this transform; ShowHUDText
            // depends on it being created here.
            HudText = Instantiate(Resources.Load<HUDText>("Prefabs/HUDText"));
            HudText.transform.SetParent(UICamera.mainCamera.transform);
            HudText.gameObject.AddComponent<UIFollowTarget>().target = transform;
        }
    }

    protected virtual void Awake() {
        Animator = GetComponent<Animator>();
        Renderer = GetComponent<SpriteRenderer>();
    }

    public void ShowHUDText(string text, Color _col, float time) {
        HudText.Add(text, _col, time);
    }

    public void ResetStats() {
        // The stored scores are read before Score = 0, because that assignment can overwrite
        // LastScore in PlayerPrefs.
        BestScore = PlayerPrefs.GetInt("BestScore");
        LastScore = PlayerPrefs.GetInt("LastScore");

        ResetPlayerPosition();

        isBlinking = false;

        isInvincible = false;

        Score = 0;

        HP = 10;

        // SuperSkillCost is derived here, so it is always twice the skill cost: 300.
        SkillCost = 150;
        SuperSkillCost = SkillCost * 2;

        SP = 0;
        PointsForDeath = 100;

        canAttack = true;
        canMove = true;

        UpdateRecovery();

        Renderer.color = new Color(1, 1, 1, 1);
    }

    public void UpdateRecovery() {
        // Intelligence 60 gives sqrt(900) / 10 = 3 SP per 0.1 s tick, or 30 SP per second, so a
        // 150-point skill takes 5 s to afford.
        spRecovery = 1f * Mathf.Sqrt(Class.Intelligence.Value * 15) / 10;
    }

    IEnumerator SPRecover() {
        // Because SP is capped at SuperSkillCost, it stays below twice that cost whenever the cost
        // is positive, so regeneration continues until coroutines are stopped, as on the menu
        // path.
        while(SP < SuperSkillCost * 2) {
            SP += spRecovery;

            if(SP > SuperSkillCost) {
                SP = SuperSkillCost;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// LastScore is written on every call, including negative scores after death penalties;
    /// BestScore is written only when the score is strictly higher.
    /// </summary>
    void SaveScore() {
        PlayerPrefs.SetInt("LastScore", Score);
        if(Score > PlayerPrefs.GetInt("BestScore")) {
            PlayerPrefs.SetInt("BestScore", Score);
        }
    }

    /// <summary>
    /// Entering a skill-tagged state freezes movement and sets isBlinking, which makes hits
    /// ignored; leaving it fires SuperSkill, so the super skill's effect lands when its animation
    /// ends.
    /// </summary>
    void CharacterInit() {
        if(character == null) {
            return;
        }

        Animator.runtimeAnimatorController = character.CharacterAC;

        Skill += character.Skill.Use;
        SuperSkill += character.SuperSkill.Use;

		var states = Animator.GetBehaviours<StateMachineEvent>();

        for (int i = 0; i < states.Length; i++)
        {
            states[i].OnStateEntered += (a, si, li) =>
            {
                if (si.IsTag("skill"))
                {
                    canMove = false;
                    isBlinking = true;
                }
                if (si.IsTag("attack"))
                {
                    // Attack loops for as long as fire is held, so each attack-tagged state entry
                    // starts one firing run.
                    StartCoroutine(Attack());
                }
            };

            states[i].OnStateExited += (a, si, li) =>
            {
                if (si.IsTag("skill"))
                {
                    canMove = true;
                    isBlinking = false;

                    if (SuperSkill != null)
                    {
                        SuperSkill(transform);
                    }
                }
            };
        }

        StartCoroutine(SPRecover());

        Renderer.sortingOrder = Mathf.RoundToInt(-(transform.position.y / 4) * 100);

		_exp = character.CurrentExp;
    }

    void Update() {
        if(Class == null) {
            return;
        }

        if(SP > SuperSkillCost) {
            SP = SuperSkillCost;
        }

        float axis = CustomInput.Axis;

        // SkillUse is cleared only when the skill fires, so a press made without enough SP stays
        // pending until movement is allowed and SP reaches the cost.
        if(CustomInput.SkillUse && canMove && Skill != null && SP >= SkillCost) {
            if (Skill != null)
            {
                Skill(transform);
            }

            CustomInput.SkillUse = false;
        }

        // The superSkill flag follows the input only while it is affordable and is forced off
        // below the cost; the SP is deducted later, by the ability's Use.
        if(SuperSkill != null && SP >= SuperSkillCost) {
            Animator.SetBool("superSkill", CustomInput.SuperSkillUse);
        }

        if(SP < SuperSkillCost) {
            Animator.SetBool("superSkill", false);
        }

        // While an Attack run holds canAttack false, the attack flag keeps its last value.
        if (canAttack)
        {
            Animator.SetBool("attack", CustomInput.Fire);
        }
        if(Class.name == "Archer") {
            // The animation speed is the inverse of the attack delay: a delay of 0.5 s plays the
            // attack at twice normal speed.
            Animator.SetFloat("attackSpeed", (1f / Class.AttackDelay.Value));
        }
        if(Class.name == "Builder") {
            Animator.SetFloat("attackSpeed", (1f / Class.AttackDelay.Value));
        }
        if(Class.name == "Wizard") {
            Animator.SetFloat("attackSpeed", (1f / Class.AttackDelay.Value));
        }

        Animator.SetFloat("walkDirection", axis);

		// Motion is allowed only toward the inside of the range -4.6 to 5.8, so at either edge
		// only inward input moves the player.
		if (transform.localPosition.x > -4.6f && axis < 0f || transform.localPosition.x < 5.8f && axis > 0f) {
            if(canMove) {
                transform.localPosition += transform.right * (TotalSpeed) * axis;
            }
		}

        if (Animator.GetFloat("walkDirection") != 0)
        {
            DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("PlayCharStep", transform.position);
        }
        else
        {
            DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("StopCharStep", transform.position);
        }
    }

    /// <summary>
    /// Ignored during the NotStarted state and while invincible or blinking; projectiles can be dodged with
    /// chance Evasion (0 to 1), body contact cannot.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D collision) {
        if(Class != null && GameManager.Instance.StateManager.CurrentState != GameState.NotStarted) {
            if(isInvincible || isBlinking) {
                return;
            }

            // One random value is drawn per hit; with an Evasion of 0.25, a value of 0.25 or below
            // dodges.
            float randomValue = UnityEngine.Random.value;
            if (isInvincible || isBlinking)
            {
                return;
            }

            if (collision.CompareTag("Enemy"))
            {
                // Enemy contact always kills, with no evasion roll.
                Death();
            }
            // PlayerProjectile is included, so the player's own projectiles can hit the player and
            // are consumed when they do.
            if (collision.gameObject.CompareTag("EnemyProjectile") || collision.gameObject.CompareTag("PlayerProjectile"))
            {
                if (randomValue <= Class.Evasion.Value)
                {
                    ShowHUDText(Localization.Get("dodge"), Color.green, 0);
                }
                else
                {
                    collision.gameObject.SetActive(false);
                    Death();
                }
            }
         }
     }

    IEnumerator Blink() {
        isBlinking = true;
        
        // Alpha goes 0.6, 1, 0.6 and so on over 8 steps of 0.25 s, so the 2 s blink ends fully
        // opaque in the colour captured at the start.
        var alpha = 0.6f;
        Color tmp = Renderer.color;

        for(int i = 0; i < 8; i++) {
            Renderer.color = new Color(tmp.r, tmp.g, tmp.b, alpha);
            alpha = alpha.Equals(1f) ? 0.6f : 1f;
            yield return new WaitForSeconds(0.25f);
        }

        isBlinking = false;
    }

    IEnumerator Invincibility() {
        isInvincible = true;

        yield return new WaitForSeconds(5);

        // After 5 s only the bubble's end animation is triggered; isInvincible stays true here.
        Bubble.GetComponent<Animator>().SetTrigger("end");
    }

    void Death() {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("character.death");

        EventManagerScript.TotalDeaths ++;

        HP--;
        // With PointsForDeath at 100, a score of 40 becomes -60, and the Score setter saves that
        // value.
        Score = Score - PointsForDeath;

        ResetPlayerPosition();

        // On the last life neither blink nor invincibility starts.
        if(HP > 0) {
            StartCoroutine(Blink());
            StartCoroutine(Invincibility());
        }
    }

    IEnumerator Attack()
    {
        // canAttack stays false for the whole run; releasing fire or losing movement ends the loop
        // and restores it.
        while (CustomInput.Fire && canMove)
        {
            canAttack = false;

            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(character.ShootSound);

            EventManagerScript.TotalProjectiles ++;

            // The x offsets from the player are 0.2 for Archer, 0.55 for Builder and 0.3 for
            // Wizard, and y is a fixed world height of -0.1.
            float xPos = 0.2f;
            
            GameObject go = PoolManager.Instance.PlayerProjectilesPool.Object;
            go.SetActive(true);

            go.GetComponent<PlayerProjectile>().Type = Class.ProjectyleType;

            if (Class.name == "Archer")
            {
                go.transform.position = new Vector3(transform.position.x + xPos, -0.1f);
            }
            if(Class.name == "Builder") {
                go.transform.position = new Vector3(transform.position.x + xPos + 0.35f, -0.1f);
            }
            if(Class.name == "Wizard") {
                go.transform.position = new Vector3(transform.position.x + xPos + 0.1f, -0.1f);
            }

            go.transform.localScale = Vector3.one;

            // Holding fire with a 0.5 s delay fires roughly one projectile every half second.
            float wait = Class.AttackDelay.Value;

            yield return new WaitForSeconds(wait);
        }

        canAttack = true;
    }

    void ResetPlayerPosition() {
        // Every reset and every death returns the player to local position (0, -1.2).
        transform.localPosition = new Vector3(0, -1.2f, 0);
    }

    void OnInvincibilityChanged(bool state) {
        // The bubble's visibility simply mirrors the invincibility flag.
        Bubble.SetActive(state);
    }
}
