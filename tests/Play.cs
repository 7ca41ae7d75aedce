using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as example/ does, in a save folder of its own: keys per frame, then the screen and the save file.
/// </summary>
public static class Play
{
    public static string Folder;

    public static void Boot()
    {
        Folder = Path.Combine(Path.GetTempPath(), "shooter-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Folder);
        Host.Boot();
    }

    /// <summary>Reboots on the same save folder, as a new start of the program.</summary>
    public static void Restart()
    {
        Host.Boot();
    }

    /// <summary>Each argument is one input line of the README's format; returns the screen after them.</summary>
    public static string Keys(params string[] lines)
    {
        foreach (string line in lines) Assert.True(Host.Input(line), line);
        return Host.Screen();
    }

    /// <summary>Taps each key for one frame, with a frame of no key after it; returns the screen.</summary>
    public static string Press(params string[] keys)
    {
        foreach (string key in keys) Keys(key, "");
        return Host.Screen();
    }

    public static string SaveJson()
    {
        string saved = File.ReadAllText(Path.Combine(Folder, "savedata.dat"));
        return Encoding.UTF8.GetString(Convert.FromBase64String(saved));
    }

    public static AllManager Manager()
    {
        return Engine.FindAll<AllManager>().Single();
    }

    /// <summary>The line of the screen that starts with this.</summary>
    public static string Line(string screen, string start)
    {
        return screen.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith(start));
    }
}
