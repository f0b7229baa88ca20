using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

// Starts the game as the player does: a fresh engine and save, the data of the repository, the
// server stand-in in process, and Project2App made on a GameObject as the first scene would.
static class TestApp
{
    public static readonly string Root = FindRoot();

    static string FindRoot([CallerFilePath] string source = "")
    {
        string dir = Path.GetDirectoryName(source);
        while (!Directory.Exists(Path.Combine(dir, "Dalvitix Assets")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    public static Project2App Create(GameSystemData save = null, bool server = true)
    {
        ReleaseDownloads();
        Engine.Reset();
        Application.dataPath = Root;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "p2app_" + Guid.NewGuid().ToString("N"));
        // Unless the test gives its own save, the opening battle was played and the start goes on to the login.
        save = save ?? new GameSystemData { IsOpenningBattlePlayed = true };
        new GameDataManager { m_GameSystemData = save }.SaveData();
        if (server)
        {
            TestServer.Start();
        }
        else
        {
            // Nothing listens on port 1: the web server of ConnectSetting cannot be reached.
            Engine.HostMap["127.0.0.1"] = "127.0.0.1:1";
        }
        return new GameObject("Project2App").AddComponent<Project2App>();
    }

    // Frames until done, in real time too: the servers answer from their own threads.
    public static bool Until(Func<bool> done, int seconds = 20)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            if (watch.Elapsed.TotalSeconds > seconds || Engine.IsQuitRequested)
            {
                return false;
            }
            Engine.Step();
            System.Threading.Thread.Sleep(1);
        }
        return true;
    }

    public static bool RunToState(string stateName)
    {
        return Until(() => Project2App.instance.GetCurrentState() != null && Project2App.instance.GetCurrentState().name == stateName);
    }

    // An earlier start in this process left its databases and downloaded bundles; a new start
    // makes them again, as the first start of a device does.
    internal static void ReleaseDownloads()
    {
        if (ResourceMgr.GetResourceDB().Count == 0)
        {
            return;
        }
        ResourceMgr.InitResourceDB();
        ResourceMgr.ReleaseAssetBundleAll();
        ResourceMgr.ResetResourceDB();
    }
}
