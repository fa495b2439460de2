using System;
using System.IO;
using UnityEngine;

/// <summary>Starts each test from a new install: no saved values, scene 0 loaded as the program does.</summary>
public abstract class GameTest
{
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(Output);
        foreach (string axis in new[] { "Horizontal", "Vertical" })
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.RegisterVirtualAxis(new UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis(axis));
    }

    /// <summary>Launches the program and waits for the menu.</summary>
    protected static void Launch()
    {
        Play.Boot();
        Play.Wait(0.1f);
    }

    /// <summary>From the menu into the main round, as a player with a name does.</summary>
    protected static void StartRound(int seed = 1)
    {
        PlayerPrefs.SetString("Name", "Ann");
        UnityEngine.Random.InitState(seed);
        Launch();
        Do("MainMenu.PlayGame", "wait 0.1");
    }

    protected static GameObject Head { get { return GameObject.FindGameObjectWithTag("Player"); } }
    protected static GameEngine Engine { get { return GameObject.Find("_ENGINE_").GetComponent<GameEngine>(); } }

    /// <summary>Holds the stick toward a point, frame by frame, until the condition holds or the time is up.</summary>
    protected static void SteerTo(Func<Vector3> target, Func<bool> done, float seconds = 15)
    {
        for (int i = 0; i < seconds * 30 && !done(); i++)
        {
            Vector3 d = (target() - Head.transform.position).normalized;
            Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "axis Horizontal {0}", d.x));
            Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "axis Vertical {0}", d.z));
        }
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines) Play.Do(line);
    }

    protected static string Screen { get { return Play.Screen(); } }

    protected static T Get<T>(string name) { return Play.Named(name).GetComponent<T>(); }

    protected static bool Shown(string name)
    {
        GameObject g = Play.Named(name);
        return g != null && g.activeInHierarchy;
    }
}
