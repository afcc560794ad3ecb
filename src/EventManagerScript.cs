/*
 * Keeps per-battle statistics in static fields, runs a combo multiplier that falls back to 1 after
 * a quiet spell, and reacts to player events. OnEnable resets the counters, starts the combo-decay
 * and falling-stone coroutines and subscribes to HP, experience and game-state events; OnDisable
 * removes the same handlers. A health drop shakes the camera, and death picks a GameResult and
 * opens the result form. Reaching the experience threshold raises the level and two stats, saves
 * them to PlayerPrefs, fills the notice form and sends an analytics event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Analytics;

///Global state machine Event manager.
/// Controls data values 
public class EventManagerScript : MonoBehaviour
{
    #region FIelds

    public GameObject resultForm;

    [SerializeField] WaveManager _waveManager;
    [SerializeField] NotificationFormScript noticeForm;
    [SerializeField] TutorialFormScript tutorialForm;
    [SerializeField] GameObject fallStones;
    [SerializeField] ScreenShake shakeCamera;

    /// <summary>
    /// Static counters are reset in OnEnable, so each enable starts a fresh tally that other code
    /// can read without a reference to this component.
    /// </summary>
    public static int TotalKills = 0;

    public static float TotalMaxCombo;
    public static int TotalWaveNumber;
    public static int TotalDeaths = 0;

    public static float TotalProjectiles = 0;
    public static float TotalHits = 0;
    public static float CurrentShotsAllNumber = 0;
    public static float CurrentShotsInNumber = 0;

    public static int TotalSkillUse = 0;
    public static int TotalSuperSkillUse = 0;

    /// <summary>
    /// Countdown that ClearCombo lowers by 1 per second; the ComboValue setter refills it to 1.5.
    /// </summary>
    static float time;
    static float _combo;

    public static int _maxCombo;

    void OnLevelWasLoaded(int level)
    {
        if (level != (int)Levels.Game)
            return;
    }

    void OnEnable()
    {
        TotalKills = 0;
        TotalWaveNumber = 1;
        TotalDeaths = 0;
        TotalProjectiles = 0;
        TotalHits = 0;

        CurrentShotsAllNumber = 0;
        CurrentShotsInNumber = 0;

        TotalSkillUse = 0;
        TotalSuperSkillUse = 0;

        // The combo starts at 1, so the peak-combo record also starts at 1, never 0.
        _combo = 1;
        TotalMaxCombo = _combo;

        StartCoroutine(ClearCombo());

        PlayerController.Instance.HPChanged += OnHealthChange;
        PlayerController.Instance.ExpChange += OnExpChange;

        GameManager.Instance.StateManager.StateChangedEvent += StateChanged;

        // Seeding prevHP with the current HP lets the first HPChanged compare against real
        // starting health; against 0, the first hit would not shake the camera.
        prevHP = PlayerController.Instance.HP;

        // The tutorial appears only on the first battle load: the game pauses behind it and the
        // flag is cleared so later loads skip it.
        if (GameManager.Instance.isFirstBattleLoad)
        {
            tutorialForm.gameObject.SetActive(true);
            GameManager.Instance.StateManager.SetGameOnPause();
            GameManager.Instance.isFirstBattleLoad = false;
        }

        StartCoroutine(SpawnStones());
    }

    public static event Action<float> ComboValueChanged;

    /// <summary>
    /// Assigning a value fires ComboValueChanged and refills the decay timer, but the timer is
    /// refilled only when at least one listener is subscribed.
    /// </summary>
    public static float ComboValue
    {
        get { return _combo; }
        set
        {
            _combo = value;

            if (ComboValueChanged != null)
            {
                ComboValueChanged(_combo);
                time = 1.5f;
            }
        }
    }

    int prevHP;

    /// <summary>
    /// Scratch outputs of GetStat, read right after each call; the next call overwrites them.
    /// </summary>
    Stat CharStat;
    string statLoc;

    Character plClass;

    void Awake()
    {
        plClass = PlayerController.Instance.Class;
    }

    private void Update()
    {
        // The peak combo is polled each frame, not in the setter.
        if (_combo > TotalMaxCombo)
            TotalMaxCombo = _combo;
    }

    /// <summary>
    /// The camera shakes only when HP falls below the last value seen; while the player is alive,
    /// prevHP follows every change, including heals.
    /// </summary>
    void OnHealthChange(int hp)
    {
        if (PlayerController.Instance.HP > 0)
        {
            if (prevHP > hp)
            {
                shakeCamera.ShakeIt();
            }

            prevHP = hp;
        }
        else
        {
            // The wave reached picks the outcome: dying on wave 15 gives Defeat, on wave 16 or
            // later HeroicDeath. The value is stored before the result form opens.
            if(_waveManager._waveNumber < 16)
                gameResult = GameResult.Defeat;
            else
                gameResult = GameResult.HeroicDeath;

            resultForm.SetActive(true);
        }

    }

    void OnExpChange(int exp)
    {
        // A level-up needs experience at or above ExpToLevel and a level below maxLevel. Once
        // curLevel reaches maxLevel, no further level-ups happen.
        if (PlayerController.Instance.PlayerExp >= plClass.ExpToLevel && plClass.curLevel < plClass.maxLevel)
        {

            // The threshold advances and experience resets to 0 only when the new level is not the
            // last. On the final step, ShiftExp, ExpToLevel and PlayerExp are left as they are.
            // Any experience above the threshold is dropped, not carried over.
            if (plClass.curLevel + 1 != plClass.maxLevel)
            {
                plClass.ShiftExp++;
                plClass.ExpToLevel = plClass.ExpToLevelUp[plClass.ShiftExp, 0];
                PlayerController.Instance.PlayerExp = 0;
            }
            plClass.curLevel++;
            PlayerController.Instance.levelUpAnim.SetActive(true);
            MasterAudio.PlaySoundAndForget("level.up");
            string LevelUpText = Localization.Get("level_up");
            PlayerController.Instance.ShowHUDText(LevelUpText, Color.yellow, 0);
            GameManager.Instance.isLevelUp = true;
            noticeForm.gameObject.SetActive(true);
            noticeForm.sprite.spriteName = plClass.name + ".icon";
            // curLevel counts from 0, so the shown level is one higher: going from 0 to 1 displays
            // level 2.
            noticeForm.noticeTexts[0] = string.Format(Localization.Get("notice_level_up"), plClass.curLevel + 1);

            // Stat tables are read at curLevel - 1 after the increment, so the first level-up (0
            // to 1) uses index 0. This stat must be fully handled before the second GetStat call
            // replaces CharStat and statLoc.
            string firstStatName = plClass.LvlUpStat1[plClass.curLevel - 1];
            GetStat(firstStatName);
            PlayerController.Instance.lastStatName1 = firstStatName;
            // The value before the increase is kept on the player; the raised value goes only to
            // PlayerPrefs.
            PlayerController.Instance.lastStatValue1 = CharStat.BaseValue;
            float curStatValue = CharStat.BaseValue + plClass.LvlUpStatValue1[plClass.curLevel - 1];
            noticeForm.noticeTexts[1] = string.Format(Localization.Get(statLoc));
            // The key is the character name followed by the stat name. LoadStat gets that same key
            // right after the write.
            PlayerPrefs.SetFloat(plClass.CharacterName + firstStatName, curStatValue);
            CharStat.LoadStat(plClass.CharacterName + firstStatName);

            string secondStatName = plClass.LvlUpStat2[plClass.curLevel - 1];
            GetStat(secondStatName);
            PlayerController.Instance.lastStatName2 = secondStatName;
            PlayerController.Instance.lastStatValue2 = CharStat.BaseValue;
            float curStatValue2 = CharStat.BaseValue + plClass.LvlUpStatValue2[plClass.curLevel - 1];
            noticeForm.noticeTexts[2] = string.Format(Localization.Get(statLoc));
            PlayerPrefs.SetFloat(plClass.CharacterName + secondStatName, curStatValue2);
            CharStat.LoadStat(plClass.CharacterName + secondStatName);

            // Both stat writes are flushed to disk together before the notice sequence starts.
            PlayerPrefs.Save();

            StartCoroutine(noticeForm.NextStep(3));

            string eventKey = "levelUp";

            Dictionary<string, object> dict_LevelUp = new Dictionary<string, object>();
            dict_LevelUp.Add("Character Name", plClass.name);
            dict_LevelUp.Add("Level", plClass.curLevel);
            // The event carries the character and its new zero-based level.
            Analytics.CustomEvent(eventKey, dict_LevelUp);
        }
    }

    /// <summary>
    /// Maps a stat name to the class's Stat and its notice localisation key. Any name not listed,
    /// including a misspelling, falls into the default branch and resolves to Damage.
    /// </summary>
    void GetStat(string name)
    {
        switch (name)
        {
            default:
                CharStat = plClass.Damage;
                statLoc = "notice_up_damage";
                break;
            case "CritChance":
                CharStat = plClass.CritChance;
                statLoc = "notice_up_critChance";
                break;
            case "CritDmg":
                CharStat = plClass.CritDmg;
                statLoc = "notice_up_critDmg";
                break;
            case "MovementSpeed":
                CharStat = plClass.MovementSpeed;
                statLoc = "notice_up_mspd";
                break;
            case "AttackDelay":
                CharStat = plClass.AttackDelay;
                statLoc = "notice_up_aspd";
                break;
            case "Evasion":
                CharStat = plClass.Evasion;
                statLoc = "notice_up_dodge";
                break;
            case "Intelligence":
                CharStat = plClass.Intelligence;
                statLoc = "notice_up_int";
                break;

        }
    }

    /// <summary>
    /// Acts only when the "SoundStatus" preference is 0, which GetInt also returns when the key is
    /// missing. Entering Pause stops all SFX; any other transition fires the event that returns
    /// them.
    /// </summary>
    void StateChanged(GameState prev, GameState next)
    {
        if (PlayerPrefs.GetInt("SoundStatus") == 0)
        {
            if (next == GameState.Pause)
            {
                MasterAudio.FireCustomEvent("StopAllSFX", transform.position);
            }
            else
            {
                MasterAudio.FireCustomEvent("ReturnAllSFX", transform.position);
            }
        }
    }


    /// <summary>
    /// The loop condition never changes, so it repeats while the coroutine lives. It reuses one
    /// stone object: each pass moves and activates it at a random spot, then waits 15–30 seconds.
    /// </summary>
    public IEnumerator SpawnStones()
    {
        int z = 10;
        while (z == 10)
        {
            float wait = UnityEngine.Random.Range(15f, 30f);
            float xPos = UnityEngine.Random.Range(-4.5f, 5.7f);
            float yPos = UnityEngine.Random.Range(1.2f, 5.5f);
            fallStones.transform.position = new Vector3(xPos, yPos, 0);
            fallStones.SetActive(true);
            yield return new WaitForSeconds(wait);
        }
        yield break;
    }

    /// <summary>
    /// Combo decay trace: after a change sets time to 1.5, the loop lowers it to 0.5 and then −0.5,
    /// one second apart. The next pass resets the combo to 1, about two seconds after the last
    /// change.
    /// </summary>
    IEnumerator ClearCombo()
    {
        while (gameObject.activeInHierarchy)
        {
            if (time > 0)
            {
                time--;
                yield return new WaitForSeconds(1);
            }
            else
            {
                ComboValue = 1;
            }
        }
    }

    void OnDisable()
    {
        // These handlers are removed from the same events OnEnable subscribed to, so repeated
        // enable and disable cycles do not stack handlers.
        PlayerController.Instance.HPChanged -= OnHealthChange;
        PlayerController.Instance.ExpChange -= OnExpChange;

        GameManager.Instance.StateManager.StateChangedEvent -= StateChanged;
    }


    /// <summary>
    /// Set in OnHealthChange just before resultForm is activated.
    /// </summary>
    public static GameResult gameResult;

    static Dictionary<string, int> eo;

    #endregion
}
