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
    }

    /// <summary>Launches the program and waits for the menu.</summary>
    protected static void Launch()
    {
        Play.Boot();
        Play.Wait(0.1f);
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
