// Stand-in for the maker's web server: `Server.exe <dataDir> <port> [workDir]` serves until killed.
using System;
using System.IO;
using System.Threading;

namespace StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string workDir = args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "standin-server-" + args[1]);
            var server = new StandInServer(args[0], workDir, int.Parse(args[1]));
            server.Start();
            Console.WriteLine("Serving " + args[0] + " at " + server.BaseUrl + ", writing to " + workDir);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
