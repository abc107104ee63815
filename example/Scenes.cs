// The host's part: the game's scenes as its scene files would hold them, built from the project's own
// components. An object is named after the field it fills (_startGameButton is StartGameButton); under a
// panel, its objects are its children. The numbers here (gear speeds, path length, cycle time, weather
// rate) are scene data, picked so that each job shows within a couple of minutes of game time.
using PathCreation;
using PathCreation.Examples;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    private static readonly string[] TimesOfDay = { "Night", "Morning", "Day", "Evening" };
    private static GameProxy _gameProxy;
    private static Settings _settings;

    public static void Register()
    {
        _gameProxy = ScriptableObject.CreateInstance<GameProxy>();
        _settings = ScriptableObject.CreateInstance<Settings>();
        Host.RegisterScene(Consts.SCENE_INDEX__INTRO, Intro);
        Host.RegisterScene(Consts.SCENE_INDEX__MAIN_MENU, MainMenu);
        Host.RegisterScene(3, Road);
        Host.RegisterScene(Consts.SCENE_INDEX__BEGINING, AfterCrash);
        Host.RegisterScene(5, Road);
    }

    private static void Intro()
    {
        var core = Make<CoreObject>("CoreObject");
        core.gameObject.AddComponent<UpdateCore>();
        var cursor = core.gameObject.AddComponent<CursorController>();
        Host.Set(cursor, "_cursorTextures", new[] { Texture("Cursor") });
        Host.Set(core, "_cursorController", cursor);
        Host.Set(core, "isPauseToggle", true);
        core.menuSource = core.gameObject.AddComponent<AudioSource>();
        core.menuSource.clip = new AudioClip { name = "MenuTheme" };
        core.gameObject.AddComponent<SteamTest>();
        Sounds(null).menuThemeSource = core.menuSource;

        var intro = Make<IntroAnimator>("IntroAnimator");
        var logo = Logos(intro);
        Host.Set(intro, "menuSource", core.menuSource);
        var copyAlpha = Make<CopyAlpha>("CopyAlpha");
        Host.Set(copyAlpha, "img", logo);
        Child<TextMeshProUGUI>(copyAlpha, "text").text = "presents";
    }

    private static void MainMenu()
    {
        var ui = UI();
        Fading(false);
        var panels = new UIPanel[]
        {
            Panel<MainMenuPanel>("MainMenuPanel", PanelType.MainMenuPanel, true, "_startGameButton", "_settingsButton",
                "_collectionButton", "_creditsButton", "_exitButton", "_loadTracksBtn", "helpBtn"),
            Panel<StartGamePanel>("StartGamePanel", PanelType.StartGamePanel, false, "_continueButton", "_selectLevelButton",
                "_newGameButton", "_backButton"),
            SettingsPanel(),
            Panel<CollectionsPanel>("LeaderboardPanel", PanelType.LeaderboardPanel, false, "_postersButton", "_achievementsButton",
                "_devGalleryButton", "_backButton"),
            HelpPanel(),
            CreditsPanel(),
            ApplyPanel(),
        };
        Host.Set(ui, "_panels", panels);
        RunsCounter();
        Make<EventSystem>("EventSystem");
    }

    private static void Road()
    {
        var sky = Make<Sky>("Sky");
        Host.Set(sky, "renderer", Renderer<Renderer>(sky));
        TimeTextures(sky, Texture);
        var hills = Make<Hills>("Hills");
        Host.Set(hills, "renderer", Renderer<SpriteRenderer>(hills));
        TimeTextures(hills, Texture);

        var car = Make<Driver>("Car");
        var rigidbody = car.gameObject.AddComponent<Rigidbody>();
        rigidbody.drag = 4;
        Host.Set(car, "rigidbody", rigidbody);
        Host.Set(car, "settings", _settings);
        Host.Set(car, "gp", _gameProxy);
        Child<RectTransform>(car, "rpmNeedle");
        Child<Animator>(car, "wipers");
        Child<Animator>(car, "interriorShakeAnim");
        Child<Image>(car, "steeringWheel");
        foreach (var field in new[] { "steeringMid", "steeringLeftMax", "steeringLeft", "steeringRight", "steeringRightMax" })
        {
            Host.Set(car, field, Art(field));
        }
        Child<AudioSource>(car, "engineSource");
        Host.Set(car, "startSequence", new AudioClip { name = "StartSequence" });
        Host.Set(car, "engineSound", new AudioClip { name = "Engine" });
        Host.Set(car, "maxGearSpeed", new[] { 60f, 90f, 120f, 150f });
        Host.Set(car, "minGearSpeed", new[] { 0f, 55f, 85f, 115f });
        var rainGlass = Child<RainGlass>(car, "rainGlass");
        Host.Set(rainGlass, "settings", _settings);
        Child<TipsController>(rainGlass, "tipsController");
        Child<Animator>(rainGlass, "waterSplashLeft");
        Child<Animator>(rainGlass, "waterSplashRight");
        Child<Image>(rainGlass, "glassImage");
        Child<Image>(rainGlass, "wipingGlassPart");
        foreach (var field in new[] { "dustGlass", "wetGlass", "wipingDust", "wipingWater" })
        {
            Host.Set(rainGlass, field, Art(field));
        }

        var weather = Make<Weather>("Weather");
        Host.Set(weather, "renderer", Renderer<Renderer>(weather));
        TimeTextures(weather, time => new Texture[] { Texture(time + " Clear"), Texture(time + " Cloudy"), Texture(time + " Overcast"), Texture(time + " Rain") });
        Host.AddClip(Child<Animator>(weather, "weatherAnimator"), "ChangeWeather", weather, "L", 2);
        foreach (var field in new[] { "droplets", "droplets2", "wetGlass", "lightningFlare" })
        {
            Child<Animator>(weather, field);
        }
        Host.Set(weather, "lightningPrefab", Host.MakeAsset(Make<Lightning>("Lightning").gameObject));
        Host.Set(weather, "rainGlass", rainGlass);
        Host.Set(weather, "skyPlane", sky.transform);
        Host.Set(weather, "weatherChangeRate", 10f);

        var terrain = Make<TerrainGen>("TerrainGen");
        Host.Set(terrain, "gameProxy", _gameProxy);
        Child<Terrain>(terrain, "terrain").terrainData = new TerrainData();
        var kmCounter = Make<KmCounter>("KmCounter");
        Host.Set(kmCounter, "gp", _gameProxy);
        Child<TextMeshProUGUI>(kmCounter, "kmCounter");
        foreach (var tag in new[] { "Finish", "Truck", "Motorcycle" })
        {
            Make<Collider>(tag).gameObject.tag = tag;
        }
        var camera = Make<PaletteShader>("Camera");
        Host.Set(camera, "_shader", new Shader { name = "Palette" });
        Host.Set(camera.gameObject.AddComponent<RetroPixelNES>(), "shader", new Shader { name = "NESDownSample" });

        var ui = UI();
        Fading(true);
        var pause = Panel<PauseMenuPanel>("PauseMenuPanel", PanelType.MainMenuPanel, false, "_continueGameButton", "_settingsButton",
            "_collectionButton", "_mainMenuButton", "_exitButton", "helpBtn");
        Host.Set(pause, "gp", _gameProxy);
        Host.Set(ui, "_panels", new UIPanel[] { pause, SettingsPanel(), HelpPanel(), ApplyPanel() });

        // The game starts after the sky, hills, weather and car have started and hear its first change of time.
        var game = Make<Game>("Game");
        Host.AddClip(Child<Animator>(game, "dayNightAnimator"), "ChangeTime", game, "l", 3);
        var path = Child<PathCreator>(game, "pathCreator");
        path.points = new[] { new Vector3(3, 0, 60), new Vector3(3, 0, 0) };
        Host.Set(game, "gameProxy", _gameProxy);
        Host.Set(game, "cycleTime", 40f);
        game.pathLength = 3000;
        foreach (Component user in new Component[] { sky, hills, car, weather })
        {
            Host.Set(user, "game", game);
        }

        var roadside = Make<ScrollingObject>("ScrollingObject");
        Host.Set(roadside, "gp", _gameProxy);
        Host.Set(roadside, "rendererFace", Child<SpriteRenderer>(roadside, "rendererFace"));
        Host.Set(roadside, "rendererBack", Child<SpriteRenderer>(roadside, "rendererBack"));
        var follower = roadside.gameObject.AddComponent<PathFollower>();
        follower.speed = 10;
        Host.Set(roadside, "pathFollower", follower);
        TimeTextures(roadside, time => new Color(time == "Night" ? 0.2f : 1, time == "Evening" ? 0.6f : 1, time == "Morning" ? 0.8f : 1));
    }

    private static void AfterCrash()
    {
        var death = Make<DeathScreenController>("DeathScreenController");
        Make<Button>("MainMenuButton", death).onClick.AddListener(death.loadMainMenu);
        Logos(Make<BeginingAnimator>("BeginingAnimator"));
        Fading(false);
        RunsCounter();
    }

    private static Image Logos(MonoBehaviour animator)
    {
        var logo = Child<Image>(animator, "_logo1Image");
        Child<Image>(animator, "_logo2Image");
        var gif = Child<GifAnimator>(animator, "gifAnimator");
        Host.Set(gif, "_image", gif.gameObject.AddComponent<Image>());
        Host.Set(gif, "_frames", new[] { Art("GameLogo 1"), Art("GameLogo 2"), Art("GameLogo 3") });
        return logo;
    }

    private static UISystem UI()
    {
        var ui = Make<UISystem>("UISystem");
        ui.soundsController = Sounds(ui);
        return ui;
    }

    private static SoundsController Sounds(Component parent)
    {
        var sounds = Make<SoundsController>("SoundsController", parent);
        Child<AudioSource>(sounds, "_uiSource");
        Child<AudioSource>(sounds, "_wipersSource").clip = new AudioClip { name = "Wipers" };
        Child<AudioSource>(sounds, "_rainSource").clip = new AudioClip { name = "Rain" };
        Host.Set(sounds, "_btnClip", new AudioClip { name = "Click" });
        Host.Set(sounds, "_switchClip", new AudioClip { name = "Switch" });
        return sounds;
    }

    private static void Fading(bool blackOnAwake)
    {
        var fading = Make<FadingImage>("FadingImage");
        fading.GetComponent<Image>().color = new Color(0, 0, 0);
        Host.Set(fading, "blackOnAwake", blackOnAwake);
    }

    private static void RunsCounter() => Child<TextMeshProUGUI>(Make<RunsCounter>("RunsCounter"), "txt");

    private static SettingsPanel SettingsPanel()
    {
        var panel = Panel<SettingsPanel>("SettingsPanel", PanelType.SettingsPanel, false, "_applyResolButton", "_backButton");
        foreach (var field in new[] { "_langSwitcher", "transmissionSwitcher", "_resolutionSwitcher", "_soundVolume", "_musicVolume" })
        {
            var switcher = field.EndsWith("Volume")
                ? (SwitchableUIField)Child<SwitchableIntField>(panel, field)
                : Child<SwitchableStringField>(panel, field);
            Child<TextMeshProUGUI>(switcher, "_valueText");
            Child<Button>(switcher, "_previousButton");
            Child<Button>(switcher, "_nextButton");
        }
        foreach (var field in new[] { "_fullScreenSwitcher", "_outlineSwitcher" })
        {
            var switcher = Child<SwitchableUIButton>(panel, field);
            Host.Set(switcher, "_button", switcher.gameObject.AddComponent<Button>());
            Child<TextMeshProUGUI>(switcher, "_valueText");
        }
        return panel;
    }

    private static CollectionsPanel HelpPanel() =>
        Panel<CollectionsPanel>("HelpPanel", PanelType.HelpPanel, false, "_postersButton", "_achievementsButton", "_devGalleryButton", "_backButton");

    private static CreditsPanel CreditsPanel()
    {
        var panel = Panel<CreditsPanel>("CreditsPanel", PanelType.CreditsPanel, false, "_backButton");
        Child<Scrollbar>(panel, "_scrollbar");
        var link = Make<LinkURLButton>("LinkURLButton", panel);
        Host.Set(link, "_button", link.GetComponent<Button>());
        Host.Set(link, "_urlLink", "https://example.com/project-dust");
        return panel;
    }

    private static ApplyPanel ApplyPanel()
    {
        var panel = Panel<ApplyPanel>("ApplyPanel", PanelType.ApplyPanel, false, "_applyButton", "_cancelButton");
        Child<TextMeshProUGUI>(panel, "_headerText");
        Child<TextMeshProUGUI>(panel, "_warningText");
        return panel;
    }

    private static T Panel<T>(string name, PanelType type, bool open, params string[] buttons) where T : UIPanel
    {
        var panel = Make<T>(name);
        Host.Set(panel, "_panelType", type);
        foreach (var button in buttons)
        {
            Child<Button>(panel, button);
        }
        panel.gameObject.SetActive(open);
        return panel;
    }

    // Fills the four time-of-day fields (day, night, morning, evening) of a component.
    private static void TimeTextures<T>(Component owner, System.Func<string, T> make)
    {
        foreach (var time in TimesOfDay)
        {
            Host.Set(owner, time.ToLower(), make(time));
        }
    }

    private static R Renderer<R>(Component owner) where R : Renderer
    {
        var renderer = Make<R>("Renderer", owner);
        renderer.sharedMaterial = new Material(new Shader { name = "Blend" });
        return renderer;
    }

    private static Texture2D Texture(string name) => new Texture2D(1, 1) { name = name };

    // Missing art is a blank placeholder.
    private static Sprite Art(string name) => Sprite.Create(Texture(name), new Rect(0, 0, 1, 1), Vector2.zero);

    public static T Make<T>(string name, Component parent = null) where T : Component
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent?.transform);
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }

    public static T Child<T>(Component owner, string field) where T : Component
    {
        var name = field.TrimStart('_');
        var child = Make<T>(char.ToUpper(name[0]) + name.Substring(1), owner);
        Host.Set(owner, field, child);
        return child;
    }
}
