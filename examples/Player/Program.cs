// The host's part of the game, standing in for the Unity player: sets the data path, creates the
// start object Project2App on a GameObject as the first scene would, runs the engine stand-in's
// frame loop, then prints the active objects with their texts (the screen).
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Text;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        string data = null;
        string input = null;
        int frames = 600;
        bool unreachable = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": data = args[++i]; break;
                case "--frames": frames = int.Parse(args[++i]); break;
                case "--input": input = args[++i]; break;
                case "--unreachable": unreachable = true; break;
                default:
                    Console.Error.WriteLine("usage: Player [--data PATH] [--frames N] [--input FILE] [--unreachable]");
                    return 2;
            }
        }

        if (data != null)
        {
            Application.dataPath = Path.GetFullPath(data);
        }
        if (unreachable)
        {
            Application.internetReachability = NetworkReachability.NotReachable;
        }
        if (input != null)
        {
            Engine.LoadInputScript(input);
        }

        new GameObject("Project2App").AddComponent<Project2App>();
        // Frames at the device's pace, so the servers' answers arrive between them as on a device.
        Stopwatch watch = Stopwatch.StartNew();
        for (int i = 0; i < frames && !Engine.IsQuitRequested; i++)
        {
            Engine.Step();
            int wait = (int)((i + 1) * Engine.TimeStep * 1000 - watch.ElapsedMilliseconds);
            if (wait > 0)
            {
                Thread.Sleep(wait);
            }
        }
        if (!Engine.IsQuitRequested)
        {
            // The device closes the game: the scripts hear it as Unity sends it.
            Engine.SendApplicationQuit();
        }

        PrintScreen();
        return 0;
    }

    static void PrintScreen()
    {
        Console.WriteLine("==== screen at frame " + Time.frameCount + ", level " + Application.loadedLevelName + ", state "
            + (Project2App.instance.GetCurrentState() == null ? "-" : Project2App.instance.GetCurrentState().name) + " ====");
        foreach (GameObject go in Engine.AllGameObjects)
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            StringBuilder line = new StringBuilder(ObjectPath(go.transform) + " " + go.transform.position);
            foreach (TextMesh text in go.GetComponents<TextMesh>())
            {
                line.Append(" \"" + text.text + "\"");
            }
            foreach (TMPro.TextMeshPro text in go.GetComponents<TMPro.TextMeshPro>())
            {
                line.Append(" \"" + text.text + "\"");
            }
            foreach (tk2dCamera camera in go.GetComponents<tk2dCamera>())
            {
                line.Append(" zoom " + camera.ZoomFactor);
            }
            Console.WriteLine(line.ToString());
        }
    }

    static string ObjectPath(Transform t)
    {
        return t.parent == null ? t.name : ObjectPath(t.parent) + "/" + t.name;
    }
}
