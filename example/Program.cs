using System;
using UnityEngine;

/// <summary>
/// Reads one frame per line from standard input (see README), prints the screen at each line "?" and at the end.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Host.Boot();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "?")
                Console.Write(Host.Screen());
            else if (!Host.Input(line))
                Console.Error.WriteLine("not a key: " + line);
        }
        Console.Write(Host.Screen());
        return 0;
    }
}
