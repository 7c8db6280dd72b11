// Stand-in for the game server: the console program. Usage: GameServer [port] [dataFile]
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = Server.DefaultPort;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer [port] [dataFile]");
                return 2;
            }
            var server = new Server(args.Length > 1 ? args[1] : null);
            server.Start(port);
            Console.WriteLine("Game server stand-in. Commands: message TYPE TEXT [TASK] | disconnect | item ITEMID COUNT | status | quit");

            var quit = new ManualResetEventSlim();
            var input = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    try
                    {
                        if (!server.RunCommand(line)) { quit.Set(); return; }
                    }
                    catch (Exception e) { Console.WriteLine("[server] command failed: " + e.Message); }
                }
                // End of input (e.g. started in the background with < /dev/null): keep serving until killed.
                Console.WriteLine("[server] standard input closed; serving until killed");
            }) { IsBackground = true, Name = "GameServer console" };
            input.Start();
            quit.Wait();
            server.Stop();
            return 0;
        }
    }
}
