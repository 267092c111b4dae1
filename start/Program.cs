// The start: builds the game's scene, runs its frames and passes typed commands on (see GameRunner).
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        GameRunner runner = new GameRunner(Console.Out);
        runner.Start();
        string line;
        while ((line = Console.ReadLine()) != null && runner.Execute(line))
        {
        }
        runner.Stop();
    }
}
