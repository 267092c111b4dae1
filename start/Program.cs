// The start: builds the game's scene, runs its frames and passes typed commands on (see GameRunner).
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        GameRunner runner = new GameRunner(Console.Out);
        // A scene to start in may be named (DeveloperStart: the developer start screen); else the game.
        runner.Start(args.Length > 0 ? args[0] : "Game");
        string line;
        while ((line = Console.ReadLine()) != null && runner.Execute(line))
        {
        }
        runner.Stop();
    }
}
