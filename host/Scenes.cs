// The game's three scenes, built in code when they load. Objects are named after the serialized
// fields that point at them, so a user can tap them by those names.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Make;

public static class Scenes
{
    /// <summary>The hero assets, made anew at each boot.</summary>
    public static Character[] Heroes;

    /// <summary>
    /// Without text, a label starts empty.
    /// </summary>
    static GameObject Label(string name, GameObject parent) => Label(name, parent, "");
    static GameObject Label(string name, GameObject parent, string text) => Object(name, parent, typeof(UILabel), "text", text);
    /// <summary>A button with its caption, its name, so that `show` lists the buttons a user can tap.</summary>
    static GameObject Button(string name, GameObject parent) => Object(name, parent, typeof(UIButton), typeof(UILabel), "text", name);
    /// <summary>
    /// This is used for the battle's hold buttons (attack, skills and moving), which get a
    /// UIEventTrigger on top of the button.
    /// </summary>
    static GameObject Touch(string name, GameObject parent) => Add(Button(name, parent), typeof(UIEventTrigger));
    static GameObject Interface() => Object("UICamera", null, typeof(Camera), typeof(UICamera));

    /// <summary>A child made by make for each field, as field name, object pairs.</summary>
    static IEnumerable<object> Children(GameObject parent, Func<string, GameObject, GameObject> make, params string[] fields) =>
        fields.SelectMany(field => new object[] { field, make(field, parent) });

