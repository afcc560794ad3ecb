/*
 * Checks the menu screens through taps and waits: the play button and hero choice, the music and
 * sound toggles and how they persist, the rate-us and level-up forms, hero stats read from prefs,
 * and the loading step into a battle. Relaunch saves the prefs and boots the host again, and that
 * is how these tests see stored settings applied on a new start.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
    [Fact]
    public void PlayOpensHeroChoiceOnceAndBackReturns()
    {
        // The first tap only starts the play button's animation and hides its label; the main
        // screen gives way only after a later tap and 0.3 s more.
        Do("tap playButton");
        Assert.True(GameObject.Find("playButton").GetComponent<UISpriteAnimation>().isPlaying);
        Assert.False(Active("playButtonLabel"));
        Assert.True(Active("mainScreen"));
        Do("wait 0.2", "tap playButton", "wait 0.3");
        Assert.True(Active("characterSelectScreen"));
        Assert.False(Active("mainScreen") || Active("menuScoreWidget"));
        Do("tap backButton", "wait 0.4");
        Assert.True(Active("mainScreen") && Active("playButtonLabel") && Active("menuScoreWidget"));
        Assert.False(Active("characterSelectScreen"));
    }

    [Fact]
    public void TogglesSaveFireAndSwapAndTheNextOpenAppliesThem()
    {
        Do("sounds");
        // Toggling both off stores 1 in MusicStatus and SoundStatus and prints one mute event
        // each.
        var printed = Do("tap musicOnButton", "tap soundOnButton", "sounds");
        Assert.Equal(1, PlayerPrefs.GetInt("MusicStatus"));
        Assert.Equal(1, PlayerPrefs.GetInt("SoundStatus"));
        Assert.Contains("event MusicMute x1", printed);
        Assert.Contains("event SoundMute x1", printed);
        Assert.True(Active("musicOffButton") && Active("soundOffButton"));
        Assert.False(Active("musicOnButton") || Active("soundOnButton"));

        // On relaunch the stored values are applied: the mute events print again, no unmute event
        // appears, and the off buttons show.
        Relaunch();
        printed = Do("sounds");
        Assert.Contains("event MusicMute x1", printed);
        Assert.Contains("event SoundMute x1", printed);
        Assert.DoesNotContain("Unmute", printed);
        Assert.True(Active("musicOffButton") && Active("soundOffButton"));
        Assert.False(Active("musicOnButton") || Active("soundOnButton"));

        Battle();
        Do("tap menuButton", "sounds");
        Assert.True(Active("musicOffButton") && Active("soundOffButton"));
        // The battle's pause menu shows the same stored state; turning both back on stores 0 and
        // prints one unmute event each.
        printed = Do("tap musicOffButton", "tap soundOffButton", "sounds");
        Assert.Equal(0, PlayerPrefs.GetInt("MusicStatus"));
        Assert.Equal(0, PlayerPrefs.GetInt("SoundStatus"));
        Assert.Contains("event MusicUnmute x1", printed);
        Assert.Contains("event SoundUnmute x1", printed);
        Assert.True(Active("musicOnButton") && Active("soundOnButton"));
        Assert.False(Active("musicOffButton") || Active("soundOffButton"));
    }

    [Fact]
    public void SocialRateUsAndTheLevelUpFormAfterALevelUp()
    {
        Assert.Contains("open url: http://www.facebook.com/examplegamestudio/", Do("tap socialButton"));
        // The constructor's boot plus three relaunches make four starts; the rate-us screen is not
        // up at the third start but is at the fourth.
        Relaunch();
        Relaunch();
        Assert.False(Active("_rateUsScreen"));
        Relaunch();
        Assert.Equal(4, PlayerPrefs.GetInt("GameStart"));
        Assert.True(Active("_rateUsScreen"));

        Battle();
        var hero = Hero.Class;
        float damage = hero.Damage.BaseValue, delay = hero.AttackDelay.BaseValue;
        // Experience is set one point short of the threshold, so the single kill levels the archer
        // up.
        Hero.PlayerExp = hero.ExpToLevel - 1;
        Shoot(Goblins()[0]);
        ToMenu();
        Assert.True(Active("LvlUpForm"));
        Assert.Equal("Archer", Text("nameLabel"));
        Assert.Matches("^''.+''$", Text("phraseLabel"));
        Assert.Equal("Level 1 → 2", Text("levelLabel"));
        // A level up adds 0.25 damage and takes 0.02 off the attack delay, shown as attacks per
        // second; with a delay of 0.5, for example, 2 becomes 1 / 0.48 ≈ 2.08.
        Assert.Equal($"- Damage: {damage:0.##} → {damage + 0.25f:0.##}", Text("firstStatLabel"));
        Assert.Equal($"- Attacks per second: {1 / delay:0.##} → {1 / (delay - 0.02f):0.##}", Text("secondStatLabel"));
        Do("tap nextButton");
        Assert.False(Active("LvlUpForm"));
        // The level-up form shows once; a later battle with no level up leaves it closed.
        Battle();
        ToMenu();
        Assert.False(Active("LvlUpForm"));
    }

    [Fact]
    public void HeroChoiceShowsEachHeroAndRandomHidesIt()
    {
        // Stored stats are shown as read: AttackDelay 0.4 as 2.5 attacks per second (1 / 0.4),
        // CritChance 0.15 as 15% and Evasion 0.06 as 6%. The stored level 2 shows as Level 3, and
        // expToLvlShift 2 gives the 62-point threshold.
        foreach (var (stat, value) in new[] { ("Damage", 3f), ("AttackDelay", 0.4f), ("CritChance", 0.15f), ("CritDmg", 1.75f),
            ("MovementSpeed", 2.75f), ("Evasion", 0.06f), ("Intelligence", 55f) })
            PlayerPrefs.SetFloat("builder_name" + stat, value);
        PlayerPrefs.SetInt("builder_namelevel", 2);
        PlayerPrefs.SetInt("builder_name_expToLvlShift", 2);
        PlayerPrefs.SetInt("Builder_expCurrent", 7);
        Do("tap playButton", "wait 0.6");
        Assert.Equal("Archer", Text("nameLabel"));
        Assert.Equal("Class: Ranger", Text("roleLabel"));
        Assert.Equal("Level 1", Text("lvlLabel"));
        Assert.Equal("Experience: 0/25", Text("expLabel"));

        Do("tap builderButton");
        Assert.Equal("Builder", Text("nameLabel"));
        Assert.Equal("Class: Engineer", Text("roleLabel"));
        Assert.Equal("Damage: 3 | Attacks per second: 2.5 | Crit chance: 15% | Crit damage: x1.75 | Movement speed: 2.75 | Evasion: 6% | Intelligence: 55",
            Text("statsLabel"));
        Assert.Equal("Level 3", Text("lvlLabel"));
        Assert.Equal("Experience: 7/62", Text("expLabel"));
        Assert.StartsWith("Skill: a ballista", Text("skillsDesc"));

        Do("tap wizardButton");
        Assert.Equal("Wizard", Text("nameLabel"));
        Assert.Equal("Class: Mage", Text("roleLabel"));

        // Random hides the hero's description and sets the score modifier to 1.25; going back and
        // reopening restores 1.
        Do("tap randomButton");
        Assert.False(Active("normalDesc"));
        Assert.True(Active("randomDesc"));
        Assert.Equal(1.25f, Hero.scoreModifer);

        Do("tap backButton", "tap playButton", "wait 0.6");
        Assert.True(Active("normalDesc"));
        Assert.False(Active("randomDesc"));
        Assert.Equal("Archer", Text("nameLabel"));
        Assert.Equal(1f, Hero.scoreModifer);

        // The builder prefs written above survive the relaunch, and seed 5 makes the random pick
        // the builder, which starts with the stored damage 3 and speed 2.75.
        Relaunch();
        UnityEngine.Random.InitState(5);
        Do("tap playButton", "wait 0.6", "tap randomButton", "tap chooseButton", "wait 1.2");
        Assert.Equal("Builder", Hero.Class.name);
        Assert.Equal(3f, Hero.Class.Damage.Value);
        Assert.Equal(2.75f, Hero.Class.MovementSpeed.Value);
    }

    [Fact]
    public void ChooseStartsTheGameThroughTheLoadingScene()
    {
        Do("tap playButton", "wait 0.6", "tap wizardButton", "sounds");
        var printed = Do("tap chooseButton", "sounds");
        Assert.Contains("event PlayBattleThemeBattle x1", printed);
        Assert.Contains("event PlayAmbient x1", printed);
        Assert.Contains("analytics: gameStart class=Wizard", printed);
        Assert.Equal(GameState.InProgress, State);
        Assert.Equal("Wizard", Hero.Class.name);
        // Superset only checks that each sampled loading text is one of the three dot stages, not
        // that all three appeared.
        var dots = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 8; i++)
        {
            Do("wait 0.1");
            if (Text("loadingLable") is string text) dots.Add(text);
        }
        Assert.Superset(new System.Collections.Generic.HashSet<string> { "Loading.", "Loading..", "Loading..." }, dots);
        Do("wait 0.5");
        Assert.False(Active("loadingLable"));
        Assert.True(Active("WaveManager"));
    }
}
