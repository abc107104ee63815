using System;
using System.Reflection;
using Assets.SimpleLocalization;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RoadTests : GameTest
{
    private static GameProxy Proxy => Get<GameProxy>(Object.FindObjectOfType<Game>(), "gameProxy");
    private static Weather Weather => Object.FindObjectOfType<Weather>();
    private static float X => GameObject.Find("Car").transform.position.x;

    private static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    private static string Tex(string owner, string slot) => Find<Renderer>(owner + "/Renderer").sharedMaterial.GetTexture(slot).name;
    private static float Blend(string owner) => Find<Renderer>(owner + "/Renderer").sharedMaterial.GetFloat("_Blend");
    private static float Alpha(string image) => Find<Image>(image).color.a;
    private static string Sprite(string image) => Find<Image>(image).sprite.name;
    private static string Hills => Find<SpriteRenderer>("Hills/Renderer").sprite.name;
    private static Color Tint(string side) => Find<SpriteRenderer>("Renderer" + side).color;
    private static string Text(string name) => Find<TMP_Text>(name).text;
    private static float Shake => Find<Animator>("InterriorShakeAnim").GetFloat("ShakePower");
    private static bool InMenu => Find<MainMenuPanel>("MainMenuPanel").IsOpen;
    private void Steam(string line) => Assert.Contains("Steam: " + line, Output);

    private static void FinishHalf()
    {
        Proxy.mDriven = 3001;
        Host.Run(2);
    }

    private static void NewGame()
    {
        Click("StartGameButton");
        Click("NewGameButton");
        Host.Run(1);
    }

    private static void Touch(string tag)
    {
        GameObject.Find("Car").SendMessage("OnTriggerEnter", GameObject.Find(tag).GetComponent<Collider>());
        Host.Frame();
    }

    private static void RunUntil(Func<bool> done, float seconds)
    {
        for (var end = Time.unscaledTime + seconds; !done() && Time.unscaledTime < end;) Host.Frame();
    }

    [Fact]
    public void CarStartsItsEngineThenDrivesBrakesSteersShiftsAndShakesOffRoad()
    {
        StartInMenu();
        NewGame();
        var engine = Find<AudioSource>("EngineSource");
        var needle = Find<RectTransform>("RpmNeedle");
        Assert.Equal("StartSequence", engine.clip.name);
        Assert.True(engine.isPlaying);
        Host.Hold(KeyCode.W);
        Host.Run(5);
        Assert.Equal(0, Proxy.currSpeed);
        Host.Run(16);
        Assert.Equal("Engine", engine.clip.name);
        Assert.InRange(Proxy.currSpeed, 59, 60.5f);
        Assert.Equal(2, engine.pitch);
        Assert.Equal(300, needle.eulerAngles.z, 1);
        Host.Hold(KeyCode.E);
        Host.Run(0.2f);
        Host.Release(KeyCode.E);
        Assert.Equal(1, Get<int>(Object.FindObjectOfType<Driver>(), "currentGear"));
        Host.Run(2);
        Assert.True(Proxy.currSpeed > 70);
        Assert.InRange(engine.pitch, 1.5f, 1.95f);
        Assert.InRange(needle.eulerAngles.z, 301, 320);
        var speed = Proxy.currSpeed;
        Host.Release(KeyCode.W);
        Host.Hold(KeyCode.S);
        Host.Run(1);
        Assert.True(Proxy.currSpeed < speed - 3);
        Host.Release(KeyCode.S);
        Host.Hold(KeyCode.D);
        Host.Run(1);
        Assert.Equal("steeringRightMax", Sprite("SteeringWheel"));
        Host.Run(3);
        Assert.True(X > 1.3f);
        Assert.True(Shake > 0);
        Assert.Equal("dustGlass", Sprite("GlassImage"));
        Host.Release(KeyCode.D);
        Host.Run(2);
        Assert.True(X < 1.3f);
        Assert.Equal(0, Shake);
        Host.Hold(KeyCode.A);
        Host.Run(0.5f);
        Assert.Equal("steeringLeftMax", Sprite("SteeringWheel"));
        Host.Run(3);
        Assert.True(X < -1.3f);
        Host.Release(KeyCode.A);
        Host.Run(2);
        Assert.True(X > -1.3f);
        var car = Object.FindObjectOfType<Driver>();
        Press(KeyCode.Space);
        Assert.False(Get<bool>(car, "isHandbreakEngaged"));
        Press(KeyCode.Space);
        Assert.True(Get<bool>(car, "isHandbreakEngaged"));
    }

    [Fact]
    public void OdometerAddsTheKilometresDrivenTo45405()
    {
        StartDriving();
        var counter = Find<TMP_Text>("KmCounter/KmCounter");
        Assert.Equal("45405", counter.text);
        Host.Hold(KeyCode.W);
        Host.Run(30);
        Assert.InRange(Proxy.mDriven, 1000, 2000);
        Assert.Equal("45406", counter.text);
    }

    [Fact]
    public void WipersToggleWithSoundAndClearRainButDustOnlyWithFluid()
    {
        StartDriving();
        Weather.forceChangeWeather(0);
        var wipers = Find<Animator>("Wipers");
        var sound = Find<AudioSource>("WipersSource");
        Host.Hold(KeyCode.W);
        Host.Hold(KeyCode.D);
        Host.Run(10);
        Host.Release(KeyCode.D);
        Host.Run(3);
        var dust = Alpha("WipingGlassPart");
        Assert.True(dust > 0.25f);
        Press(KeyCode.Tab);
        Assert.Equal("WipersOn", wipers.state);
        Assert.False(wipers.GetBool("isWipersOff"));
        Assert.True(sound.isPlaying);
        Host.Run(2);
        Assert.Equal(dust, Alpha("WipingGlassPart"));
        Press(KeyCode.F);
        Assert.Equal("Spit", Find<Animator>("WaterSplashLeft").state);
        Host.Run(2);
        Assert.True(Alpha("WipingGlassPart") < 0.21f);
        Assert.True(Alpha("GlassImage") < dust);
        Weather.forceChangeWeather(3);
        Host.Run(1);
        Assert.Equal("wetGlass", Sprite("GlassImage"));
        var wet = Alpha("GlassImage");
        Host.Run(3);
        Assert.True(Alpha("GlassImage") > wet + 0.05f);
        Assert.True(Alpha("WipingGlassPart") < 0.21f);
        Press(KeyCode.Tab);
        Assert.True(wipers.GetBool("isWipersOff"));
        Assert.False(sound.isPlaying);
        Host.Run(3);
        Assert.True(Alpha("WipingGlassPart") > 0.25f);
    }

    [Fact]
    public void DayTurnsToEveningAndNightAndTheSkyHillsAndWeatherBlend()
    {
        StartDriving();
        Assert.Contains("\nDAY\n", Output);
        RunUntil(() => Output.Contains("EVENING"), 30);
        Host.Run(1.5f);
        foreach (var owner in new[] { "Sky", "Hills", "Weather" })
        {
            Assert.StartsWith("Day", Tex(owner, "_MainTex"));
            Assert.StartsWith("Evening", Tex(owner, "_Texture2"));
            Assert.InRange(Blend(owner), 0.4f, 0.6f);
        }
        Host.Run(2);
        Assert.Equal("Evening", Tex("Sky", "_MainTex"));
        Assert.StartsWith("Evening", Tex("Weather", "_MainTex"));
        Assert.Equal("Evening", Hills);
        var sprite = Find<SpriteRenderer>("Hills/Renderer").sprite;
        Host.Frame();
        Assert.Same(sprite, Find<SpriteRenderer>("Hills/Renderer").sprite);
        Object.FindObjectOfType<Game>().changeTime();
        Host.Run(3.5f);
        Assert.Contains("\nNIGHT\n", Output);
        Assert.Equal("Night", Tex("Sky", "_MainTex"));
        Assert.Equal("Night", Hills);
    }

    [Fact]
    public void RainBringsSoundDropletsAndLightningUntilItClears()
    {
        StartDriving();
        Assert.Equal("ChangeWeather", Find<Animator>("WeatherAnimator").state);
        var rain = Find<AudioSource>("RainSource");
        Weather.forceChangeWeather(3);
        Host.Frame();
        Assert.True(rain.isPlaying);
        Assert.Equal("DropletsFadeOn", Find<Animator>("Droplets").state);
        Assert.Equal("wetGlass", Sprite("GlassImage"));
        Assert.Equal("Day Rain", Tex("Weather", "_Texture2"));
        RunUntil(() => GameObject.Find("Lightning(Clone)"), 11);
        Assert.Equal("Strike", Find<Animator>("LightningFlare").state);
        Host.Run(0.3f);
        Assert.NotNull(GameObject.Find("Lightning(Clone)"));
        Host.Run(0.2f);
        Assert.Null(GameObject.Find("Lightning(Clone)"));
        Weather.forceChangeWeather(0);
        Host.Frame();
        Assert.False(rain.isPlaying);
        Assert.Equal("DropletsFadeOff", Find<Animator>("Droplets").state);
        Assert.Equal("Day Clear", Tex("Weather", "_Texture2"));
    }

    [Fact]
    public void TerrainIsPerlinNoiseThatScrolls()
    {
        StartDriving();
        var gen = Object.FindObjectOfType<TerrainGen>();
        var before = Find<Terrain>("Terrain").terrainData.GetHeights(0, 0, 50, 50);
        Assert.Equal(Mathf.PerlinNoise(gen.offsetX, gen.offsetY), before[0, 0]);
        Assert.Equal(Mathf.PerlinNoise(gen.offsetX + 4, gen.offsetY + 2), before[10, 5], 5);
        var x = gen.offsetX;
        Host.Frame();
        Assert.True(gen.offsetX > x);
        Assert.NotEqual(before[0, 0], Find<Terrain>("Terrain").terrainData.GetHeights(0, 0, 50, 50)[0, 0]);
    }

    [Fact]
    public void RoadsideObjectFollowsThePathAndTakesTheTimeOfDaysTint()
    {
        StartDriving();
        var roadside = GameObject.Find("ScrollingObject").transform;
        var z = roadside.position.z;
        Host.Run(1);
        Assert.Equal(3, roadside.position.x);
        Assert.Equal((z + 50) % 60, roadside.position.z, 1);
        Assert.Equal(Color.white, Tint("Face"));
        RunUntil(() => Output.Contains("EVENING"), 30);
        Host.Run(1.5f);
        Assert.InRange(Tint("Back").g, 0.7f, 0.9f);
        Host.Run(2);
        Assert.Equal(new Color(1, 0.6f, 1), Tint("Face"));
        Assert.Equal(new Color(1, 0.6f, 1), Tint("Back"));
    }

    [Fact]
    public void HittingATruckEndsTheRunResetsProgressAndUnlocksTruckAch()
    {
        FileBasedPrefs.SetInt("runsConsecutive", 3);
        StartInMenu();
        NewGame();
        var gp = Proxy;
        FinishHalf();
        Assert.Contains("Scene 5 loaded", Output);
        Assert.True(FileBasedPrefs.GetBool("isFirstHalfCompleted"));
        gp.mDriven = 500;
        Touch("Truck");
        Steam("achievement unlocked TRUCK_ACH");
        Assert.Contains("Scene 4 loaded", Output);
        Assert.Equal(0, gp.mDriven);
        Assert.Equal(0, FileBasedPrefs.GetInt("runsConsecutive"));
        Assert.False(FileBasedPrefs.GetBool("isFirstHalfCompleted"));
    }

    [Fact]
    public void AfterACrashTheDeathIsCountedAndTheIntroGoesBackToTheMenu()
    {
        StartInMenu();
        NewGame();
        Touch("Finish");
        Steam("achievement unlocked DEATH_ACH");
        Steam("achievement progress DEATH_10_ACH 1/10");
        Host.Focus(false);
        Host.Run(2);
        Assert.True(Alpha("Logo1Image") > 0);
        Host.Run(25);
        Assert.True(InMenu);
        NewGame();
        Touch("Finish");
        Press(KeyCode.Escape);
        Assert.True(InMenu);
        NewGame();
        Touch("Finish");
        Click("MainMenuButton");
        Host.Run(1);
        Assert.True(InMenu);
        Assert.Equal(3, FileBasedPrefs.GetInt("death_counter"));
        Steam("achievement progress DEATH_10_ACH 3/10");
        Assert.Equal(2, Output.Split("unlocked DEATH_ACH").Length);
    }

    [Fact]
    public void FinishingBothHalvesCountsTheRunAndAsksToContinue()
    {
        StartInMenu();
        NewGame();
        FinishHalf();
        Assert.Contains("Scene 5 loaded", Output);
        Assert.True(FileBasedPrefs.GetBool("isFirstHalfCompleted"));
        FinishHalf();
        Assert.Equal(1, FileBasedPrefs.GetInt("numberOfRuns"));
        Assert.Equal(1, FileBasedPrefs.GetInt("runsConsecutive"));
        Assert.False(FileBasedPrefs.GetBool("isFirstHalfCompleted"));
        Steam("achievement unlocked MANUAL_RUN_ACH");
        Steam("leaderboard best_overall score 1");
        Steam("leaderboard best_consecutive score 1");
        Assert.Equal("Consecutive runs: 1", Text("HeaderText"));
        Assert.Equal("Continue?", Text("WarningText"));
        Assert.Equal("1", Text("Txt"));
        Click("CancelButton");
        Assert.Null(GameObject.Find("ApplyPanel"));
        Assert.True(InMenu);
        NewGame();
        FinishHalf();
        LocalizationManager.Language = "Russian";
        FinishHalf();
        LocalizationManager.Language = "English";
        Assert.Equal("Заездов подряд: 2", Text("HeaderText"));
        Assert.Equal("Продолжить?", Text("WarningText"));
        Assert.Equal("2", Text("Txt"));
        Click("ApplyButton");
        Host.Run(1);
        Assert.NotNull(GameObject.Find("Car"));
    }

    [Fact]
    public void LosingFocusPausesAndThePauseMenuResumesOpensPanelsLeavesAndQuits()
    {
        StartDriving();
        Host.Hold(KeyCode.W);
        Host.Focus(false);
        Assert.True(Find<PauseMenuPanel>("PauseMenuPanel").IsOpen);
        Assert.Equal(0, Time.timeScale);
        var driven = Proxy.mDriven;
        Host.Run(1);
        Assert.Equal(driven, Proxy.mDriven);
        Click("ContinueGameButton");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("PauseMenuPanel"));
        Host.Focus(false);
        Click("SettingsButton");
        Assert.NotNull(GameObject.Find("SettingsPanel"));
        Click("BackButton");
        Click("HelpBtn");
        Assert.NotNull(GameObject.Find("HelpPanel"));
        Click("BackButton");
        Click("MainMenuButton");
        Host.Run(1);
        Assert.Equal(1, Time.timeScale);
        Assert.True(InMenu);
        NewGame();
        Host.Run(14);
        Assert.Equal("Engine", Find<AudioSource>("EngineSource").clip.name);
        Host.Focus(false);
        Click("ExitButton");
        Host.Run(1);
        Assert.True(Host.HasQuit);
    }

    // Rules: the saved gearbox, the time and weather cycles, the counters.
    [Fact]
    public void SavedAutomaticGearboxShiftsUpWithoutEAndItsRunUnlocksAutoRunAch()
    {
        FileBasedPrefs.SetInt("transmission", 1);
        StartDriving();
        Host.Hold(KeyCode.W);
        Host.Run(10);
        Assert.True(Proxy.currSpeed > 90);
        FinishHalf();
        FinishHalf();
        Steam("achievement unlocked AUTO_RUN_ACH");
        Assert.DoesNotContain("MANUAL_RUN_ACH", Output);
    }

    [Fact]
    public void TimeOfDayCyclesInOrderAndWeatherTexturesFollowTheState()
    {
        StartDriving();
        var names = new[] { "Clear", "Cloudy", "Overcast", "Rain" };
        for (int state = 0; state < 4; state++)
        {
            Weather.forceChangeWeather(state);
            Assert.Equal("Day " + names[state], Tex("Weather", "_Texture2"));
        }
        foreach (var time in new[] { "Evening", "Night", "Morning", "Day" })
        {
            Object.FindObjectOfType<Game>().changeTime();
            Assert.EndsWith(time.ToUpper(), Output.Trim());
            Assert.Equal(time, Tex("Sky", "_Texture2"));
            Assert.Equal(time, Tex("Hills", "_Texture2"));
            Assert.Equal(time + " Rain", Tex("Weather", "_Texture2"));
            Host.Frame();
        }
    }

    [Fact]
    public void CrashesCountDeathsToTenAndResetOnlyTheConsecutiveRuns()
    {
        FileBasedPrefs.SetInt("death_counter", 8);
        FileBasedPrefs.SetInt("numberOfRuns", 4);
        FileBasedPrefs.SetInt("runsConsecutive", 2);
        StartInMenu();
        NewGame();
        Touch("Motorcycle");
        Steam("achievement progress DEATH_10_ACH 9/10");
        Assert.Equal("0", Text("Txt"));
        Press(KeyCode.Space);
        NewGame();
        FinishHalf();
        FinishHalf();
        Steam("leaderboard best_overall score 5");
        Steam("leaderboard best_consecutive score 1");
        Click("ApplyButton");
        Host.Run(1);
        Touch("Truck");
        Steam("achievement unlocked DEATH_10_ACH");
        Assert.DoesNotContain("unlocked DEATH_ACH", Output);
        Assert.Equal(5, FileBasedPrefs.GetInt("numberOfRuns"));
    }
}
