/*
 * Covers the three hero classes' skill gauge (SP) abilities end to end: the default hero, then the
 * builder and wizard chosen by button after each Relaunch. The first test covers normal skills
 * (trap, ballista, ice wall), the second covers super skills fired on release after a hold, and
 * the third covers kill experience and level-up stat growth. Each scenario drives time and input
 * through Do and Until, then checks scene objects, animations, SP and saved PlayerPrefs values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests : Game
{
    [Fact]
    public void SkillsCostSpAndPlaceTrapBallistaAndIceWall()
    {
        Battle();
        float sp = Hero.SP;
        Do("wait 1");
        // SP regenerates by 10·√(Intelligence·15)/10 per second, which is √(Intelligence·15); with
        // Intelligence 15 that is √225 = 15 SP after one second, compared to one decimal place.
        Assert.Equal(sp + 10 * Mathf.Sqrt(Hero.Class.Intelligence.Value * 15) / 10, Hero.SP, 1);
        Do("tap skillButton");
        // The trap does not appear on the tap itself, only some time after it.
        Assert.False(Active("trap"));
        Until(() => Active("trap"));
        // A range instead of exactly zero allows for SP regenerated between the cast and this
        // check.
        Assert.InRange(Hero.SP, 0, 10);
        var trap = GameObject.Find("trap").transform.position;
        var goblin = Goblin();
        goblin.transform.position = trap + new Vector3(0, 0.5f);
        Assert.Contains("stun", Until(() => Anim(goblin) == "stun", 1) + "stun");
        Assert.True(HP(goblin) < 3);
        Until(() => goblin.IsDead, 3);

        Relaunch();
        Battle("builderButton");
        Hero.SP = 150;
        Do("tap skillButton");
        var ballista = GameObject.Find("ballista");
        // The ballista is placed two units above the hero, checked to three decimals.
        Assert.Equal(Hero.transform.position.y + 2, ballista.transform.position.y, 3);
        Until(() => All("playerProjectile").Any(p => p.GetComponent<PlayerProjectile>().Type == ProjectyleType.BalistaProjectile), 1.5f);
        // Each of three goblins placed just above the ballista must die within 0.1 seconds.
        for (int i = 0; i < 3; i++)
        {
            var g = Goblin();
            g.transform.position = ballista.transform.position + new Vector3(0, 0.4f);
            Do("wait 0.1");
            Assert.True(g.IsDead);
        }
        Until(() => !ballista.activeSelf, 1);
        Hero.SP = 150;
        // Refilling SP and casting again must reactivate the same ballista object found earlier.
        Do("wait 1", "sounds", "tap skillButton");
        Assert.True(ballista.activeSelf);
        // Over 5.5 seconds the reactivated ballista must play its shot sound 19 times.
        Assert.Contains("sound ballista.shot x19", Do("wait 5.5", "sounds"));

        Relaunch();
        Battle("wizardButton");
        Hero.SP = 150;
        Do("tap skillButton");
        var wall = GameObject.Find("iceWall");
        goblin = Goblin();
        goblin.transform.position = wall.transform.position + new Vector3(0, 0.5f);
        Do("wait 0.5");
        float y = goblin.transform.position.y;
        Assert.True(HP(goblin) < 3);
        // A goblin touching the wall is frozen, with speed modifier zero, and its y position must
        // not change over the next 0.4 seconds.
        Assert.Equal(0, goblin.SpeedModifer);
        Do("wait 0.4");
        Assert.Equal(y, goblin.transform.position.y);
        Until(() => goblin.IsDead, 2);
        // The wall outlives a 12-second wait and must then vanish within the following 3 seconds.
        Do("wait 12");
        Assert.True(wall.activeSelf);
        Until(() => !wall.activeSelf, 3);
    }

    [Fact]
    public void SuperSkillsFireAtTheEndOfTheirAnimation()
    {
        Battle();
        Hero.SP = 300;
        var goblins = new[] { Goblin(), Goblin() };
        Target(goblins[0], 2.5f);
        Target(goblins[1], 4f);
        // Halfway through the hold the hero is in the skill animation and cannot move, and nothing
        // has fired yet.
        Do("hold superSkillButton", "wait 0.5");
        Assert.Equal("skill", Anim(Hero));
        Assert.False(Hero.canMove);
        Assert.Empty(All("playerProjectile"));
        // Released after 1.1 seconds in total; five super arrows must leave with five distinct
        // directions, compared by transform.up.x rounded to two decimals.
        Do("wait 0.6", "release superSkillButton");
        var arrows = All("playerProjectile").Select(p => p.GetComponent<PlayerProjectile>()).ToList();
        Assert.Equal(5, arrows.Count(a => a.SuperArrow));
        Assert.Equal(5, arrows.Select(a => a.transform.up.x.ToString("0.00")).Distinct().Count());
        Assert.InRange(Hero.SP, 0, 10);
        Assert.True(Hero.canMove);
        Do("wait 0.5");
        Assert.True(goblins.All(g => g.IsDead));

        Relaunch();
        Battle("builderButton");
        Hero.SP = 300;
        Do("hold superSkillButton", "wait 1.1", "release superSkillButton");
        var fort = GameObject.Find("fort");
        // The fort sits 2.25 units above the hero, and the separate wall and towers stay hidden.
        Assert.Equal(Hero.transform.position.y + 2.25f, fort.transform.position.y, 3);
        Assert.False(Active("wall") || Active("leftTower") || Active("rightTower"));
        var goblin = Goblin();
        goblin.transform.position = GameObject.Find("fortWall").transform.position + new Vector3(1, 0.37f);
        Do("wait 0.1");
        Assert.True(goblin.IsDead);
        goblin = Goblin();
        goblin.transform.position = new Vector3(-1.2f, 3.5f);
        // A goblin at (-1.2, 3.5) must draw a stone projectile within two seconds.
        Until(() => All("playerProjectile").Any(p => p.GetComponent<PlayerProjectile>().Type == ProjectyleType.Stone), 2);

        Relaunch();
        Battle("wizardButton");
        Hero.SP = 300;
        // No meteor exists at 0.9 seconds; all five appear once the hold passes 1.1 seconds and is
        // released.
        Do("hold superSkillButton", "wait 0.9");
        Assert.Empty(All("meteor"));
        Do("wait 0.2", "release superSkillButton");
        var meteors = All("meteor");
        Assert.Equal(5, meteors.Count);
        Until(() => Anim(meteors[0].transform) == "explosion", 1);
        goblin = Goblin();
        goblin.transform.position = meteors[0].transform.position + new Vector3(0, 0.17f);
        Until(() => goblin.IsDead, 0.3f);
        Until(() => All("meteor").Count == 0, 2);
        Assert.Contains("sound wizard.ultimate.hits x5", Do("sounds"));
    }

    [Fact]
    public void KillsGiveExperienceAndALevelUpRaisesTheTableStats()
    {
        // Experience persists through Relaunch: one kill saves 1, and a kill after relaunch brings
        // it to 2.
        Battle();
        Shoot(Goblin());
        Assert.Equal(1, Hero.PlayerExp);
        Assert.Equal(1, PlayerPrefs.GetInt("Archer_expCurrent"));
        Relaunch();
        Battle();
        var hero = Hero.Class;
        Shoot(Goblin());
        Assert.Equal(2, Hero.PlayerExp);
        Assert.Equal(2, PlayerPrefs.GetInt("Archer_expCurrent"));

        float damage = hero.Damage.Value, delay = hero.AttackDelay.Value;
        // Setting experience one below the threshold makes the next kill a level-up.
        Hero.PlayerExp = hero.ExpToLevel - 1;
        var printed = Shoot(Goblin()) + Do("sounds");
        // After levelling up, the level is 1, experience resets to 0, the threshold becomes 42,
        // damage rises by 0.25 and attack delay falls by 0.02, all saved to PlayerPrefs.
        Assert.Equal(1, hero.curLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("archer_namelevel"));
        Assert.Equal(0, Hero.PlayerExp);
        Assert.Equal(42, hero.ExpToLevel);
        Assert.Equal(damage + 0.25f, hero.Damage.Value);
        Assert.Equal(delay - 0.02f, hero.AttackDelay.Value);
        Assert.Equal(damage + 0.25f, PlayerPrefs.GetFloat("archer_nameDamage"));
        Assert.Equal(delay - 0.02f, PlayerPrefs.GetFloat("archer_nameAttackDelay"));
        Assert.Contains("hud text over Player: LEVEL UP!", printed);
        Assert.Contains("sound level.up x1", printed);
        Assert.True(Active("levelUpAnim"));
        // The three notices must show in this order within 6.5 seconds, after which the form and
        // the level-up animation are hidden.
        Assert.Equal(new[] { "Level 2 reached!", "Damage increased!", "Attack speed increased!" }, Texts("noticeLabel", 6.5f));
        Assert.False(Active("noticeForm"));
        Assert.False(Active("levelUpAnim"));
    }
}
