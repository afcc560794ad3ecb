/*
 * Drives the character selection screen. Each of the three character buttons sets the preview
 * sprite, the score modifier and the highlight, then goes through ButtonChoose, which loads that
 * character's stats, fills the labels and records currentButton. The random button only sets
 * currentButton and swaps in the random description. Highlighting works by greying every button
 * except the active one through ButtonFade, so each handler whitens its own button first. The
 * choose button starts the game with the Character mapped to currentButton, and OnEnable resets
 * the screen to the first character whenever it is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
public class CharacterSelection : MonoBehaviour
{

    /// <summary>
    /// Order matters: Awake maps archer, builder and wizard to indexes 0, 1 and 2, and the handlers
    /// and OnEnable index this list with the same numbers, so it must hold at least three entries
    /// in that order.
    /// </summary>
    [SerializeField] private List<Character> chars;
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UILabel roleLabel;
    [SerializeField] private UILabel statsLabel;
    [SerializeField] private UILabel lvlLabel;
    [SerializeField] private UILabel expLabel;
    [SerializeField] private UILabel skillsDesc;
    [SerializeField] private GameObject normalDesc;
    [SerializeField] private UILabel randomDesc;
    [SerializeField] private UIButton archerButton;
    [SerializeField] private UIButton builderButton;
    [SerializeField] private UIButton wizardButton;
    [SerializeField] private UIButton randomButton;
    [SerializeField] private UIButton chooseButton;
    [SerializeField] private UISprite characterAnim;
    [SerializeField] private UIScrollView scrollView;

    /// <summary>
    /// The button whose character the choose button starts with. It is always one of the three
    /// character buttons, because the random handler stores the button it rolled rather than
    /// randomButton, so the dictionary lookup in the choose handler finds a key.
    /// </summary>
    private UIButton currentButton;

    /// <summary>
    /// Filled once in Awake and holds only the three character buttons, never randomButton.
    /// </summary>
    private Dictionary<UIButton, Character> characters = new Dictionary<UIButton, Character>();

    private void Awake()
    {
        characters.Add(archerButton, chars[0]);
        characters.Add(builderButton, chars[1]);
        characters.Add(wizardButton, chars[2]);
        // 100/255 is the grey used for inactive buttons throughout. The archer button is left
        // untouched here because OnEnable, which runs after Awake, makes it the starting
        // selection.
        builderButton.defaultColor = new Color(100/255f, 100 / 255f, 100 / 255f);
        wizardButton.defaultColor = new Color(100/255f, 100 / 255f, 100 / 255f);
        randomButton.defaultColor = new Color(100/255f, 100 / 255f, 100 / 255f);
        // These locals are captured and shared by the handler lambdas below. Each handler
        // overwrites them before passing them on, so no value carries from one click into another.
        string name = "none";
        string abilityDesc = "none";
        string _class = "none";
        int i = 0;
        chooseButton.onClick.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        // Starts battle music and ambience, marks the game
                                                                                        // as in progress, hands the selected Character to
                                                                                        // the player, then loads scene index 2. The
                                                                                        // analytics event is sent last and reads the class
                                                                                        // just assigned.
                                                                                        MasterAudio.FireCustomEvent("PlayBattleThemeBattle", transform.position, true);
                                                                                        MasterAudio.FireCustomEvent("PlayAmbient", transform.position, true);
                                                                                        GameManager.Instance.StateManager.SetGameInProgress();
                                                                                        PlayerController.Instance.Class = characters[currentButton];
                                                                                        SceneManager.LoadScene(2);
                                                                                        Analytics.CustomEvent("gameStart", new Dictionary<string, object>() { { "class", PlayerController.Instance.Class.name } });
                                                                                    }));
        archerButton.onClick.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        archerButton.defaultColor = new Color(1f, 1f, 1f);
                                                                                        // Width, height, sprite prefix, frame rate and
                                                                                        // position differ per character. These archer values
                                                                                        // are repeated in OnEnable and must be kept in step
                                                                                        // with it.
                                                                                        characterAnim.width = 734;
                                                                                        characterAnim.height = 1631;
                                                                                        characterAnim.spriteName = "archcer.idle.1";
                                                                                        characterAnim.GetComponent<UISpriteAnimation>().namePrefix = "archer.idle.";
                                                                                        characterAnim.GetComponent<UISpriteAnimation>().framesPerSecond = 12;
                                                                                        characterAnim.gameObject.transform.localPosition = new Vector2(0, -35);
                                                                                        // The index selects the entry in chars and must
                                                                                        // match the order used in Awake.
                                                                                        i = 0;
                                                                                        name = chars[i].name;
                                                                                        abilityDesc = chars[i].SkillsDesc;
                                                                                        _class = chars[i].CharacterClass;
                                                                                        // Choosing a specific character puts the score
                                                                                        // modifier back to 1, undoing the 1.25 set by a
                                                                                        // random pick.
                                                                                        PlayerController.Instance.scoreModifer = 1f;
                                                                                        ButtonChoose(archerButton, i, name, abilityDesc, _class);
                                                                                    }));
        builderButton.onClick.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        builderButton.defaultColor = new Color(1, 1, 1);
                                                                                        characterAnim.width = 1036;
                                                                                        characterAnim.height = 1290;
                                                                                        characterAnim.spriteName = "builder.idle.1";
                                                                                        characterAnim.GetComponent<UISpriteAnimation>().namePrefix = "builder.idle.";
                                                                                        characterAnim.GetComponent<UISpriteAnimation>().framesPerSecond = 14;
                                                                                        characterAnim.gameObject.transform.localPosition = new Vector2(70, -269);
                                                                                        i = 1;
                                                                                        name = chars[i].name;
                                                                                        abilityDesc = chars[i].SkillsDesc;
                                                                                        _class = chars[i].CharacterClass;
                                                                                        PlayerController.Instance.scoreModifer = 1f;
                                                                                        ButtonChoose(builderButton, i, name, abilityDesc, _class);
                                                                                    }));
        wizardButton.onClick.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        wizardButton.defaultColor = new Color(1, 1, 1);
                                                                                        characterAnim.width = 905;
                                                                                        characterAnim.height = 1290;
                                                                                        characterAnim.spriteName = "wizard.idle.1";
                                                                                        characterAnim.GetComponent<UISpriteAnimation>().namePrefix = "wizard.idle.";
                                                                                        characterAnim.GetComponent<UISpriteAnimation>().framesPerSecond = 16;
                                                                                        characterAnim.gameObject.transform.localPosition = new Vector2(9, -183);
                                                                                        i = 2;
                                                                                        name = chars[i].name;
                                                                                        abilityDesc = chars[i].SkillsDesc;
                                                                                        _class = chars[i].CharacterClass;
                                                                                        PlayerController.Instance.scoreModifer = 1f;
                                                                                        ButtonChoose(wizardButton, i, name, abilityDesc, _class);
                                                                                    }));
        randomButton.onClick.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        randomButton.defaultColor = new Color(1f, 1f, 1f);
                                                                                        // The integer overload excludes the upper bound, so
                                                                                        // randomIndex is 0, 1 or 2; 0 falls to the default
                                                                                        // branch and gives the archer.
                                                                                        int randomIndex = Random.Range(0, 3);
                                                                                        switch (randomIndex)
                                                                                        {
                                                                                            default:
                                                                                                currentButton = archerButton;
                                                                                                break;
                                                                                            case 1:
                                                                                                currentButton = builderButton;
                                                                                                break;
                                                                                            case 2:
                                                                                                currentButton = wizardButton;
                                                                                                break;
                                                                                        }
                                                                                        // A random pick gets a score modifier of 1.25,
                                                                                        // against 1 for a chosen character.
                                                                                        PlayerController.Instance.scoreModifer = 1.25f;
                                                                                        // ButtonChoose is not called here, so the preview
                                                                                        // sprite and stat labels keep the previous
                                                                                        // character. The normal description is hidden and
                                                                                        // the random one shown, and ButtonFade greys all
                                                                                        // three character buttons while the random button
                                                                                        // stays white.
                                                                                        ButtonFade(randomButton);
                                                                                        normalDesc.SetActive(false);
                                                                                        randomDesc.gameObject.SetActive(true);
                                                                                    }));
    }
    /// <summary>
    /// Each time the screen is shown, the archer becomes the selection with its sprite, white
    /// highlight and a score modifier of 1, whatever was picked before.
    /// </summary>
    private void OnEnable()
    {
        characterAnim.spriteName = "archcer.idle.1";
        characterAnim.width = 734;
        characterAnim.height = 1631;
        characterAnim.GetComponent<UISpriteAnimation>().namePrefix = "archer.idle.";
        characterAnim.GetComponent<UISpriteAnimation>().framesPerSecond = 12;
        characterAnim.gameObject.transform.localPosition = new Vector2(0, -35);
        archerButton.defaultColor = new Color(1, 1, 1);
        int i = 0;
        ButtonChoose(archerButton, i, chars[i].name, chars[i].SkillsDesc, chars[i].CharacterClass);
        PlayerController.Instance.scoreModifer = 1f;
    }
    /// <summary>
    /// Shows one character's details and makes its button current. cn indexes chars, and _skillDesc
    /// and _class are localization keys. It is called from OnEnable and from the three character
    /// handlers, never for the random button.
    /// </summary>
    private void ButtonChoose(UIButton button, int cn, string name, string _skillDesc, string _class)
    {
        // Restores the normal description panel if a random pick had hidden it.
        if (!normalDesc.activeInHierarchy)
        {
            normalDesc.SetActive(true);
            randomDesc.gameObject.SetActive(false);
        }
        // Each stat is reloaded from a key made of CharacterName followed by the stat name. The
        // reloads must come before the labels below, which read BaseValue.
        chars[cn].Damage.LoadStat(chars[cn].CharacterName + "Damage");
        chars[cn].AttackDelay.LoadStat(chars[cn].CharacterName + "AttackDelay");
        chars[cn].CritChance.LoadStat(chars[cn].CharacterName + "CritChance");
        chars[cn].CritDmg.LoadStat(chars[cn].CharacterName + "CritDmg");
        chars[cn].MovementSpeed.LoadStat(chars[cn].CharacterName + "MovementSpeed");
        chars[cn].Evasion.LoadStat(chars[cn].CharacterName + "Evasion");
        chars[cn].Intelligence.LoadStat(chars[cn].CharacterName + "Intelligence");
        nameLabel.text = Localization.Get(chars[cn].CharacterName);
        // The class key is localized first, then inserted into the localized "character_class"
        // format.
        roleLabel.text = string.Format(Localization.Get("character_class"), Localization.Get(_class));
        // Seven values feed the "character_stats" format in a fixed order. Attack delay is shown
        // as its reciprocal, so a shorter delay reads as a higher rate, e.g. a delay of 0.5 shows
        // as 2.
        statsLabel.text = string.Format(Localization.Get("character_stats"), chars[cn].Damage.BaseValue, 1 / chars[cn].AttackDelay.BaseValue, chars[cn].CritChance.BaseValue, chars[cn].CritDmg.BaseValue, chars[cn].MovementSpeed.BaseValue, chars[cn].Evasion.BaseValue, chars[cn].Intelligence.BaseValue);
        skillsDesc.text = Localization.Get(_skillDesc);
        currentButton = button;
        // Greys every other button; the caller has already set this button's own colour to white.
        ButtonFade(currentButton);
        // Returns the scroll view to its starting position so the new description is not shown
        // scrolled.
        scrollView.ResetPosition();
        // PlayerPrefs.GetInt returns 0 for a missing key and the label adds 1, so a character with
        // no saved level shows level 1.
        int _curLvl = PlayerPrefs.GetInt(chars[cn].CharacterName + "level");
        lvlLabel.text = string.Format(Localization.Get("level"), _curLvl + 1);
        // The current experience key is built from the name argument, while the level and shift
        // keys are built from CharacterName.
        int _currentExp = PlayerPrefs.GetInt(name + "_expCurrent");
        // ExpToLevelUp is read at the row given by the saved shift (0 if unset) and column 0,
        // giving the experience shown as needed for the next level.
        int _expToLvl = chars[cn].ExpToLevelUp[PlayerPrefs.GetInt(chars[cn].CharacterName + "_expToLvlShift"), 0];
        expLabel.text = string.Format(Localization.Get("exp"), _currentExp, _expToLvl);
        
    }
    /// <summary>
    /// Fading all buttons
    /// </summary>
    /// <param name="button"> The active button </param>
    private void ButtonFade(UIButton button)
    {
        // Only greys buttons and never brightens the given one, so callers set the active colour
        // themselves.
        if (button != archerButton)
        {
            archerButton.defaultColor = new Color(100 / 255f, 100 / 255f, 100 / 255f);
        }
        if (button != builderButton)
        {
            builderButton.defaultColor = new Color(100 / 255f, 100 / 255f, 100 / 255f);
        }
        if (button != wizardButton)
        {
            wizardButton.defaultColor = new Color(100 / 255f, 100 / 255f, 100 / 255f);
        }
        if (button != randomButton)
        {
            randomButton.defaultColor = new Color(100 / 255f, 100 / 255f, 100 / 255f);
        }
    }

    /// <summary>
    /// On hiding, every button except the current one is greyed, before OnEnable selects the archer
    /// again on the next show.
    /// </summary>
    private void OnDisable()
    {
        ButtonFade(currentButton);
    }

}
