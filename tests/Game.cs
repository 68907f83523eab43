using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the program starts it, with its own PlayerPrefs file; its output is kept.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly string prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Game()
    {
        PlayerPrefs.path = prefsFile;
        Console.SetOut(output);
        Scenes.Register();
    }

    public string Output => output.ToString();

    public void Start(string scene = "Title") => Engine.Start(scene);

    public void Do(params string[] commands)
    {
        foreach (string command in commands)
            Player.Do(command);
    }

    public string[] Screen => Player.Show().Split(Environment.NewLine);

    /// <summary>
    /// What show prints after the object's name, or null when it is not on screen.
    /// </summary>
    public string Line(string name) => Screen.FirstOrDefault(line => line.StartsWith(name + " "))?.Substring(name.Length + 1);

    public int Count(string name) => Screen.Count(line => line.StartsWith(name + " "));

    /// <summary>
    /// The centre of the object on screen, as the coordinates of a command.
    /// </summary>
    public string Centre(string name)
    {
        int[] corners = Line(name).Split(' ', ',').Take(4).Select(int.Parse).ToArray();
        return $"{(corners[0] + corners[2]) / 2} {(corners[1] + corners[3]) / 2}";
    }

    /// <summary>
    /// Reads the prefs again from their file.
    /// </summary>
    public void ReloadPrefs() => PlayerPrefs.path = prefsFile;

    /// <summary>
    /// Starts the level and clicks the documents in.
    /// </summary>
    public void StartLevel()
    {
        Start("Level");
        Do("click 1600 100", "wait 1");
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsFile);
    }
}
