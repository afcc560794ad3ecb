// Boots the host's own setup on a fresh PlayerPrefs file and drives it by its commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
    readonly string prefs = Path.GetTempFileName();

    protected Game()
    {
        File.Delete(prefs);
        Environment.SetEnvironmentVariable("PLAYER_PREFS", prefs);
        CustomInput.Axis = 0;
        CustomInput.Fire = CustomInput.SkillUse = CustomInput.SuperSkillUse = false;
        DarkTonic.MasterAudio.MasterAudio.Played.Clear();
        Debug.Errors.Clear();
        UnityEngine.Random.InitState(1);
        Program.Boot();
    }

    /// <summary>Runs commands, one a line, and returns what the host printed (its console included).</summary>
    protected static string Do(params string[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { foreach (var command in commands) Program.Run(command, output); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>Runs frames until the condition holds (at most the given seconds); returns what was printed.</summary>
    protected static string Until(Func<bool> condition, float seconds = 10)
    {
        var printed = "";
        for (float t = 0; t < seconds && !condition(); t += Program.FrameSeconds) printed += Do("wait 0.034");
        Assert.True(condition(), "timed out");
        return printed;
    }

    /// <summary>The texts a label shows over the given seconds, sampled every 0.1 s, each change once.</summary>
    protected static List<string> Texts(string label, float seconds)
    {
        var texts = new List<string>();
        for (float t = 0; t < seconds; t += 0.1f)
        {
            if (Text(label) is string text && (texts.Count == 0 || texts[^1] != text)) texts.Add(text);
            Do("wait 0.1");
        }
        return texts;
    }

    /// <summary>Saves the PlayerPrefs and starts the game again, as a new launch of the host.</summary>
    protected static void Relaunch()
    {
        PlayerPrefs.Save();
        Program.Boot();
    }

    /// <summary>From the menu into the battle with the hero of the given button; closes a first battle's tutorial.</summary>
    protected static string Battle(string hero = "archerButton", bool closeTutorial = true)
    {
        var printed = Do("tap playButton", "wait 0.6", "tap " + hero, "tap chooseButton", "wait 1.2");
        return closeTutorial && Active("closeButton") ? printed + Do("tap closeButton") : printed;
    }

    /// <summary>Pause, quit, and the statistics screen's button back to the menu.</summary>
    protected static string ToMenu() => Do("tap menuButton", "tap quitButton", "tap backToMenuButton", "wait 0.1");

    protected static PlayerController Hero => PlayerController.Instance;
    protected static GameState State => GameManager.Instance.StateManager.CurrentState;
    protected static WaveManager Waves => GameObject.Find("WaveManager").GetComponent<WaveManager>();
    protected static string Text(string label) => GameObject.Find(label)?.GetComponent<UILabel>().text;
    protected static bool Active(string name) => GameObject.Find(name) != null;
    protected static string Anim(Component c) => c.GetComponent<Animator>().current?.name;
    protected static List<GameObject> All(string name) => Engine.World().Where(g => g.name == name).ToList();

    /// <summary>The living goblins on the field.</summary>
    protected static List<EnemyClass> Goblins() =>
        Engine.World().SelectMany(g => g.GetComponents<EnemyClass>()).Where(e => !e.IsDead).ToList();

    static readonly PropertyInfo hp = typeof(EnemyClass).GetProperty("HP", BindingFlags.NonPublic | BindingFlags.Instance);
    protected static int HP(EnemyClass goblin) => (int)hp.GetValue(goblin);
    protected static void SetHP(EnemyClass goblin, int value) => hp.SetValue(goblin, value);

    /// <summary>Takes a goblin from the pool as the given kind and puts it at x, y.</summary>
    protected static T Spawn<T>(float x, float y) where T : EnemyClass
    {
        var go = PoolManager.Instance.EnemiesPool.Object;
        var goblin = go.AddComponent<T>();
        go.SetActive(true);
        go.transform.position = new Vector3(x, y);
        return goblin;
    }

    /// <summary>A common goblin from the pool at x, y.</summary>
    protected static CommonGoblin Goblin(float x = 0, float y = 6) => Spawn<CommonGoblin>(x, y);

    /// <summary>Puts the goblin in the hero's line of fire, y above the lane.</summary>
    protected static T Target<T>(T goblin, float y = 2) where T : EnemyClass
    {
        goblin.transform.position = new Vector3(Hero.transform.position.x + 0.3f, y);
        return goblin;
    }

    /// <summary>Holds attack at the goblin until it dies; returns what was printed.</summary>
    protected static string Shoot(EnemyClass goblin)
    {
        Target(goblin);
        return Do("hold attackButton") + Until(() => goblin.IsDead, 5) + Do("release attackButton");
    }

    /// <summary>The builder's super skill: puts up the fort, whose wall kills any goblin that touches it.</summary>
    protected static Vector3 Fort()
    {
        Hero.SP = 300;
        Do("hold superSkillButton", "wait 1.1", "release superSkillButton");
        return GameObject.Find("fortWall").transform.position;
    }

    /// <summary>Moves every living goblin onto the fort's wall, each 0.1 s, until the wave is over; returns the goblins met.</summary>
    protected static List<EnemyClass> Crush(Vector3 fort)
    {
        var met = new List<EnemyClass>();
        for (int i = 0, wave = Waves._waveNumber; i < 400 && Waves._waveNumber == wave; i++)
        {
            foreach (var goblin in Goblins())
            {
                if (!met.Contains(goblin)) met.Add(goblin);
                goblin.transform.position = fort + new Vector3(0, 0.37f);
            }
            Do("wait 0.1");
        }
        return met;
    }

    /// <summary>Drops an enemy projectile just above the hero.</summary>
    protected static GameObject EnemyShot()
    {
        var shot = PoolManager.Instance.EnemiesProjectilesPool.Object;
        shot.SetActive(true);
        shot.transform.position = Hero.transform.position + new Vector3(0, 0.5f);
        return shot;
    }

    public void Dispose()
    {
        File.Delete(prefs);
        Assert.Empty(Debug.Errors);
    }
}
