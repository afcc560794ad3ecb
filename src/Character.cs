/*
 * Stores a character's stats, skills and levelling data as an asset. StatInit must run before use.
 * It reads level, experience and the table step from PlayerPrefs, then sets ExpToLevel from the
 * table and loads each stat under its own key. StatUninit releases the same stats. The level and
 * step setters write every change straight back to PlayerPrefs.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

[CreateAssetMenu (menuName = "Character")]
public class Character : ScriptableObject
{
    public string CharacterClass;
    public string CharacterName;
    public string SkillsDesc;
    public RuntimeAnimatorController CharacterAC;
    public Stat Damage;
    public Stat CritChance;
    public Stat CritDmg;
    public Stat MovementSpeed;
    public Stat AttackDelay;
    public Stat Evasion;
    public Stat Intelligence;
    public Stat ProjectileAmount;

    /// <summary>
    /// Experience needed per level step, read as [ShiftExp, 0] because each row has one column;
    /// ShiftExp 2 gives ExpToLevel 62.
    /// </summary>
    public int[,] ExpToLevelUp = new int[19,1]
    {
        {25},   //1
        {42},   //2
        {62},   //3
        {84},   //4
        {108},  //5
        {137},  //6
        {168},  //7
        {201},  //8
        {236},  //9
        {302},  //10
        {370},  //11
        {439},  //12
        {510},  //13
        {582},  //14
        {711},  //15
        {841},  //16
        {973},  //17
        {1106},  //18
        {1300}  //19
    };

    public int CurrentExp;
    private int _shiftExp;
    public int ExpToLevel; 
    private int _curLvl;

    public int maxLevel = 19;
    /// <summary>
    /// Per-level stat names and amounts, sized to match the 19 table rows.
    /// </summary>
    public string[] LvlUpStat1 = new string[19];
    public string[] LvlUpStat2 = new string[19];
    public float[] LvlUpStatValue1 = new float[19];
    public float[] LvlUpStatValue2 = new float[19];

    public int ShiftExp
    {
        get { return _shiftExp; }
        set
        {
            _shiftExp = value;
            // The key is built from CharacterName, so two assets sharing a name share saved
            // progress.
            PlayerPrefs.SetInt(CharacterName + "_expToLvlShift", _shiftExp);
        }
    }

    public int curLevel
    {
        get { return _curLvl; }
        set
        {
            _curLvl = value;
            PlayerPrefs.SetInt(CharacterName + "level", _curLvl);
        }
    }

    public ProjectyleType ProjectyleType;

    //abilities
    public Ability Skill;
    public Ability SuperSkill;

    [SoundGroup]
    public string ShootSound;

    public void StatInit()
    {
        // GetInt returns 0 for a missing key, so a new character loads level 0 and ShiftExp 0,
        // which gives ExpToLevel 25.
        curLevel = PlayerPrefs.GetInt(CharacterName + "level");

        // This key uses the asset's name, not CharacterName.
        CurrentExp = PlayerPrefs.GetInt(name + "_expCurrent");
        ShiftExp = PlayerPrefs.GetInt(CharacterName + "_expToLvlShift");
        // A saved ShiftExp outside 0 to 18 makes this indexing throw.
        ExpToLevel = ExpToLevelUp[ShiftExp, 0];

        Damage.LoadStat(CharacterName + "Damage");
        CritChance.LoadStat(CharacterName + "CritChance");
        CritDmg.LoadStat(CharacterName + "CritDmg");
        MovementSpeed.LoadStat(CharacterName + "MovementSpeed");
        AttackDelay.LoadStat(CharacterName + "AttackDelay");
        Evasion.LoadStat(CharacterName + "Evasion");
        Intelligence.LoadStat(CharacterName + "Intelligence");
        // ProjectileAmount is initialised without a saved key, unlike the stats above.
        ProjectileAmount.Init();
    }

    public void StatUninit()
    {
        Damage.Uninit();
        CritChance.Uninit();
        CritDmg.Uninit();
        MovementSpeed.Uninit();
        AttackDelay.Uninit();
        Evasion.Uninit();
        Intelligence.Uninit();
        ProjectileAmount.Uninit();
    }
}
