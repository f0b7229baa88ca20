using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Builds the object trees that screen and slot prefabs would hold, and the app they read.
static class UiTree
{
    // A fresh engine and a Project2App whose systems exist; its start sequence (Start/Update) stays off.
    public static Project2App App()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "p2gui_" + Guid.NewGuid().ToString("N"));
        Project2App app = new GameObject("Project2App").AddComponent<Project2App>();
        app.enabled = false;
        return app;
    }

    // The app with its local resource databases, as its start sequence leaves them.
    public static Project2App AppWithResources()
    {
        Project2App app = App();
        Application.dataPath = TestApp.Root;
        C_ResourceControl.NowOperatorType = "TEST";
        C_ResourceControl.NowResourceType = ENUM_ResourceType.RESOURCE_Local;
        ResourceMgr.Init();
        ResourceMgr.ResetResourceDB();
        ResourceMgr.InitResourceDB();
        return app;
    }

    // The slots of the rows shown, in list order (right along x, down along y).
    public static List<T> Rows<T>(tk2dUIScrollableArea area) where T : Component
    {
        return area.contentContainer.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .OrderBy(t => t.localPosition.x - t.localPosition.y).Select(t => t.GetComponent<T>()).ToList();
    }

    // The ticker as its prefab holds it, with outlined lines, made the app's ticker.
    public static BroadcastMessage Ticker(Project2App app)
    {
        BroadcastMessage b = Screen<BroadcastMessage>("Ticker");
        b.m_MessageText1.gameObject.AddComponent<DalvitixOutlineText>();
        b.m_MessageText2.gameObject.AddComponent<DalvitixOutlineText>();
        b.m_ShowTime = 1;
        b.m_StayTime = 60;
        app.m_BroadcastMessage = b;
        return b;
    }

    // An inactive root, so the components added to it wake only when it is shown.
    public static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // The object at path ("a/b") under parent, made where missing.
    public static GameObject Node(GameObject parent, string path)
    {
        Transform t = parent.transform;
        foreach (string name in path.Split('/'))
        {
            Transform c = t.Find(name);
            if (c == null)
            {
                c = new GameObject(name).transform;
                c.SetParent(t, false);
            }
            t = c;
        }
        return t.gameObject;
    }

    public static T Add<T>(GameObject parent, string path) where T : Component
    {
        GameObject go = Node(parent, path);
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    // A component on its own root with every unset UI field (components, objects, arrays of them)
    // filled by a child named after the field; game components are filled the same way.
    public static T Screen<T>(string name) where T : Component
    {
        T c = Root(name).AddComponent<T>();
        Fill(c);
        return c;
    }

    public static void Fill(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type type = f.FieldType;
            object value = f.GetValue(c);
            if (type.IsArray && IsPart(type.GetElementType()) && value != null)
            {
                Array a = (Array)value;
                for (int i = 0; i < a.Length; i++)
                    if (a.GetValue(i) == null || a.GetValue(i).Equals(null))
                        a.SetValue(Part(c.gameObject, f.Name + i, type.GetElementType()), i);
            }
            else if (IsPart(type) && (value == null || value.Equals(null)))
            {
                f.SetValue(c, Part(c.gameObject, f.Name, type));
            }
        }
    }

    static bool IsPart(Type t)
    {
        return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
    }

    static object Part(GameObject parent, string name, Type type)
    {
        GameObject go = Node(parent, name);
        if (type == typeof(GameObject))
            return go;
        if (type == typeof(Transform))
            return go.transform;
        Component part = go.AddComponent(type);
        if (type.Assembly == typeof(Project2App).Assembly)
            Fill(part);
        return part;
    }

    // A collider so large that the pointer is always over it.
    public static BoxCollider Everywhere(Component c)
    {
        BoxCollider box = c.gameObject.AddComponent<BoxCollider>();
        box.size = new Vector3(100000, 100000, 1);
        return box;
    }

    // What is logged while the action runs.
    public static string Log(Action action)
    {
        StringWriter log = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return log.ToString();
    }

    public static void Click(int frames = 1)
    {
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Engine.Run(frames);
    }
}
