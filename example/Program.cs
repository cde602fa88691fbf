using System;

/// <summary>
/// The start: does the engine's part. Builds SceneMain from the game's classes, then plays it from
/// commands read one a line from standard input. The first argument names the preferences file.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Commands.Start(args.Length > 0 ? args[0] : "prefs.txt");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Commands.Execute(line, Console.Out))
            {
                return;
            }
        }
        Commands.Execute("quit", Console.Out);
    }
}
