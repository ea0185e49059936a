using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs console commands as a user types them, on the program's scene with PlayerPrefs in a
/// folder of the test's own, and returns what they print.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string folder = Directory.CreateTempSubdirectory().FullName;

    protected GameObject root;

    protected SceneTest()
    {
        PlayerPrefs.folder = folder;
    }

    /// <summary>Starts the scene anew first, unless mode is null.</summary>
    protected string Run(string mode, params string[] commands)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        if (mode != null)
        {
            root = Scene.Build(mode);
        }
        foreach (string command in commands)
        {
            Engine.Execute(command);
        }
        return output.ToString();
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }
}
