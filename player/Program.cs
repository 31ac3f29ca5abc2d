using System;
using System.IO;

/// <summary>
/// The game as a user runs it, with the engine stand-in as its host: it loads scene 0, then runs the
/// commands on standard input until it ends. Progress is kept in PlayerPrefs.json beside the program.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Game.Boot(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"));
        string line;
        while ((line = Console.ReadLine()) != null) Commands.Run(line);
    }
}