    /// <summary>Scene 1: the main menu, hero choice, the level-up form and the rate-us screen.</summary>
    public static void Menu()
    {
        var ui = Interface();
        // The black screen fades over 0.5 s. When the fade ends it calls Menu.DisableBlackScreen,
        // which is hooked up once the Menu exists.
        var blackScreen = Object("blackScreen", ui, typeof(UISprite), typeof(TweenAlpha), "duration", 0.5f);
        var mainScreen = Object("mainScreen", ui);
        var playButton = Add(Button("playButton", mainScreen), typeof(UISpriteAnimation), "namePrefix", "play.");
        // The play button's animation starts off.
        playButton.GetComponent<UISpriteAnimation>().enabled = false;
        var menuScoreWidget = Object("menuScoreWidget", ui);

        // Hero choice and the level-up form start hidden.
        var select = Inactive(Object("characterSelectScreen", ui));
        var normalDesc = Object("normalDesc", select);
        // The description labels are children of normalDesc but fields of CharacterSelection, so
        // hiding normalDesc hides them all while the script still reaches them. chars keeps
        // Heroes' order: Archer, Builder, Wizard.
        Add(select, new object[] { typeof(CharacterSelection), "chars", Heroes.ToList(), "normalDesc", normalDesc,
            "randomDesc", Inactive(Label("randomDesc", select, "A random hero, hidden until the battle: score x1.25")),
            "characterAnim", Object("characterAnim", select, typeof(UISprite), typeof(UISpriteAnimation)),
            "scrollView", Object("scrollView", select, typeof(UIScrollView)) }
            .Concat(Children(normalDesc, Label, "nameLabel", "roleLabel", "statsLabel", "lvlLabel", "expLabel", "skillsDesc"))
            .Concat(Children(select, Button, "archerButton", "builderButton", "wizardButton", "randomButton", "chooseButton")).ToArray());

        var levelUp = Inactive(Object("LvlUpForm", ui));
        Add(levelUp, new object[] { typeof(LevelUpForm), "nextButton", Button("nextButton", levelUp),
            "characterAnim", Object("characterAnim", levelUp, typeof(UISprite), typeof(UISpriteAnimation)) }
            .Concat(Children(levelUp, Label, "nameLabel", "phraseLabel", "levelLabel", "firstStatLabel", "secondStatLabel")).ToArray());

        // global:: selects the Menu class, because inside Scenes the name Menu refers to this
        // method.
        var menu = Object("Menu", null, new object[] { typeof(global::Menu), "mainScreen", mainScreen, "characterSelectScreen", select,
            "blackScreen", blackScreen, "playButton", playButton, "playButtonLabel", Label("playButtonLabel", mainScreen, "Play"),
            "backButton", Button("backButton", select), "menuScoreWidget", menuScoreWidget, "LvlUpForm", levelUp,
            "_rateUsScreen", Inactive(Label("_rateUsScreen", ui, "Enjoying the battle? Rate us!")) }
            .Concat(Children(mainScreen, Button, "socialButton"))
            .Concat(Children(mainScreen, (name, parent) => Inactive(Button(name, parent)), "soundOnButton", "soundOffButton", "musicOnButton", "musicOffButton"))
            .Concat(Children(menuScoreWidget, Label, "_bestScore", "_lastScore")).ToArray());
        // This is hooked up only after Menu is made, because the delegate needs its component.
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
        // The MainCamera tag makes Camera.main return this camera.
        camera.tag = "MainCamera";
        var redScreen = Inactive(Object("redScreen", ui, typeof(UISprite), typeof(TweenAlpha)));
        var shakeCamera = Object("shakeCamera", rig, typeof(ScreenShake), "_camera", camera, "redScreen", redScreen);
        // HideRedScreen runs when the red screen's fade ends.
        redScreen.GetComponent<TweenAlpha>().onFinished.Add(new EventDelegate(shakeCamera.GetComponent<ScreenShake>().HideRedScreen));

        // Backdrop positions: the wall is at x 0.6, the towers at -5 and 6.2, and the bed at -6.
        At(Object("wall", null, typeof(SpriteRenderer)), 0.6f, -0.6f);
        At(Object("leftTower", null, typeof(SpriteRenderer)), -5f, -0.4f);
        At(Object("rightTower", null, typeof(SpriteRenderer)), 6.2f, -0.4f);
        At(Object("bed", null, typeof(Animator), "controller", Assets.Action("bed", "bugs", 3f), typeof(SpriteRenderer), typeof(BedScript)), -6f, -1.4f);
        var fallStones = Inactive(Object("fallStones", null, typeof(SpriteRenderer)));
        var topLeft = At(Object("topLeft", null), -6.5f, -0.9f);
        var bottomRight = At(Object("bottomRight", null), -5.5f, -1.45f);
        // The viewport's corners frame the bed: from (-6.5, -0.9) to (-5.5, -1.45), a 1 by 0.55
        // box around the bed at (-6, -1.4).
        Object("viewportCamera", null, typeof(Camera), typeof(UIViewport), "topLeft", topLeft.transform, "bottomRight", bottomRight.transform, "fullSize", 1f);

        var rewardForm = Inactive(Label("rewardForm", ui, "Wave reward!"));
        var victoryForm = Inactive(Label("victoryForm", ui, "Victory!"));
        var waveManager = Object("WaveManager", null, typeof(WaveManager), "rewardForm", rewardForm, "victoryForm", victoryForm, "_waveMessage", waveMessage);
        var blick = Inactive(Object("blick", ui, typeof(UISprite), typeof(UISpriteAnimation)));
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
        // EventManager's resultForm is the statistic screen.
        Object("EventManager", null, typeof(EventManagerScript), "resultForm", statisticScreen, "_waveManager", waveManager, "noticeForm", noticeForm,
            "tutorialForm", tutorialForm, "fallStones", fallStones, "shakeCamera", shakeCamera);

        var exitForm = Inactive(Object("exitForm", ui));
        // In this scene the sound buttons reuse the menu's names but live under exitForm.
        Object("ExitScript", ui, new object[] { typeof(ExitScript), "exitForm", exitForm, "statisticScreen", statisticScreen, "waveManager", waveManager,
            "shadowSprite", Inactive(Object("shadowSprite", ui, typeof(UISprite), typeof(TweenAlpha))), "menuButton", Button("menuButton", ui) }
            .Concat(Children(exitForm, Button, "continueButton", "quitButton"))
            .Concat(Children(exitForm, (name, parent) => Inactive(Button(name, parent)), "soundOnButton", "soundOffButton", "musicOnButton", "musicOffButton")).ToArray());

        // The hold buttons are made by Touch, so hold and release reach them through OnPress.
        Object("AttackWidget", ui, typeof(AttackWidget), "attackButton", Touch("attackButton", ui), "skillButton", Touch("skillButton", ui),
            "superSkillButton", Touch("superSkillButton", ui));
        Object("MoveWidget", ui, typeof(MoveWidgetScript), "moveLeftButton", Touch("moveLeftButton", ui), "moveRightButton", Touch("moveRightButton", ui));
        Object("ComboWidget", ui, typeof(ComboWidgetScript), "comboLabel", Label("comboLabel", ui));
    }
}
