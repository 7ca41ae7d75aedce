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

    /// <summary>Runs frames with these keys held until the screen shows the text; returns that screen.</summary>
    public static string Until(string text, int frames, string keys = "")
    {
        for (int i = 0; i < frames; i++)
        {
            string screen = Keys(keys);
            if (screen.Contains(text)) return screen;
        }
        Assert.Fail("not shown within " + frames + " frames: " + text + "\n" + Host.Screen());
        return null;
    }

    /// <summary>
    /// From the title: a run (or a practice of the card on that Select_Spe row) on this difficulty with these
    /// choices of main shot, slow-mode shot and bomb (0-3 each), then the frames until the player stands ready.
    /// </summary>
    public static string StartRun(int difficulty, int main, int slow, int bomb, int practiceRow = -1)
    {
        if (practiceRow >= 0) Press("DownArrow");
        Press("Z");
        Times("DownArrow", difficulty);
        Press("Z");
        if (practiceRow >= 0)
        {
            Times("DownArrow", practiceRow - Manager().practiceCard);
            Press("Z");
        }
        foreach (int choice in new[] { main, slow, bomb })
        {
            Times("DownArrow", choice);
            Press("Z");
        }
        return Keys("x40");
    }

    static void Times(string key, int count)
    {
        for (int i = 0; i < count; i++) Press(key);
    }

    /// <summary>The current stage of the run, as the GameScene holds it.</summary>
    public static StageBasic Stage()
    {
        return Manager().stage.GetComponent<StageBasic>();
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

    /// <summary>The play field's line of the screen.</summary>
    public static string Field(string screen)
    {
        return Line(screen, "field:");
    }

    /// <summary>The line of the screen that starts with this.</summary>
    public static string Line(string screen, string start)
    {
        return screen.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith(start));
    }
}
