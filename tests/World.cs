using System;
using System.IO;
using AppodealAds.Unity.Api;
using SA1;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine world with the start's scenes and prefabs registered, the
/// scripts' static instances cleared and an empty save folder.
/// </summary>
public abstract class World : IDisposable
{
    protected readonly string saveFolder;

    protected World()
    {
        EngineHost.Reset();
        EngineHost.quiet = true;
        GameState.instance = null;
        UIGameSceneController.instance = null;
        SegmentsController.instance = null;
        BrickPartPool.instance = null;
        Recorder.instance = null;
        SFXPlayer.SceneChanged();
        Appodeal.noFill = false;
        saveFolder = Directory.CreateTempSubdirectory("save").FullName;
        Application.persistentDataPath = saveFolder;
        Scenes.RegisterAll();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(saveFolder, true);
    }

    /// <summary>
    /// Loads the main menu (which makes the GameState), takes slot 0 and loads the level.
    /// </summary>
    protected static Player PlayLevel(int level = 0)
    {
        EngineHost.LoadScene("MainMenu");
        GameState.instance.currentSlot = GameState.instance.gameData.saveSlots[0];
        GameState.instance.currentSlot.Use();
        GameState.instance.LoadLevelWithIndex(level);
        EngineHost.RunFrame();
        EngineHost.RunFrame();
        return UnityEngine.Object.FindObjectOfType<Player>();
    }

    /// <summary>What the scripts log while the action runs.</summary>
    protected static string Logged(Action run)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        EngineHost.quiet = false;
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
            EngineHost.quiet = true;
        }
        return log.ToString();
    }

    protected static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }
}
