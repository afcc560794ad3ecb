/*
 * Checks the game's numeric rules in live battles: wave sizes and goblin kinds, crits and score,
 * the special behaviour of rare and uncommon goblins, evasion, levelling, saved scores, pause, and
 * cleanup on return to the menu. Tests write hero stats, goblin HP and the wave counter directly,
 * then let frames run with Do and Until. The builder's fort, raised by Fort, lets Crush clear
 * whole waves quickly and report each goblin it met.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : Game
{
    [Fact]
    public void WaveSizesAndTheGoblinMixGrowByWave()
    {
        Battle("builderButton");
        var fort = Fort();
        // Wave 1 holds 8 goblins, all common; Crush collects each goblin it met, so the count
        // matches the wave size.
        Assert.Equal(8, Waves._goblinsInWave);
        var met = Crush(fort);
        Assert.Equal(8, met.Count);
        Assert.All(met, g => Assert.IsType<CommonGoblin>(g));

        // The next wave's goblins appear within 7 s of the last one ending, and wave 2 is sized
        // 12.
        Until(() => Goblins().Any(), 7);
        Assert.Equal(12, Waves._goblinsInWave);
        // Jumping the counter to 9 mid-wave leaves the size at 12, yet the goblins that come
        // include one uncommon among 11 common.
        Waves._waveNumber = 9;
        met = Crush(fort);
        Assert.Equal(12, met.Count);
        Assert.Single(met.OfType<UncommonGoblin>());
        Assert.Equal(11, met.OfType<CommonGoblin>().Count());

        Until(() => Goblins().Any(), 7);
        // The sizes that follow, 24, 13, then 26 after the jump to 12, show the size does not rise
        // steadily from wave to wave.
        Assert.Equal(24, Waves._goblinsInWave);
        Crush(fort);
        Until(() => Goblins().Any(), 7);
        Assert.Equal(13, Waves._goblinsInWave);
        Waves._waveNumber = 12;
        Crush(fort);
        Until(() => Goblins().Any(g => g is CommonGoblin), 9);
        Assert.Equal(26, Waves._goblinsInWave);
        var red = Goblins().OfType<CommonGoblin>().First();
        Assert.Same(GameManager.Instance.RedCommon, red.GetComponent<Animator>().runtimeAnimatorController);
        // By now a common goblin uses the red animator and has 6 HP.
        Assert.Equal(6, HP(red));
    }

    [Fact]
    public void CritsMultiplyDamageExceptBoltsAndKillsScoreByComboAndModifier()
    {
        Battle("builderButton");
        var hero = Hero.Class;
        // With a certain crit, damage 2 × 1.5 = 3 kills a fresh goblin in one hit, worth 10
        // points.
        hero.CritChance.Value = 1;
        hero.Damage.Value = 2;
        hero.CritDmg.Value = 1.5f;
        var printed = Shoot(Goblin());
        Assert.Equal(1, EventManagerScript.TotalHits);
        Assert.Contains("hud text over goblin: CRIT!", printed);
        Assert.Equal(10, Hero.Score);
        Assert.Contains("hud text over goblin: +10", printed);

        Hero.SP = 150;
        Do("tap skillButton");
        var goblin = Goblin(0, GameObject.Find("ballista").transform.position.y + 2.5f);
        // The ballista bolt takes the same kind of 3-HP goblin to 1: it deals the plain 2 despite
        // the 100% crit chance, and no CRIT! text is printed.
        printed = Until(() => HP(goblin) < 3, 3);
        Assert.Equal(1, HP(goblin));
        Assert.DoesNotContain("CRIT!", printed);

        ToMenu();
        // The random pick brings the 1.25 score modifier; at damage 1 without crits the kill takes
        // three hits and pays 15 instead of 10.
        Do("tap playButton", "wait 0.6", "tap randomButton", "tap chooseButton", "wait 1.2");
        Hero.Class.CritChance.Value = 0;
        Hero.Class.Damage.Value = 1;
        printed = Shoot(Goblin());
        Assert.Equal(3, EventManagerScript.TotalHits);
        Assert.DoesNotContain("CRIT!", printed);
        Assert.Equal(15, Hero.Score);
        Assert.Contains("hud text over goblin: +15", printed);
    }

    [Fact]
    public void RareGoblinsReflectArrowsUntilTheirFirstStageAndSpeedUpByStages()
    {
        Battle();
        Hero.Class.Evasion.Value = 0;
        Hero.Class.CritChance.Value = 0;
        var rare = Target(Spawn<RareGoblin>(0, 3), 3);
        // The rare goblin sends arrows back, so the hero, at evasion 0, loses 1 HP, the shield
        // sound plays and the goblin's speed stays 0.2.
        var printed = Do("hold attackButton") + Until(() => Hero.HP < 10, 2) + Do("sounds");
        Assert.Equal(9, Hero.HP);
        Assert.Contains("sound rare.shield", printed);
        Assert.Contains("sound character.death x1", printed);
        Assert.Equal(0.2f, rare.Speed);

        // Setting HP to 46 crosses its first stage: the crash sound plays, speed rises to 0.3 and
        // arrows now hit. At 23 HP it speeds up to 0.46 and is still alive.
        SetHP(rare, 46);
        printed = Until(() => rare.Speed > 0.2f, 1) + Do("sounds");
        Assert.Contains("sound rare.crash x1", printed);
        Assert.Equal(0.3f, rare.Speed, 3);
        printed = Do("wait 1", "sounds");
        Assert.Contains("sound hit.character", printed);
        Assert.DoesNotContain("rare.shield", printed);

        SetHP(rare, 23);
        Until(() => rare.Speed > 0.3f, 1);
        Assert.Equal(0.46f, rare.Speed, 3);
        Assert.False(rare.IsDead);
    }

    [Fact]
    public void UncommonGoblinsGoIntoBloodlustOnceWhenHurtOrHighOnScreen()
    {
        Battle();
        Hero.Class.CritChance.Value = 0;
        // Spawned high at y 6.9, the uncommon goblin goes into bloodlust unhurt: HP stays 3, speed
        // reaches 1.04 (twice 0.52), and its shot starts 0.2 to its left.
        var wild = Spawn<UncommonGoblin>(4, 6.9f);
        var printed = Until(() => wild.Speed > 0.52f, 10) + Do("wait 0.6", "sounds");
        Assert.Equal(1.04f, wild.Speed, 3);
        Assert.Equal(3, HP(wild));
        Assert.Contains("sound uncommon.bloodlust x1", printed);
        Assert.Contains("sound uncommon.attack x1", printed);
        Assert.Contains(All("enemyProjectile"), p => p.transform.position.x == wild.transform.position.x - 0.2f);

        var hurt = Target(Spawn<UncommonGoblin>(0, 3), 3);
        Do("hold attackButton", "sounds");
        printed = Until(() => hurt.Speed > 0.52f, 3) + Do("release attackButton", "sounds");
        Assert.Equal(3, HP(hurt));
        Assert.Equal(1.04f, hurt.Speed, 3);
        Assert.Contains("sound uncommon.bloodlust x1", printed);
        // Bloodlust comes once per goblin: shooting the hurt one to death prints no second
        // bloodlust sound.
        printed = Shoot(hurt) + Do("sounds");
        Assert.DoesNotContain("bloodlust", printed);
    }

    [Fact]
    public void EvasionDodgesProjectilesButNotGoblins()
    {
        Battle();
        // With evasion 1 the shot is dodged: no health is lost, no invincibility starts and the
        // projectile stays active. A goblin touching the hero at y -0.9 still costs 1 HP.
        Hero.Class.Evasion.Value = 1;
        var shot = EnemyShot();
        var printed = Do("wait 0.2");
        Assert.Contains("hud text over Player: Dodge!", printed);
        Assert.Equal(10, Hero.HP);
        Assert.True(shot.activeSelf);
        Assert.False(Hero.isInvincible);

        var goblin = Goblin(0, -0.9f);
        Do("wait 0.1");
        Assert.Equal(9, Hero.HP);
        Assert.True(goblin.IsDead);
    }

    [Fact]
    public void LevelUpsFollowTheHeroTablesAndTheTopLevelGivesNoExperience()
    {
        Battle();
        var hero = Hero.Class;
        float damage = hero.Damage.Value, crit = hero.CritChance.Value, evasion = hero.Evasion.Value;
        // Two level ups bring curLevel to 2 with a 62-point threshold and save the shift; overall,
        // damage rises 0.25, crit chance 0.02 and evasion 0.01, and the new evasion is stored.
        for (int i = 0; i < 2; i++)
        {
            Hero.PlayerExp = hero.ExpToLevel - 1;
            Shoot(Goblin());
        }
        Assert.Equal(2, hero.curLevel);
        Assert.Equal(62, hero.ExpToLevel);
        Assert.Equal(2, PlayerPrefs.GetInt("archer_name_expToLvlShift"));
        Assert.Equal(damage + 0.25f, hero.Damage.Value);
        Assert.Equal(crit + 0.02f, hero.CritChance.Value);
        Assert.Equal(evasion + 0.01f, hero.Evasion.Value);
        Assert.Equal(evasion + 0.01f, PlayerPrefs.GetFloat("archer_nameEvasion"));

        ToMenu();
        PlayerPrefs.SetInt("archer_namelevel", 18);
        PlayerPrefs.SetInt("archer_name_expToLvlShift", 18);
        Battle();
        // Stored level 18 makes the threshold 1300; one more point takes the hero to curLevel 19,
        // shown as "Level 20 reached!", and experience stays capped at 1300.
        Assert.Equal(1300, hero.ExpToLevel);
        Hero.PlayerExp = 1299;
        damage = hero.Damage.Value;
        var printed = Shoot(Goblin());
        Assert.Equal(19, hero.curLevel);
        Assert.Equal(1300, Hero.PlayerExp);
        Assert.Equal(damage + 0.25f, hero.Damage.Value);
        Assert.Contains("LEVEL UP!", printed);
        Assert.Equal("Level 20 reached!", Text("noticeLabel"));

        // At the top level a further kill gives no experience and no LEVEL UP! text.
        printed = Shoot(Goblin());
        Assert.Equal(1300, Hero.PlayerExp);
        Assert.Equal(19, hero.curLevel);
        Assert.DoesNotContain("LEVEL UP!", printed);
    }

    [Fact]
    public void LastScoreFollowsEveryChangeAndBestScoreOnlyRecords()
    {
        Battle();
        Shoot(Goblin());
        int best = Hero.Score;
        Assert.True(best > 0);
        Assert.Equal(best, PlayerPrefs.GetInt("LastScore"));
        Assert.Equal(best, PlayerPrefs.GetInt("BestScore"));
        // A goblin at the wall lowers the last score by 10 while the best keeps the kill's value;
        // a later battle ending at -10 changes only the last score.
        Goblin(2, -0.5f);
        Do("wait 0.1");
        Assert.Equal(best - 10, PlayerPrefs.GetInt("LastScore"));
        Assert.Equal(best, PlayerPrefs.GetInt("BestScore"));
        ToMenu();
        Assert.Equal((best - 10).ToString(), Text("_lastScore"));
        Assert.Equal(best.ToString(), Text("_bestScore"));

        Battle();
        Goblin(2, -0.5f);
        Do("wait 0.1");
        ToMenu();
        Assert.Equal("-10", Text("_lastScore"));
        Assert.Equal(best.ToString(), Text("_bestScore"));
    }

    [Fact]
    public void PauseFreezesTheBattleAndTheTogglesHoldAcrossScreens()
    {
        Battle();
        var goblin = Goblin();
        Do("tap menuButton");
        float sp = Hero.SP, y = goblin.transform.position.y;
        Do("wait 1", "tap soundOnButton", "tap musicOnButton", "sounds");
        Assert.Equal(sp, Hero.SP);
        Assert.Equal(y, goblin.transform.position.y);
        var printed = Do("tap continueButton", "wait 0.5", "tap menuButton", "sounds");
        // With sound muted, resuming and pausing again print no all-SFX event, and the toggles
        // keep their off state.
        Assert.DoesNotContain("AllSFX", printed);
        Assert.True(Active("soundOffButton") && Active("musicOffButton"));
        Assert.False(Active("soundOnButton") || Active("musicOnButton"));

        printed = Do("tap quitButton", "tap backToMenuButton", "wait 0.1", "sounds");
        Assert.Contains("event MusicMute x1", printed);
        Assert.Contains("event SoundMute x1", printed);
        Assert.True(Active("soundOffButton") && Active("musicOffButton"));
        Assert.False(Active("soundOnButton") || Active("musicOnButton"));
    }

    [Fact]
    public void ReturningToTheMenuClearsTheBattle()
    {
        Battle("builderButton");
        Fort();
        Hero.SP = 150;
        Do("tap skillButton", "hold attackButton", "wait 0.3", "release attackButton");
        EnemyShot();
        Goblin(3, 3);
        Assert.True(Active("fort") && Active("ballista") && Active("playerProjectile") && Active("enemyProjectile") && Active("goblin"));
        ToMenu();
        // Objects two levels below the pool manager are the pooled ones, and none of them may be
        // left in the world after the return.
        var pooled = Engine.World().Where(g => g.transform.parent != null && g.transform.parent.parent == PoolManager.Instance.transform);
        Assert.Empty(pooled.Select(g => g.name));
        Assert.Null(Hero.Class);
        Assert.Equal(GameState.NotStarted, State);
        Assert.Equal(1, Time.timeScale);

        // The next battle starts clean: plain wall, no fort, wave 1, full 10 HP and score 0.
        Battle();
        Assert.True(Active("wall"));
        Assert.False(Active("fort"));
        Assert.Equal(1, Waves._waveNumber);
        Assert.Equal(10, Hero.HP);
        Assert.Equal(0, Hero.Score);
    }
}
