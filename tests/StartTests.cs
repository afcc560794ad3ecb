/*
 * Checks startup state before the menu opens: English language, the start flag set, all eight
 * object pools filled in advance, singletons present, and zero scores, sound buttons and main
 * theme on the first show.
 */
using UnityEngine;
using Xunit;

public class StartTests : Game
{
    [Fact]
    public void ManagersExistBeforeTheMenuOpens()
    {
        Assert.Equal("ENG", Localization.language);
        Assert.Equal(1, PlayerPrefs.GetInt("GameStart"));
        Assert.Equal(8, PoolManager.Instance.GetComponentsInChildren<ObjectPool>().Length);
        // Every pool must already hold at least one child object at start.
        Assert.All(PoolManager.Instance.GetComponentsInChildren<ObjectPool>(), p => Assert.True(p.transform.childCount > 0));
        Assert.NotNull(PlayerController.Instance);
        Assert.NotNull(UIManager.Instance);
        var shown = Do("show", "sounds");
        Assert.Contains("label _bestScore: 0", shown);
        Assert.Contains("label _lastScore: 0", shown);
        Assert.True(Active("musicOnButton") && Active("soundOnButton"));
        Assert.False(Active("musicOffButton") || Active("soundOffButton"));
        Assert.Contains("event PlayMainTheme x1", shown);
    }
}
