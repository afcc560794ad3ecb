/*
 * Plays whole battles through the host's text commands and checks what a player would see: labels,
 * active objects, hero and wave fields, saved scores and the printed sound and text log. Each test
 * starts from the fresh boot, empty prefs file and seeded random state set up by the base
 * constructor, enters a battle with Battle, then moves time forward with Do and Until. Goblin
 * positions, hero stats and the wave counter are written directly to force a case, such as a leak
 * at the wall or a certain hit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : Game
{
    [Fact]
    public void FirstBattleOpensPausedOnTheTutorialThenGoblinsComeOneByOne()
    {
        // closeTutorial is false so the tutorial stays up and the paused opening can be checked;
        // by default Battle would tap closeButton.
        Battle(closeTutorial: false);
        Assert.True(Active("tutorialForm"));
        Assert.Equal(GameState.Pause, State);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("10/10", Text("_healthLabel"));
        Assert.Equal("Wave 1", Text("_progressLabel"));
        Assert.Equal("WAVE 1", Text("_waveText"));
        var first = Goblins().Single();
        float y = first.transform.position.y;
        Do("wait 1");
        Assert.Single(Goblins());
        Assert.Equal(y, first.transform.position.y);

        Do("tap closeButton");
        Assert.False(Active("tutorialForm"));
        Assert.Equal(GameState.InProgress, State);
        Assert.Equal(1, Time.timeScale);
        int count = 1;
        // Thirty 0.1 s steps cover 3 s of play, and each step may add at most one goblin; 4 to 7
        // at the end means 3 to 6 came after the first.
        for (int i = 0; i < 30; i++)
        {
            Do("wait 0.1");
            Assert.InRange(Goblins().Count, count, count + 1);
            count = Goblins().Count;
        }
        Assert.InRange(count, 4, 7);
        Assert.True(first.transform.position.y < y - 1);

        // A second battle in the same run keeps closeTutorial false, yet it opens straight into
        // play, so the tutorial is not shown again.
        ToMenu();
        Battle(closeTutorial: false);
        Assert.False(Active("tutorialForm"));
        Assert.Equal(GameState.InProgress, State);
    }

    [Fact]
    public void HeroMovesWithinTheLaneAndShootsAtGoblins()
    {
        Battle();
        Do("hold moveLeftButton", "wait 0.5", "release moveLeftButton");
        float x = Hero.transform.position.x;
        Assert.InRange(x, -1.7f, -1.4f);
        // Each 0.5 s hold moves the hero about 1.5 units, so a further 2 s would carry it far past
        // -4.5; the range shows the lane stops it at its left end, and the right move brings it
        // back about 1.5, to -3.1.
        Do("hold moveLeftButton", "wait 2", "release moveLeftButton");
        Assert.InRange(Hero.transform.position.x, -4.7f, -4.5f);
        Do("hold moveRightButton", "wait 0.5", "release moveRightButton");
        Assert.InRange(Hero.transform.position.x, -3.2f, -2.9f);

        var goblin = Target(Goblins()[0]);
        float delay = Hero.Class.AttackDelay.Value, start = Time.time;
        // Within 0.3 s exactly one arrow has been fired and has hit the goblin placed at y 2, so
        // the first shot leaves on the press itself.
        var printed = Do("hold attackButton", "wait 0.3");
        Assert.Equal(1, EventManagerScript.TotalProjectiles);
        Assert.Equal(1, EventManagerScript.TotalHits);
        Assert.Equal("stun", Anim(goblin));
        Assert.Equal("Combo x1.1", Text("comboLabel"));
        // Until runs 0.034 s frames, so the second arrow must come one attack delay after the
        // first, give or take 0.1 s.
        printed += Until(() => EventManagerScript.TotalProjectiles == 2, 1);
        Assert.InRange(Time.time - start - delay, 0, 0.1f);
        printed += Until(() => goblin.IsDead, 3) + Do("release attackButton", "sounds");
        Assert.Contains("sound archer.shot x" + EventManagerScript.TotalProjectiles, printed);
        // The kill scores 11 to 13, and the floating text and both saved scores carry that exact
        // total; on a fresh prefs file the first score also sets the best.
        Assert.InRange(Hero.Score, 11, 13);
        Assert.Contains("hud text over goblin: +" + Hero.Score, printed);
        Assert.Equal(Hero.Score, PlayerPrefs.GetInt("LastScore"));
        Assert.Equal(Hero.Score, PlayerPrefs.GetInt("BestScore"));
        Do("wait 1");
        Assert.True(Active("comboLabel"));
        Until(() => !Active("comboLabel"), 2.5f);
        Assert.Equal(1, EventManagerScript.ComboValue);
        Assert.Single(All("HUDText"));
    }

    [Fact]
    public void GoblinsReachingTheWallCostHealthAndPenaltyAndUniqueOnesCast()
    {
        Battle();
        var goblin = Goblins()[0];
        // At x 1, y -0.5 the goblin reaches the wall within 0.2 s: the hero loses 1 of 10 HP and
        // 10 points, taking the score from 0 to -10.
        goblin.transform.position = new Vector3(1, -0.5f);
        var printed = Do("wait 0.2");
        Assert.Equal(9, Hero.HP);
        Assert.Equal(-10, Hero.Score);
        Assert.Equal("9/10", Text("_healthLabel"));
        Assert.Contains("hud text over goblin: -10", printed);
        Assert.Equal("death", Anim(goblin));

        // Either a shot or a sideways move away from x -3 counts as the unique goblin casting; the
        // wait is capped at 12 s, and the hero's health stays at 9 throughout.
        var unique = Spawn<UniqueGoblin>(-3, 6.5f);
        Until(() => All("enemyProjectile").Any() || unique.transform.position.x != -3, 12);
        Assert.Equal(9, Hero.HP);
    }

    [Fact]
    public void ClearedWavesLeadToTheNextAndWaveSixteenToVictory()
    {
        Battle("builderButton");
        var fort = Fort();
        // This wave ends with a leak that costs 1 HP, and its verdict is "Not bad!", unlike the
        // leak-free last wave below with "Excellent!".
        Until(() => Goblins().Any());
        Goblins()[0].transform.position = new Vector3(3, -0.5f);
        Until(() => Hero.HP == 9, 1);
        Do("sounds");
        Crush(fort);
        Assert.Equal(1f, GameObject.Find("_progressBar").GetComponent<UISlider>().value);
        Assert.True(Active("blick"));
        // Sampling 7.5 s keeps each text change once: the verdict, a 3-2-1 countdown, then the new
        // wave's banner.
        Assert.Equal(new[] { "Not bad!", "3", "2", "1", "WAVE 2" }, Texts("_waveText", 7.5f));
        Assert.Contains("event PlayBattleThemeBattle x1", Do("sounds"));
        Assert.True(Active("rewardForm"));
        Assert.Equal("Wave 2", Text("_progressLabel"));
        Assert.Equal(0f, GameObject.Find("_progressBar").GetComponent<UISlider>().value);

        // Setting the counter to 15 makes the next cleared wave the last; it adds exactly 1500
        // points, and the countdown still runs to WAVE 16.
        Waves._waveNumber = 15;
        Crush(fort);
        Assert.Equal("Excellent!", Text("_waveText"));
        int score = Hero.Score;
        Until(() => Active("victoryForm"), 2.5f);
        Assert.Equal(GameResult.Victory, EventManagerScript.gameResult);
        Assert.Equal(score + 1500, Hero.Score);
        Assert.Equal(new[] { "+1500 points", "3", "2", "1", "WAVE 16" }, Texts("_waveText", 5.5f));
        Assert.Equal("Wave 16", Text("_progressLabel"));
    }

    [Fact]
    public void HitsCostHealthAndPointsAndGiveTheBubble()
    {
        Battle();
        Hero.Class.Evasion.Value = 0;
        Do("hold moveLeftButton", "wait 0.5", "release moveLeftButton");
        EnemyShot();
        var printed = Do("wait 0.1", "sounds");
        Assert.Equal(9, Hero.HP);
        Assert.Equal(-100, Hero.Score);
        Assert.Contains("sound character.death x1", printed);
        // Positions are compared as strings, which Vector3.ToString rounds, so float noise doesn't
        // fail the check.
        Assert.Equal(new Vector3(0, -1.2f, 0).ToString(), Hero.transform.position.ToString());
        Assert.True(Hero.isBlinking && Hero.isInvincible && Active("Bubble"));
        Assert.Equal(0.6f, Hero.GetComponent<SpriteRenderer>().color.a);
        Assert.True(Active("redScreen"));
        Assert.NotEqual(-8.7f, GameObject.Find("_camera").transform.localPosition.z);

        var goblin = Goblins()[0];
        // While the bubble is up, a goblin touching the hero costs no health and dies, and the
        // score rises by 10, from -100 to -90.
        goblin.transform.position = Hero.transform.position + new Vector3(0, 0.3f);
        Do("wait 0.1");
        Assert.Equal(9, Hero.HP);
        Assert.True(goblin.IsDead);
        Assert.Equal(-90, Hero.Score);

        Do("wait 5.5");
        Assert.False(Hero.isInvincible || Hero.isBlinking || Active("Bubble"));
        Assert.Equal(1f, Hero.GetComponent<SpriteRenderer>().color.a);
        goblin = Goblins()[0];
        goblin.transform.position = Hero.transform.position + new Vector3(0, 0.3f);
        // Once the bubble is gone, the same touch costs 1 HP and 100 points; the goblin dies, but
        // the kill counter stays unchanged.
        int score = Hero.Score, kills = EventManagerScript.TotalKills;
        Do("wait 0.1");
        Assert.Equal(8, Hero.HP);
        Assert.True(goblin.IsDead);
        Assert.Equal(score - 100, Hero.Score);
        Assert.Equal(kills, EventManagerScript.TotalKills);
    }

    [Fact]
    public void PauseStopsTimeContinueResumesQuitLeavesOrRetreats()
    {
        Battle();
        Do("sounds");
        var goblin = Goblins()[0];
        float y = goblin.transform.position.y;
        var printed = Do("tap menuButton", "sounds");
        Assert.Equal(GameState.Pause, State);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("event StopAllSFX x1", printed);
        Assert.True(Active("exitForm") && Active("musicOnButton") && Active("soundOnButton"));
        Do("wait 1");
        Assert.Equal(y, goblin.transform.position.y);

        printed = Do("tap continueButton", "sounds");
        Assert.Equal(GameState.InProgress, State);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("event ReturnAllSFX x1", printed);
        Assert.False(Active("exitForm"));
        Do("wait 0.5");
        Assert.True(goblin.transform.position.y < y);

        Do("tap menuButton", "tap quitButton");
        Assert.True(Active("statisticScreen"));
        Assert.False(Active("exitForm"));
        Assert.Equal(GameState.Pause, State);
        Assert.Equal("You left the battle", Text("resultLabel"));

        Do("tap backToMenuButton", "wait 0.1");
        Battle();
        // On wave 16 the same quit reads "Retreat" instead of "You left the battle".
        Waves._waveNumber = 16;
        Do("tap menuButton", "tap quitButton");
        Assert.Equal("Retreat", Text("resultLabel"));
    }

    [Fact]
    public void NoHealthLeftEndsTheBattleAndTheMenuShowsTheScores()
    {
        Battle();
        Hero.HP = 1;
        Goblins()[0].transform.position = new Vector3(1, -0.5f);
        Do("wait 0.2");
        Assert.True(Active("statisticScreen"));
        Assert.Equal(GameState.Pause, State);
        Assert.Equal("Defeat", Text("resultLabel"));
        var statistics = Text("statisticLabel");
        Assert.StartsWith("Score: " + PlayerPrefs.GetInt("LastScore") + " |", statistics);

        Do("tap backToMenuButton", "wait 0.1");
        Assert.True(Active("mainScreen"));
        Assert.Equal(GameState.NotStarted, State);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Hero.Class);
        Assert.DoesNotContain(Engine.World(), g => g.GetComponent<EnemyClass>() != null || g.name == "goblin");
        // The last score keeps the leak's -10, while the best stays 0 because it is higher.
        Assert.Equal("-10", Text("_lastScore"));
        Assert.Equal("0", Text("_bestScore"));

        Battle();
        Waves._waveNumber = 16;
        Hero.HP = 1;
        Goblins()[0].transform.position = new Vector3(1, -0.5f);
        Do("wait 0.2");
        Assert.Equal("Heroic death", Text("resultLabel"));
        // statistics still holds the first battle's text: no kills, one wave and zero deaths.
        Assert.Contains("Kills: 0 | Waves: 1 | Deaths: 0", statistics);
    }

    [Fact]
    public void StonesFallBugsRiseAndTheViewportFollowsItsAnchors()
    {
        Battle();
        var view = GameObject.Find("viewportCamera").GetComponent<Camera>();
        var main = Camera.main;
        // h is half the view's height and w half its width, so anchors at c ± (w/2, h/2) frame the
        // middle half of the screen each way, which gives a viewport from 0.25 to 0.75.
        float h = main.orthographicSize, w = h * Screen.width / Screen.height;
        var c = main.transform.position;
        GameObject.Find("topLeft").transform.position = new Vector3(c.x - w / 2, c.y + h / 2);
        GameObject.Find("bottomRight").transform.position = new Vector3(c.x + w / 2, c.y - h / 2);
        Do("wait 0.1");
        Assert.Equal("(x:0.25, y:0.25, width:0.50, height:0.50)", view.rect.ToString());
        Assert.Equal(0.5f, view.orthographicSize, 3);
        Assert.True(view.enabled);
        GameObject.Find("topLeft").SetActive(false);
        Do("wait 0.1");
        Assert.False(view.enabled);

        var stones = GameObject.Find("fallStones");
        var start = stones.transform.position.ToString();
        bool moved = false, bugs = false;
        // The flags are ORed over 31 one-second steps, so moving stones and the bed's bugs
        // animation each need to be seen only once.
        for (int i = 0; i < 31; i++)
        {
            Do("wait 1");
            moved |= stones.activeSelf && stones.transform.position.ToString() != start;
            bugs |= Anim(GameObject.Find("bed").transform) == "bugs";
        }
        Assert.True(moved);
        Assert.True(bugs);
    }
}
