using System.Linq;
using System.Reflection;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static AchievementsController;

public class SystemTests : GameTest
{
    private static readonly Vector2 Opened = new Vector2(0, 20), Closed = new Vector2(0, 200);
    private static readonly Sprite[] Maps = { new Sprite(), new Sprite() };

    [Fact]
    public void DialogueSlidesInTypesShowsImageOffersAnswersAndClosesWithOneCallback()
    {
        var settings = Dialogue(
            Replic(1, null, new[] { "Hello, driver. Long road ahead.", "Where to?" },
                Answer("North", "Cold up there", "north"), Answer("South", null, "south")),
            Replic(-1, "south", new[] { "Sunny" }),
            Replic(-1, "north", new[] { "Take a coat" }));
        int calls = 0;
        var panel = OpenDialogue(settings, () => calls++);
        var rect = Find<RectTransform>("PanelTransform");
        var text = Find<TMP_Text>("ReplicText");
        Assert.Equal(Closed, rect.anchoredPosition);
        Host.Run(0.5f);
        Assert.True(rect.anchoredPosition.y < Closed.y && rect.anchoredPosition.y > Opened.y);
        Host.Run(0.7f);
        Assert.Equal(Opened, rect.anchoredPosition);
        Assert.InRange(text.text.Length, 1, 30);
        Assert.StartsWith(text.text, "Hello, driver. Long road ahead.");
        var image = Find<Image>("ImageModule");
        Assert.True(image.enabled);
        Assert.Same(Maps[1], image.sprite);
        Press(KeyCode.Return);
        Assert.Equal("Hello, driver. Long road ahead.", text.text);
        Assert.Null(GameObject.Find("SkipTextTypingButton"));
        Click("TextButton");
        Click("SkipTextTypingButton");
        Assert.Equal("Where to?", text.text);
        Assert.Equal("North", Find<TMP_Text>("Answer0").text);
        Assert.Equal("South", Find<TMP_Text>("Answer1").text);
        Assert.Null(GameObject.Find("Answer2"));
        Says("Answer0", "North");
        Assert.Null(GameObject.Find("AnswersController"));
        Assert.False(image.enabled);
        Says("TextButton", "Cold up there");
        Says("TextButton", "Take a coat");
        Click("TextButton");
        Host.Run(2);
        Assert.False(panel.IsOpen);
        Assert.Equal(Closed, rect.anchoredPosition);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void DialogueReplicsNeedTheirFlagAndAnAnswerWithoutReactionGoesStraightOn()
    {
        var settings = Dialogue(
            Replic(-1, null, new[] { "Rain?" }, "rain"),
            Replic(-1, "rain", new[] { "Wipers on" }, Answer("Sure", null, "wipers")),
            Replic(-1, "dry", new[] { "Sunny" }),
            Replic(-1, "wipers", new[] { "Good" }));
        int calls = 0;
        var panel = OpenDialogue(settings, () => calls++);
        Host.Run(2);
        Assert.Equal("Rain?", Find<TMP_Text>("ReplicText").text);
        Says("TextButton", "Wipers on");
        Says("Answer0", "Sure");
        Says("TextButton", "Good");
        Click("TextButton");
        Host.Run(2);
        Assert.False(panel.IsOpen);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void DialogueWithNoReplicToShowOrNoImageModuleStillGoesOn()
    {
        int calls = 0;
        var panel = OpenDialogue(Dialogue(Replic(-1, "dry", new[] { "Sunny" })), () => calls++);
        Host.Run(3);
        Assert.False(panel.IsOpen);
        Assert.Equal(1, calls);
        Host.Set(OpenDialogue(Dialogue(Replic(1, null, new[] { "Map" })), null), "_imageModule", null);
        Host.Run(2);
        Assert.Equal("Map", Find<TMP_Text>("ReplicText").text);
        Assert.DoesNotContain("Exception", Output);
    }

    [Fact]
    public void SteamGetsAchievementsProgressBestScoresAndTheSaveFile()
    {
        Start(0);
        UnlockAch(ACH_TYPE.DEATH_ACH);
        FileBasedPrefs.SetInt("death_counter", 3);
        UpdateProgress(ACH_TYPE.DEATH_10_ACH);
        Assert.DoesNotContain("unlocked DEATH_10_ACH", Output);
        FileBasedPrefs.SetInt("death_counter", 10);
        UpdateProgress(ACH_TYPE.DEATH_10_ACH);
        SteamTest.Instance().WriteLeaderboardVal(7, "system_tests");
        SteamTest.Instance().WriteLeaderboardVal(5, "system_tests");
        Host.Frame();
        SteamTest.Instance().SaveToCloud();
        Assert.Contains("Steam: achievement unlocked DEATH_ACH", Output);
        Assert.Contains("Steam: achievement progress DEATH_10_ACH 3/10", Output);
        Assert.Contains("Steam: achievement unlocked DEATH_10_ACH", Output);
        Assert.Contains("Steam: leaderboard system_tests score 5, best 7", Output);
        long size = new System.IO.FileInfo(FileBasedPrefs.GetSaveFilePath()).Length;
        Assert.Contains("Steam Cloud: wrote saveData.txt (" + size + " bytes)", Output);
    }

    [Fact]
    public void RoadCameraBuildsPalettesAndClampsTheRetroResolution()
    {
        Start(0);
        SceneManager.LoadScene(3);
        Host.Frame();
        var palette = Find<PaletteShader>("Camera");
        var nes = Find<RetroPixelNES>("Camera");
        nes.horizontalResolution = 5000;
        nes.verticalResolution = 0;
        palette.brightness = 0.25f;
        var bare = new GameObject("BareCamera").AddComponent<RetroPixelNES>();
        Host.Frame();
        Assert.Equal(2048, nes.horizontalResolution);
        Assert.Equal(1, nes.verticalResolution);
        Assert.True(nes.enabled);
        Assert.False(bare.enabled);
        var material = (Material)typeof(PaletteShader).GetField("_material", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(palette);
        Assert.Equal(0.25f, material.GetFloat("_Br"));
        var tex = (Texture3D)material.GetTexture("_PaletteTex");
        Assert.Equal(new[] { 6, 6, 6 }, new[] { tex.width, tex.height, tex.depth });
        Assert.All(tex.GetPixels(), c => Assert.All(new[] { c.r, c.g, c.b }, v => Assert.Equal(0, v * 15 - System.MathF.Round(v * 15), 3)));
        Host.Frame();
        Assert.Same(tex, material.GetTexture("_PaletteTex"));
        var colours = new[] { new Color(0.1f, 0.2f, 0.3f), new Color(0.55f, 0.5f, 0.45f), new Color(0.9f, 0.8f, 0.7f) };
        Host.Set(palette, "_useCustomPalette", true);
        palette._customPaletteColors = colours;
        palette.random = 0.5f;
        Host.Frame();
        var custom = (Texture3D)material.GetTexture("_PaletteTex");
        Assert.NotSame(tex, custom);
        Assert.All(custom.GetPixels(), c => Assert.Contains(c, colours));
        Assert.Equal(3, custom.GetPixels().Distinct().Count());
        float Grey(Color c) => c.r * 0.21f + c.g * 0.72f + c.b * 0.07f;
        var cells = custom.GetPixels();
        for (int i = 0; i < cells.Length; i++)
        {
            float grey = (i / 36 * 0.21f + i / 6 % 6 * 0.72f + i % 6 * 0.07f) * 0.2f;
            Assert.Equal(colours.Min(c => System.MathF.Abs(Grey(c) - grey)), System.MathF.Abs(Grey(cells[i]) - grey), 5);
        }
    }

    [Fact]
    public void IntroTextFollowsTheLogoAlphaAndSoDoesATargetImageInImageMode()
    {
        Start(0);
        var logo = Find<Image>("Logo1Image");
        var text = Find<TMP_Text>("CopyAlpha/Text");
        Host.Run(9);
        for (int i = 0; i < 30; i++)
        {
            Host.Frame();
            Assert.Equal(logo.color.a, text.alpha);
        }
        Assert.True(text.alpha > 0);
        var target = new GameObject("Target").AddComponent<Image>();
        var copy = Find<CopyAlpha>("CopyAlpha");
        Host.Set(copy, "tgtImage", target);
        Host.Set(copy, "isImageModeEnabled", true);
        Host.Frame();
        Assert.Equal(new Color(1, 1, 1, logo.color.a), target.color);
    }

    [Fact]
    public void CoreSetsTheCursorTexture()
    {
        Start(0);
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        GameCore.CoreObject.SetCursor(CursorTextureType.Default);
        Assert.Equal("Cursor", Cursor.texture.name);
    }

    private sealed class Token : IPoolable
    {
        public int Cleans;

        public void Clean() => Cleans++;
    }

    [Fact]
    public void PoolGivesBackAReturnedCleanedInstanceThenANewOne()
    {
        var first = Pool<Token>.Get();
        Pool<Token>.Return(first);
        Assert.Equal(1, first.Cleans);
        Assert.Same(first, Pool<Token>.Get());
        Assert.NotSame(first, Pool<Token>.Get());
    }

    [Fact]
    public void TextTyperShowsUpToTheStartIndexTypesTheRestAndSkipsOnce()
    {
        Start(0);
        var text = new GameObject("Typed").AddComponent<TextMeshProUGUI>();
        int ends = 0;
        var typer = TextTyper.DoPrinting("Driver: long road ahead", text, 30, () => ends++, 8);
        Assert.Equal("Driver: ", text.text);
        Host.Run(0.2f);
        Assert.InRange(text.text.Length, 9, 22);
        Assert.StartsWith(text.text, "Driver: long road ahead");
        typer.SkipPrinting();
        typer.SkipPrinting();
        Assert.Equal("Driver: long road ahead", text.text);
        Assert.Equal(1, ends);
        text.text = "x";
        Host.Run(1);
        Assert.Equal("x", text.text);
        Assert.Equal(1, ends);
    }

    private static void Says(string button, string text)
    {
        Click(button);
        Host.Run(1);
        Assert.Equal(text, Find<TMP_Text>("ReplicText").text);
    }

    private static DialoguePanel OpenDialogue(DialogueSettings settings, System.Action callback)
    {
        Host.RegisterScene(9, DialogueScene);
        Start(0);
        SceneManager.LoadScene(9);
        Host.Frame();
        using (var data = DialoguePanelData.Get())
        {
            data.DialogueSettings = settings;
            data.Callback = callback;
            UISystem.Instance.OpenPanel(PanelType.DialoguePanel, data);
        }
        return Find<DialoguePanel>("DialoguePanel");
    }

    private static void DialogueScene()
    {
        var ui = Scenes.Make<UISystem>("UISystem");
        ui.soundsController = Scenes.Make<SoundsController>("SoundsController", ui);
        foreach (var field in new[] { "_uiSource", "_wipersSource", "_rainSource" })
        {
            Scenes.Child<AudioSource>(ui.soundsController, field);
        }
        var panel = Scenes.Make<DialoguePanel>("DialoguePanel");
        Host.Set(panel, "_panelType", PanelType.DialoguePanel);
        var rect = Scenes.Child<RectTransform>(panel, "_panelTransform");
        rect.sizeDelta = new Vector2(800, Closed.y);
        rect.anchoredPosition = Opened;
        Scenes.Child<Image>(panel, "_dialogueCharacterAvatarImage");
        Scenes.Child<TextMeshProUGUI>(panel, "_replicText");
        Scenes.Child<Button>(panel, "_textButton");
        Scenes.Child<Button>(panel, "_skipTextTypingButton");
        var answers = Scenes.Child<AnswersController>(panel, "_answersController");
        var buttons = Enumerable.Range(0, 3).Select(i => Scenes.Make<Button>("Answer" + i, answers)).ToArray();
        Host.Set(answers, "_answerButtons", buttons);
        Host.Set(answers, "_answerTexts", buttons.Select(b => (TMP_Text)b.gameObject.AddComponent<TextMeshProUGUI>()).ToArray());
        var module = Scenes.Child<DialogueModule>(panel, "_imageModule");
        Host.Set(module, "_image", module.gameObject.AddComponent<Image>());
        var sprites = Host.Set(ScriptableObject.CreateInstance<SpritesRepository>(), "_sprites", Maps);
        Host.Set(module, "_spritesRepository", sprites);
        Host.Set(ui, "_panels", new UIPanel[] { panel });
        panel.gameObject.SetActive(false);
    }

    private static DialogueSettings Dialogue(params DialogueReplic[] replics) =>
        Host.Set(ScriptableObject.CreateInstance<DialogueSettings>(), "_replics", replics.ToList());

    private static DialogueReplic Replic(int image, string flag, string[] phrases, params object[] answersOrEffects)
    {
        var replic = Host.Set(new DialogueReplic(), "_moduleData", image);
        Host.Set(replic, "_requiredFlag", flag);
        Host.Set(replic, "_phrases", phrases.Select(p => Host.Set(new ReplicPhrase(), "_textKey", p)).ToList());
        Host.Set(replic, "_answers", answersOrEffects.OfType<ReplicAnswer>().ToList());
        return Host.Set(replic, "_effects", answersOrEffects.OfType<string>().ToList());
    }

    private static ReplicAnswer Answer(string text, string reaction, params string[] effects)
    {
        var answer = Host.Set(new ReplicAnswer(), "_textKey", text);
        Host.Set(answer, "_reactionTextKey", reaction);
        return Host.Set(answer, "_effects", effects.ToList());
    }
}
