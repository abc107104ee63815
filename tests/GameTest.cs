using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as a new player would: an empty save folder, the example's scenes, a new run.
public abstract class GameTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _output = new StringWriter();

    protected GameTest()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory("dust").FullName;
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        new Profile().Assign();
        Console.SetOut(_output);
        Scenes.Register();
    }

    // What the game and the stand-ins printed.
    protected string Output => _output.ToString();

    protected static void Start(int scene)
    {
        Host.Start(scene);
        Host.Frame();
    }

    // Boot, skip the intro, and stand in the main menu.
    protected static void StartInMenu()
    {
        Start(Consts.SCENE_INDEX__INTRO);
        Press(KeyCode.Space);
        Host.Run(1);
    }

    // The main menu's New game: the road (scene 3) with the engine started.
    protected static void StartDriving()
    {
        StartInMenu();
        Click("StartGameButton");
        Click("NewGameButton");
        Host.Run(15);
    }

    protected static void Press(KeyCode key)
    {
        Host.Press(key);
        Host.Frame();
    }

    // Clicks the active, interactable button on the object NAME, then runs a frame.
    protected static void Click(string name)
    {
        var button = Find<Button>(name);
        Assert.True(button.interactable, name + " is not interactable");
        button.onClick.Invoke();
        Host.Frame();
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public void Dispose()
    {
        Console.SetOut(_console);
        Directory.Delete(Application.persistentDataPath, true);
    }
}
