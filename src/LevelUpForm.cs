using System;
using UnityEngine;

/// <summary>
/// Level-up summary shown from the menu: hero portrait, a random phrase, old and new level, and the
/// two stats that changed.
/// </summary>
public class LevelUpForm : MonoBehaviour
{
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UILabel phraseLabel;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UILabel firstStatLabel;
    [SerializeField] private UILabel secondStatLabel;
    [SerializeField] private UIButton nextButton;
    [SerializeField] private UISprite characterAnim;

    private Character Char;
    private Stat firstStatName;
    private Stat secondStatName;
    private string statLoc;
    private Stat CharStat;
    private bool isAttackDelay;
    
    private void Awake()
    {
        nextButton.onClick.Add(new EventDelegate(() =>
                                                 {
                                                     gameObject.SetActive(false);
                                                 }));
    }

    private void OnEnable()
    {
        // Uses the hero of the last run; any name other than Builder or Wizard falls back to the
        // archer layout.
        Char = PlayerController.Instance.LastClass;
        switch (Char.name)
        {
            default:
                characterAnim.width = 734;
                characterAnim.height = 1631;
                characterAnim.spriteName = "archcer.idle.1";
                characterAnim.GetComponent<UISpriteAnimation>().namePrefix = "archer.idle.";
                characterAnim.GetComponent<UISpriteAnimation>().framesPerSecond = 12;
                characterAnim.gameObject.transform.localPosition = new Vector2(-711, 290);
                break;
            case "Builder":
                characterAnim.width = 1036;
                characterAnim.height = 1290;
                characterAnim.spriteName = "builder.idle.1";
                characterAnim.GetComponent<UISpriteAnimation>().namePrefix = "builder.idle.";
                characterAnim.GetComponent<UISpriteAnimation>().framesPerSecond = 14;
                characterAnim.gameObject.transform.localPosition = new Vector2(-736, 93);
                break;
            case "Wizard":
                characterAnim.width = 905;
                characterAnim.height = 1290;
                characterAnim.spriteName = "wizard.idle.1";
                characterAnim.GetComponent<UISpriteAnimation>().namePrefix = "wizard.idle.";
                characterAnim.GetComponent<UISpriteAnimation>().framesPerSecond = 16;
                characterAnim.gameObject.transform.localPosition = new Vector2(-744, 233);
                break;
        }

        // Rounding a float from 1 to 8 gives 1 to 8, with 1 and 8 half as likely as the rest;
        // localization needs phrase keys 1 to 8 for every hero.
        int i = Mathf.RoundToInt(UnityEngine.Random.Range(1f, 8f));
        string phrase = Localization.Get(Char.name + "_lvlup_phrase_" + i);
        nameLabel.text = Localization.Get(Char.CharacterName);
        phraseLabel.text = "''" + phrase + "''";
        // curLevel is shown as the old level and curLevel + 1 as the new one.
        levelLabel.text = string.Format(Localization.Get("level_up_to"), Char.curLevel, Char.curLevel + 1);

        var statName1 = PlayerController.Instance.lastStatName1;
        var statValue1 = PlayerController.Instance.lastStatValue1;
        // GetStatLoc fills statLoc, CharStat and isAttackDelay, and both stat lines reuse them, so
        // each line must read them right after its own call.
        GetStatLoc(statName1);
        if (!isAttackDelay)
        {
            firstStatLabel.text = string.Format("- " + Localization.Get(statLoc), statValue1, CharStat.BaseValue);
        }
        else
        {
            // Attack delay is shown as a rate: with a delay of 0.8 the label gets 1.25.
            firstStatLabel.text = string.Format("- " + Localization.Get(statLoc), 1 / statValue1, 1 / CharStat.BaseValue);
        }
        var statName2 = PlayerController.Instance.lastStatName2;
        var statValue2 = PlayerController.Instance.lastStatValue2;
        GetStatLoc(statName2);
        if (!isAttackDelay)
        {
            secondStatLabel.text = string.Format("- " + Localization.Get(statLoc), statValue2, CharStat.BaseValue);
        }
        else
        {
            secondStatLabel.text = string.Format("- " + Localization.Get(statLoc), 1 / statValue2, 1 / CharStat.BaseValue);
        }
    }

    /// <summary>
    /// Maps a stat name to its localization key and the hero's stat. An unknown name falls back to
    /// damage.
    /// </summary>
    private void GetStatLoc(string name)
    {
        switch (name)
        {
            default:
                statLoc = "bonus_damage_change";
                CharStat = Char.Damage;
                isAttackDelay = false;
                break;
            case "CritChance":
                statLoc = "bonus_crit_chance_change";
                CharStat = Char.CritChance;
                isAttackDelay = false;
                break;
            case "CritDmg":
                statLoc = "bonus_crit_damage_change";
                CharStat = Char.CritDmg;
                isAttackDelay = false;
                break;
            case "MovementSpeed":
                statLoc = "bonus_mspd_change";
                CharStat = Char.MovementSpeed;
                isAttackDelay = false;
                break;
            case "AttackDelay":
                statLoc = "bonus_aspd_change";
                CharStat = Char.AttackDelay;
                isAttackDelay = true;
                break;
            case "Evasion":
                statLoc = "bonus_dodge_change";
                CharStat = Char.Evasion;
                isAttackDelay = false;
                break;
            case "Intelligence":
                statLoc = "bonus_int_value_change";
                CharStat = Char.Intelligence;
                isAttackDelay = false;
                break;
        }
    }
}
