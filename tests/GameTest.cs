using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One world per test: a reset engine, the example's scenes, a save folder of its own. The jobs
/// are driven by input and frames through the scenes, as a player would.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        NewRun();
    }

    /// <summary>A new run of the program over the same saved data.</summary>
    protected void NewRun()
    {
        Engine.Reset();
        Application.persistentDataPath = saveFolder;
        Scenes.Register();
    }

    public void Dispose()
    {
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
        Assert.Empty(Engine.Errors);
    }

    protected static SavingScript Save => SavingScript.instance;

    protected static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>Boots scene 0 and runs its Starts; the loader's own load of the farm is pending.</summary>
    protected static void Boot()
    {
        SceneManager.LoadSceneAsync(Scenes.Boot);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Loads a scene and runs its Starts.</summary>
    protected static void Open(int scene)
    {
        SceneManager.LoadSceneAsync(scene);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Opens level n as the map's Play does.</summary>
    protected static void OpenLevel(int n)
    {
        Boot();
        Save.targetLvl = n;
        Save.actualPlayingLvl = n;
        Open(n + 3);
    }

    protected static GameObject Find(string name)
    {
        GameObject go = Engine.Find(name);
        Assert.True(go != null, "no active object " + name);
        return go;
    }

    protected static T Get<T>(string name) where T : class
    {
        return Find(name).GetComponent<T>();
    }

    protected static void Click(string name)
    {
        Input.Click(Find(name).transform.position);
        Engine.Frame();
    }

    protected static void Tap()
    {
        Input.Click(new Vector2(0, -500));
        Engine.Frame();
    }

    protected static string Text(string name)
    {
        return Get<TextMeshProUGUI>(name).text;
    }

    protected static bool Shown(string window)
    {
        return Get<CanvasGroup>(window).alpha == 1;
    }

    protected static string State(string name)
    {
        return Get<Animator>(name).state;
    }

    /// <summary>Clicks a button that saves and loads a scene, and checks both.</summary>
    protected static void ClickSavesAndLoads(string button, int scene)
    {
        Save.coins = 9;
        Click(button);
        Assert.Equal("9", SaveSystem.GetString("coins"));
        Engine.Run(0.7f);
        Assert.Equal(scene, Scene);
    }

    /// <summary>Clicks a purchase button: the store declines it with the error message for its product.</summary>
    protected static void Declined(string button, string product)
    {
        Click(button);
        Assert.Equal("Please wait", Text("text_message_header"));
        Engine.Frame();
        Assert.Equal("PURCHASING ERROR", Text("text_message_header"));
        Assert.StartsWith("CANT BUY PRODUCT: '" + product + "'", Text("text_message"));
        Click("button_message_exit");
        Engine.Run(1);
    }

    protected static void Put(string name, float x, float y)
    {
        Find(name).transform.position = new Vector3(x, y);
        Engine.Frame();
    }
}
