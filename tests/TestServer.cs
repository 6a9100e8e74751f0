using Server = GameServer.GameServer;

// Starts the game-server stand-in in-process (once) on the port from BuildSettings.json and forgets its accounts.
public static class TestServer
{
    static Server s_server;

    public static Server Start()
    {
        if (s_server == null)
        {
            s_server = new Server();
            s_server.Start(Server.ReadPort(new string[0]));
        }
        s_server.Reset();
        return s_server;
    }
}
