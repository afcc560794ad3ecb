// The game's three scenes, built in code when they load. Objects are named after the serialized
// fields that point at them, so a user can tap them by those names.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Make;

public static class Scenes
{
    public static readonly Character[] Heroes = Assets.Heroes();

    static GameObject Label(string name, GameObject parent, string text = "") => Object(name, parent, typeof(UILabel), "text", text);
    /// <summary>A button with its caption, its name, so that `show` lists the buttons a user can tap.</summary>
    static GameObject Button(string name, GameObject parent) => Object(name, parent, typeof(UIButton), typeof(UILabel), "text", name);
    static GameObject Touch(string name, GameObject parent) => Add(Button(name, parent), typeof(UIEventTrigger));
    static GameObject Interface() => Object("UICamera", null, typeof(Camera), typeof(UICamera));

    /// <summary>Scene 1: the main menu, hero choice, the level-up form and the rate-us screen.</summary>
    public static void Menu()
    {
        var ui = Interface();
        var blackScreen = Object("blackScreen", ui, typeof(TweenAlpha), "duration", 0.5f);
        var mainScreen = Object("mainScreen", ui);
        var playButton = Add(Button("playButton", mainScreen), typeof(UISpriteAnimation), "namePrefix", "play.");
        playButton.GetComponent<UISpriteAnimation>().enabled = false;
        var playButtonLabel = Label("playButtonLabel", mainScreen, "Play");
        var toggles = new[] { "soundOnButton", "soundOffButton", "musicOnButton", "musicOffButton" }.Select(n => Inactive(Button(n, mainScreen))).ToArray();
        var menuScoreWidget = Object("menuScoreWidget", ui);
        var rateUsScreen = Inactive(Object("_rateUsScreen", ui, typeof(UILabel), "text", "Enjoying the battle? Rate us!"));

        var select = Inactive(Object("characterSelectScreen", ui));
        var normalDesc = Object("normalDesc", select);
        var heroParts = new object[] { typeof(CharacterSelection), "chars", Heroes.ToList() };
        foreach (var field in new[] { "nameLabel", "roleLabel", "statsLabel", "lvlLabel", "expLabel", "skillsDesc" })
            heroParts = heroParts.Append(field).Append(Label(field, normalDesc)).ToArray();
        foreach (var field in new[] { "archerButton", "builderButton", "wizardButton", "randomButton", "chooseButton" })
            heroParts = heroParts.Append(field).Append(Button(field, select)).ToArray();
        var characterAnim = Object("characterAnim", select, typeof(UISprite), typeof(UISpriteAnimation));
        Add(select, heroParts.Concat(new object[] { "normalDesc", normalDesc, "characterAnim", characterAnim,
            "randomDesc", Inactive(Label("randomDesc", select, "A random hero, hidden until the battle: score x1.25")),
            "scrollView", Object("scrollView", select, typeof(UIScrollView)) }).ToArray());
        var backButton = Button("backButton", select);

        var levelUp = Inactive(Object("LvlUpForm", ui));
        var levelUpParts = new List<object> { typeof(LevelUpForm), "nextButton", Button("nextButton", levelUp),
            "characterAnim", Object("characterAnim", levelUp, typeof(UISprite), typeof(UISpriteAnimation)) };
        foreach (var field in new[] { "nameLabel", "phraseLabel", "levelLabel", "firstStatLabel", "secondStatLabel" })
            levelUpParts.AddRange(new object[] { field, Label(field, levelUp) });
        Add(levelUp, levelUpParts.ToArray());

        var menu = Object("Menu", null, typeof(global::Menu), "mainScreen", mainScreen, "characterSelectScreen", select, "blackScreen", blackScreen,
            "socialButton", Button("socialButton", mainScreen), "playButton", playButton, "playButtonLabel", playButtonLabel, "backButton", backButton,
            "soundOnButton", toggles[0], "soundOffButton", toggles[1], "musicOnButton", toggles[2], "musicOffButton", toggles[3],
            "_bestScore", Label("_bestScore", menuScoreWidget), "_lastScore", Label("_lastScore", menuScoreWidget),
            "menuScoreWidget", menuScoreWidget, "_rateUsScreen", rateUsScreen, "LvlUpForm", levelUp);
        blackScreen.GetComponent<TweenAlpha>().onFinished.Add(new EventDelegate(menu.GetComponent<global::Menu>().DisableBlackScreen));
    }

    /// <summary>Scene 2: the loading screen, which loads the battle.</summary>
    public static void Loading()
    {
        var ui = Interface();
        Object("LoadSceneManager", ui, typeof(LoadSceneManager), "loadingLable", Label("loadingLable", ui));
    }

