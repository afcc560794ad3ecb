// Boots the host's own setup on a fresh PlayerPrefs file and drives it by its commands.
using System;
using System.IO;
using System.Linq;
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

    /// <summary>Runs commands, one a line, and returns what the host printed.</summary>
    protected static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var command in commands) Program.Run(command, output);
        return output.ToString();
    }

    public void Dispose()
    {
        File.Delete(prefs);
        Assert.Empty(Debug.Errors);
    }
}
