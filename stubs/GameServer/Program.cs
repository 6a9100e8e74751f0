// Stand-in for the game's server: console start. Listens on 127.0.0.1 at --port N or the ServerPort of
// Assets/Resources/ClientSettings/BuildSettings.json; reads commands: "alert TEXT", "block UID yyyy-MM-dd-HH-mm REASON", "quit".
using System;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = GameServer.ReadPort(args);
            GameServer server = new GameServer();
            server.Start(port);
            Console.WriteLine("GameServer listening on 127.0.0.1:" + port);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] w = line.Trim().Split(new[] { ' ' }, 4);
                if (w[0] == "quit") break;
                else if (w[0] == "alert" && w.Length > 1) server.Alert(line.Trim().Substring(6));
                else if (w[0] == "block" && w.Length == 4) Console.WriteLine(server.Block(w[1], w[2], w[3]) ? "blocked" : "no such uid");
                else if (w[0] != "") Console.WriteLine("commands: alert TEXT | block UID yyyy-MM-dd-HH-mm REASON | quit");
            }
            // 입력이 닫혀 있으면 (백그라운드 실행) 계속 듣는다
            if (line == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            server.Stop();
        }
    }
}