    /// <summary>Scene 3: the battle.</summary>
    public static void Battle()
    {
        var ui = Interface();
        var waveText = Object("_waveText", ui, typeof(UILabel), typeof(TweenAlpha));
        var waveMessage = Object("WaveMessage", ui, typeof(WaveMessage), "_waveText", waveText);

        var rig = At(Object("cameraRig", null), 0.6f, 2.25f);
        var camera = Object("_camera", rig, typeof(Camera), "orthographicSize", 4.25f);
        camera.tag = "MainCamera";
        var redScreen = Inactive(Object("redScreen", ui, typeof(TweenAlpha)));
        var shakeCamera = Object("shakeCamera", rig, typeof(ScreenShake), "_camera", camera, "redScreen", redScreen);
        redScreen.GetComponent<TweenAlpha>().onFinished.Add(new EventDelegate(shakeCamera.GetComponent<ScreenShake>().HideRedScreen));

        At(Object("wall", null, typeof(SpriteRenderer)), 0.6f, -0.6f);
        At(Object("leftTower", null, typeof(SpriteRenderer)), -5f, -0.4f);
        At(Object("rightTower", null, typeof(SpriteRenderer)), 6.2f, -0.4f);
        At(Object("bed", null, typeof(Animator), "controller", Assets.Action("bed", "bugs", 3f), typeof(SpriteRenderer), typeof(BedScript)), -6f, -1.4f);
        var fallStones = Inactive(Object("fallStones", null, typeof(SpriteRenderer)));
        var topLeft = At(Object("topLeft", null), -6.5f, -0.9f);
        var bottomRight = At(Object("bottomRight", null), -5.5f, -1.9f);
        Object("viewportCamera", null, typeof(Camera), typeof(UIViewport), "topLeft", topLeft.transform, "bottomRight", bottomRight.transform, "fullSize", 1f);

        var rewardForm = Inactive(Label("rewardForm", ui, "Wave reward!"));
        var victoryForm = Inactive(Label("victoryForm", ui, "Victory!"));
        var waveManager = Object("WaveManager", null, typeof(WaveManager), "rewardForm", rewardForm, "victoryForm", victoryForm, "_waveMessage", waveMessage);
        var blick = Inactive(Object("blick", ui, typeof(UISpriteAnimation)));
        Object("WaveProgress", ui, typeof(WaveProgressScript), "_progressBar", Object("_progressBar", ui, typeof(UISlider)),
            "_progressLabel", Label("_progressLabel", ui), "_healthLabel", Label("_healthLabel", ui), "waveManager", waveManager, "blick", blick);

        var statisticScreen = Inactive(Object("statisticScreen", ui));
        Add(statisticScreen, typeof(StatisticFormScript), "resultLabel", Label("resultLabel", statisticScreen),
            "statisticLabel", Label("statisticLabel", statisticScreen), "backToMenuButton", Button("backToMenuButton", statisticScreen));
        var noticeForm = Inactive(Object("noticeForm", ui));
        Add(noticeForm, typeof(NotificationFormScript), "sprite", Object("sprite", noticeForm, typeof(UISprite)), "noticeLabel", Label("noticeLabel", noticeForm));
        var tutorialForm = Inactive(Object("tutorialForm", ui));
        Label("tutorialLabel", tutorialForm, "Hold the arrows to move, hold attack to shoot; skills need SP. Stop the goblins before the wall!");
        Add(tutorialForm, typeof(TutorialFormScript), "closeButton", Button("closeButton", tutorialForm));
        Object("EventManager", null, typeof(EventManagerScript), "resultForm", statisticScreen, "_waveManager", waveManager, "noticeForm", noticeForm,
            "tutorialForm", tutorialForm, "fallStones", fallStones, "shakeCamera", shakeCamera);

        var exitForm = Inactive(Object("exitForm", ui));
        var exitParts = new List<object> { typeof(ExitScript), "exitForm", exitForm, "statisticScreen", statisticScreen, "waveManager", waveManager,
            "shadowSprite", Inactive(Object("shadowSprite", ui, typeof(TweenAlpha))), "menuButton", Button("menuButton", ui) };
        foreach (var field in new[] { "continueButton", "quitButton" }) exitParts.AddRange(new object[] { field, Button(field, exitForm) });
        foreach (var field in new[] { "soundOnButton", "soundOffButton", "musicOnButton", "musicOffButton" })
            exitParts.AddRange(new object[] { field, Inactive(Button(field, exitForm)) });
        Object("ExitScript", ui, exitParts.ToArray());

        Object("AttackWidget", ui, typeof(AttackWidget), "attackButton", Touch("attackButton", ui), "skillButton", Touch("skillButton", ui),
            "superSkillButton", Touch("superSkillButton", ui));
        Object("MoveWidget", ui, typeof(MoveWidgetScript), "moveLeftButton", Touch("moveLeftButton", ui), "moveRightButton", Touch("moveRightButton", ui));
        Object("ComboWidget", ui, typeof(ComboWidgetScript), "comboLabel", Label("comboLabel", ui));
    }
}
