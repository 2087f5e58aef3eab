using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scene and the stand-in's clock are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets a fresh scene built as the example builds it, a fixed seed and a
/// high-score folder of its own.</summary>
public abstract class SceneTest : IDisposable
{
    protected ArenaScene scene;
    protected Script_GameController controller;
    readonly string folder = Directory.CreateTempSubdirectory("arena").FullName;

    protected SceneTest()
    {
        Application.persistentDataPath = folder;
        UnityEngine.Random.InitState(7);
        Load();
    }

    public void Dispose() => Directory.Delete(folder, true);

    protected string HighscoreFile => Path.Combine(folder, "persistentdata.dat");

    /// <summary>A new start: the static high score is back to 0, as in a new process.</summary>
    protected void Load()
    {
        typeof(Script_GameController).GetField("highscore", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        scene = new ArenaScene();
        controller = scene.controller;
    }

    protected void Play()
    {
        Host.Frame();
        Input.PressButton("Fire1");
        Host.Frame();
        Assert.True(scene.Click("Play"));
    }

    /// <summary>Stops the wave loop, so that only the test's own enemies are in the arena.</summary>
    protected void Quiet() => GameObject.Find("SpawnController").GetComponent<Script_SpawnController>().StopAllCoroutines();

    protected Script_PlayerController Ship => scene.player.GetComponent<Script_PlayerController>();

    protected GameObject Spawn(string prefab, float x, float z, float heading = 0) =>
        UnityEngine.Object.Instantiate(scene.prefabs[prefab], new Vector3(x, 3, z), Quaternion.Euler(0, heading, 0));

    protected static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    protected static bool Gone(GameObject o) => !o.activeInHierarchy;

    protected static T Get<T>(object target, string field) => (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
