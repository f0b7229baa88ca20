using System.Collections.Generic;
using System.IO;
using ServerStandIn;
using UnityEngine;

// The server stand-in in process on free ports, one host a client version, kept for the whole
// test run. Its settings file names the free ports: the fixed first URL (127.0.0.1:7080) and the
// web, patch and geocoding hosts reach it through the engine's host map.
static class TestServer
{
    static readonly Dictionary<string, ServerHost> s_Hosts = new Dictionary<string, ServerHost>();

    public static ServerHost Start(string clientVersion = "1.0.0")
    {
        ServerHost host;
        if (!s_Hosts.TryGetValue(clientVersion, out host))
        {
            string www = Path.Combine(Path.GetTempPath(), "p2www_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(www);
            host = ServerHost.Start(new ServerOptions { PolicyPort = 0, GamePort = 0, WebPort = 0, PatchPort = 0, ClientVersion = clientVersion, WwwRoot = www, PatchRoot = Path.Combine(TestApp.Root, "stubs/Server/patch") });
            string setting = File.ReadAllText(Path.Combine(TestApp.Root, "stubs/Server/www/ServerSetting.xml"))
                .Replace("<Port>7001</Port>", "<Port>" + host.PolicyPort + "</Port>")
                .Replace("<ServerPort>7002</ServerPort>", "<ServerPort>" + host.GamePort + "</ServerPort>")
                .Replace("http://127.0.0.1:7080", "http://web.test")
                .Replace("http://127.0.0.1:7081", "http://patch.test");
            File.WriteAllText(Path.Combine(www, "ServerSetting.xml"), setting);
            s_Hosts[clientVersion] = host;
        }
        Engine.HostMap["127.0.0.1"] = "127.0.0.1:" + host.WebPort;
        Engine.HostMap["web.test"] = "127.0.0.1:" + host.WebPort;
        Engine.HostMap["maps.googleapis.com"] = "127.0.0.1:" + host.WebPort;
        Engine.HostMap["patch.test"] = "127.0.0.1:" + host.PatchPort;
        return host;
    }
}
