using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Assets.SimpleLocalization;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    private static bool Shown(string name) => GameObject.Find(name) != null;

    private static string Text(string name) => Find<TMP_Text>(name + "/ValueText").text;

    private static void AssertBackInMenu(string panel)
    {
        Assert.True(Shown("MainMenuPanel"), panel + " did not return to the main menu");
        Assert.False(Shown(panel), panel + " is still open");
    }

    private static void Confirm(Action apply, Action cancel)
    {
        using (var data = ApplyPanelData.Get())
        {
            data.HeaderText = "New game";
            data.WarningText = "Progress will be lost";
            data.OnApplyAction = apply;
            data.OnCancelAction = cancel;
            UISystem.Instance.OpenPanel(PanelType.ApplyPanel, data);
        }
    }

    [Fact]
    public void MainMenuFadesInAfterThePauseMenuAndItsButtonsOpenThePanelsWithAClick()
    {
        StartInMenu();
        Click("StartGameButton");
        Click("NewGameButton");
        Host.Run(3);
        Host.Focus(false);
        Host.Frame();
        Click("MainMenuButton");
        for (int i = 0; i < 90 && !Shown("MainMenuPanel"); i++) Host.Frame();
        Host.Frame();
        var fade = Find<Image>("FadingImage");
        Assert.True(fade.enabled && fade.color.a > 0.9f, "the main menu does not start black");
        Host.Run(1);
        Assert.False(fade.enabled);

        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Press(KeyCode.UpArrow);
        Assert.Same(GameObject.Find("StartGameButton"), EventSystem.current.currentSelectedGameObject);
        EventSystem.current.SetSelectedGameObject(GameObject.Find("ExitButton"));
        Press(KeyCode.DownArrow);
        Assert.Equal("ExitButton", EventSystem.current.currentSelectedGameObject.name);

        var sound = Find<AudioSource>("SoundsController/UiSource");
        foreach (var (button, panel) in new[] { ("StartGameButton", "StartGamePanel"), ("SettingsButton", "SettingsPanel"),
            ("CollectionButton", "LeaderboardPanel"), ("CreditsButton", "CreditsPanel"), ("HelpBtn", "HelpPanel") })
        {
            sound.Stop();
            sound.clip = null;
            Click(button);
            Assert.True(Shown(panel) && !Shown("MainMenuPanel"), button + " did not open " + panel);
            Assert.True(sound.isPlaying && sound.clip.name == "Click", button + " made no click");
            Click(panel + "/BackButton");
        }
    }

    [Fact]
    public void ExitFadesOutAndQuits()
    {
        StartInMenu();
        Click("ExitButton");
        Assert.False(Host.HasQuit);
        Assert.True(Find<Image>("FadingImage").enabled);
        Host.Run(2);
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void LoadTracksAndThePauseMenusCollectionButtonOpenTheTracksFolder()
    {
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "example.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["HOME"] = Directory.CreateTempSubdirectory("dust").FullName;
        using var game = Process.Start(start);
        game.StandardInput.Write("press Space\nwait 1\nclick LoadTracksBtn\nclick StartGameButton\nclick NewGameButton\n"
            + "wait 3\nfocus off\nclick CollectionButton\nwait 1\n");
        game.StandardInput.Close();
        var output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        // The game logs the folder with slashes; Explorer is handed it with backslashes.
        Assert.Equal(2, Regex.Matches(output, "Explorer: opening /root,[^/]*?Tracks").Count);
    }

    [Fact]
    public void NewGameFadesIntoTheRoadAndBackReturns()
    {
        StartInMenu();
        Assert.False(Find<Image>("FadingImage").enabled);
        Click("StartGameButton");
        Assert.False(Find<Button>("ContinueButton").interactable);
        Assert.False(Find<Button>("SelectLevelButton").interactable);
        Click("StartGamePanel/BackButton");
        AssertBackInMenu("StartGamePanel");
        Click("StartGameButton");
        Click("NewGameButton");
        Assert.True(Find<Image>("FadingImage").enabled);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Driver>());
        Host.Run(3);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Driver>());
    }

    [Fact]
    public void SettingsAreHeardSavedAndHoldAtTheNextStart()
    {
        StartInMenu();
        Click("SettingsButton");
        Click("SoundVolume/NextButton");
        Click("MusicVolume/PreviousButton");
        Assert.Equal((55, 45), (FileBasedPrefs.GetInt("sound_volume"), FileBasedPrefs.GetInt("music_volume")));
        Assert.Equal(0.55f, Find<AudioSource>("UiSource").volume, 3);
        Assert.Equal(0.45f, GameCore.CoreObject.menuSource.volume, 3);
        Assert.Equal("Manual", Text("TransmissionSwitcher"));
        Click("TransmissionSwitcher/NextButton");
        Assert.Equal("Auto", Text("TransmissionSwitcher"));
        Assert.Equal(1, FileBasedPrefs.GetInt("transmission"));
        Click("LangSwitcher/PreviousButton");
        Assert.Equal("Русский", Text("LangSwitcher"));
        Assert.Equal("Russian", FileBasedPrefs.GetString("language"));
        Click("FullScreenSwitcher");
        Assert.Equal(("Windowed", false), (Text("FullScreenSwitcher"), Screen.fullScreen));
        Click("FullScreenSwitcher");
        Assert.Equal(("Fullscreen", true), (Text("FullScreenSwitcher"), Screen.fullScreen));
        Click("FullScreenSwitcher");
        Click("ResolutionSwitcher/PreviousButton");
        Click("ResolutionSwitcher/PreviousButton");
        Click("ApplyResolButton");
        Assert.Equal((1280, 720, false), (Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreen));
        Assert.Equal(1280, new Profile().GlobalData.ScreenResolution.x);
        Click("OutlineSwitcher");
        Assert.Equal("Off", Text("OutlineSwitcher"));
        Press(KeyCode.Escape);
        AssertBackInMenu("SettingsPanel");

        new Profile().Assign();
        Start(Consts.SCENE_INDEX__INTRO);
        Assert.Equal(0.45f, GameCore.CoreObject.menuSource.volume, 3);
        Press(KeyCode.Space);
        Host.Run(1);
        Assert.Equal("Russian", LocalizationManager.Language);
        Assert.Equal((1280, 720, false), (Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreen));
        Assert.Equal(0.55f, Find<AudioSource>("UiSource").volume, 3);
        Click("SettingsButton");
        Assert.Equal("Автомат", Text("TransmissionSwitcher"));
        Assert.Equal(("Русский", "1280 x 720", "Windowed", "Off", "45"), (Text("LangSwitcher"), Text("ResolutionSwitcher"),
            Text("FullScreenSwitcher"), Text("OutlineSwitcher"), Text("MusicVolume")));
        Click("ResolutionSwitcher/NextButton");
        Click("SettingsPanel/BackButton");
        Assert.Equal(1280, new Profile().GlobalData.ScreenResolution.x);
    }

    [Fact]
    public void CreditsOpenAtTheTopRollLinkAndReturn()
    {
        StartInMenu();
        Click("CreditsButton");
        var bar = Find<Scrollbar>("CreditsPanel/Scrollbar");
        Assert.Equal(1, bar.value, 2);
        Host.Run(2);
        Assert.InRange(bar.value, 0.9f, 0.99f);
        Click("LinkURLButton");
        Assert.Contains("Browser: opening https://example.com/project-dust", Output);
        Click("CreditsPanel/BackButton");
        AssertBackInMenu("CreditsPanel");
        Click("CreditsButton");
        Assert.Equal(1, bar.value, 2);
        Press(KeyCode.Escape);
        AssertBackInMenu("CreditsPanel");
    }

    [Fact]
    public void CollectionsAndHelpReturnToTheMainMenuOnBackOrEscape()
    {
        StartInMenu();
        foreach (var (button, panel) in new[] { ("CollectionButton", "LeaderboardPanel"), ("HelpBtn", "HelpPanel") })
        {
            Click(button);
            Click(panel + "/BackButton");
            AssertBackInMenu(panel);
            Click(button);
            Press(KeyCode.Escape);
            AssertBackInMenu(panel);
        }
    }

    [Fact]
    public void ConfirmPanelShowsItsTextsAndRunsTheChosenCallbackOnce()
    {
        StartInMenu();
        int applied = 0, cancelled = 0;
        Confirm(() => applied++, () => cancelled++);
        Assert.Equal("New game", Find<TMP_Text>("ApplyPanel/HeaderText").text);
        Assert.Equal("Progress will be lost", Find<TMP_Text>("ApplyPanel/WarningText").text);
        Click("ApplyButton");
        Press(KeyCode.Escape);
        Assert.Equal((1, 0, false), (applied, cancelled, Shown("ApplyPanel")));
        Confirm(() => applied++, () => cancelled++);
        Press(KeyCode.Escape);
        Press(KeyCode.Escape);
        Assert.Equal((1, 1, false), (applied, cancelled, Shown("ApplyPanel")));
        Confirm(() => applied++, () => cancelled++);
        Click("CancelButton");
        Press(KeyCode.Escape);
        Assert.Equal((1, 2, false), (applied, cancelled, Shown("ApplyPanel")));
    }

    // Rules

    [Fact]
    public void ConfirmDataGoesBackToItsPoolCleanedWhileThePanelKeepsItsCallbacks()
    {
        StartInMenu();
        int applied = 0;
        ApplyPanelData used;
        using (var data = ApplyPanelData.Get())
        {
            used = data;
            data.OnApplyAction = () => applied++;
            data.OnCancelAction = () => applied--;
            UISystem.Instance.OpenPanel(PanelType.ApplyPanel, data);
        }
        var again = ApplyPanelData.Get();
        Assert.Same(used, again);
        Assert.Null(again.OnApplyAction);
        Assert.Null(again.OnCancelAction);
        Assert.True(Shown("ApplyPanel"));
        Click("ApplyButton");
        Assert.Equal(1, applied);
    }

    [Fact]
    public void VolumeSwitcherStopsAtItsBoundsWithAnEventPerStep()
    {
        StartInMenu();
        Click("SettingsButton");
        var field = Find<SwitchableIntField>("SoundVolume");
        var next = Find<Button>("SoundVolume/NextButton");
        var previous = Find<Button>("SoundVolume/PreviousButton");
        int events = 0;
        field.OnValueChangedEvent += () => events++;
        for (int i = 0; i < 10; i++) Click("SoundVolume/NextButton");
        Assert.False(next.interactable);
        next.onClick.Invoke();
        Assert.Equal((100, 10, 100, "100"), (field.Value, events, FileBasedPrefs.GetInt("sound_volume"), Text("SoundVolume")));
        for (int i = 0; i < 20; i++) Click("SoundVolume/PreviousButton");
        Assert.False(previous.interactable);
        previous.onClick.Invoke();
        Assert.Equal((0, 30, 0, "0"), (field.Value, events, FileBasedPrefs.GetInt("sound_volume"), Text("SoundVolume")));
        Assert.Equal(0, Find<AudioSource>("UiSource").volume);
    }

    [Fact]
    public void SettingsBackSavesTheProfileThatTheNextProfileLoads()
    {
        StartInMenu();
        Assert.False(new Profile().GlobalData.LoadedFromDisk);
        Click("SettingsButton");
        Click("OutlineSwitcher");
        Click("MusicVolume/NextButton");
        Click("SettingsPanel/BackButton");
        AssertBackInMenu("SettingsPanel");
        var saved = new Profile().GlobalData;
        Assert.True(saved.LoadedFromDisk);
        Assert.False(saved.OutlinePixels);
        Assert.Equal(0.55f, saved.MusicVolumeValue, 3);
        Assert.Equal(1920, saved.ScreenResolution.x);
    }
}
