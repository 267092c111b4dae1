// Stand-in for the game's server: runs it alone, `dotnet run --project stubs/GameServer -- PORT`.
using System;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server server = new Server();
            Console.WriteLine("Game server stand-in at " + server.Start(args.Length > 0 ? int.Parse(args[0]) : 0));
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
