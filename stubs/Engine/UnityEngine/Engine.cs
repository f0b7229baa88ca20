// Stand-in for Unity's player loop: object lifecycle, the frame loop with a fixed time step, and the host/test control API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        public const float TimeStep = 1f / 30f;

        // Host name -> "127.0.0.1:port" (or another host), applied to every WWW url, like a hosts file.
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();

        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> s_Invokes = new List<InvokeTimer>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<WWW> s_Requests = new List<WWW>();
        static readonly List<KeyValuePair<int, string[]>> s_Script = new List<KeyValuePair<int, string[]>>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static bool s_QuitSent;

        internal class InvokeTimer
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
        }

        public static bool IsQuitRequested { get; internal set; }

        // The scene's objects in creation order (active or not).
        public static GameObject[] AllGameObjects
        {
            get { return s_GameObjects.ToArray(); }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_Requests.Clear();
            s_Script.Clear();
            HostMap.Clear();
            IsQuitRequested = false;
            s_QuitSent = false;
            Time.Reset();
            Input.Reset();
            GUI.s_Clicks.Clear();
            // Seeding with 0 makes every run after Reset repeat the same random numbers, whereas
            // Unity starts from a different seed each time the player launches.
            Random.InitState(0);
            Application.Reset();
            PlayerPrefs.s_Cache = null;
            Resources.s_Folders = null;
            FB.s_UserId = null;
            PastelStudios.Unity.Plugin.AndroidAccountReader.Accounts.Clear();
            Unibill.Unibiller.s_ApprovedReceipt = null;
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !IsQuitRequested; i++)
                Step();
        }

        // One frame: script input, Start, Update, coroutines, Invoke timers, LateUpdate, OnGUI, then pending Destroys.
        // While a WWW is in flight a frame lasts up to one time step of real time, so waits track the network.
        public static void Step()
        {
            WaitForRequests();
            Time.NextFrame();
            Application.NextFrame();
            Input.location.NextFrame();
            ApplyScript();

            MonoBehaviour[] all = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (IsLive(mb) && !mb.m_Started)
                {
                    mb.m_Started = true;
                    Callback(mb, "Start", null);
                }
            }
            // No FixedUpdate pass exists in this loop, whereas Unity also calls FixedUpdate on its
            // own fixed physics step, apart from Update.
            foreach (MonoBehaviour mb in all)
                if (IsLive(mb) && mb.m_Started)
                    Callback(mb, "Update", null);
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (!co.m_Done && co.Ready)
                    co.Advance();
            s_Coroutines.RemoveAll(co => co.m_Done);
            RunInvokes();
            foreach (MonoBehaviour mb in all)
                if (IsLive(mb) && mb.m_Started)
                    Callback(mb, "LateUpdate", null);
            // OnGUI runs once a frame here, whereas Unity calls it at least twice a frame, for
            // layout and repaint, and again for each input event.
            foreach (MonoBehaviour mb in all)
                if (IsLive(mb) && mb.m_Started)
                    Callback(mb, "OnGUI", null);
            GUI.s_Clicks.Clear();
            while (s_PendingDestroy.Count > 0)
            {
                Object[] pending = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in pending)
                    DestroyNow(o);
            }
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            Input.EndFrame();
            FinishQuit();
        }

        // After Application.Quit: OnApplicationQuit once, and PlayerPrefs saved, as the player does when it ends.
        static void FinishQuit()
        {
            if (IsQuitRequested && !s_QuitSent)
            {
                s_QuitSent = true;
                // Only OnApplicationQuit is sent and every object stays alive, whereas Unity, when
                // it quits, then disables and destroys every object, calling OnDisable and
                // OnDestroy.
                SendApplicationQuit();
            }
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (IsLive(mb))
                    Callback(mb, "OnApplicationPause", paused);
        }

        public static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (IsLive(mb))
                    Callback(mb, "OnApplicationQuit", null);
            // Unity writes PlayerPrefs to disk when the application quits.
            if (PlayerPrefs.s_Cache != null)
                PlayerPrefs.Save();
        }

        // Queues a click on the GUI.Button with this label for the next OnGUI.
        public static void ClickGUIButton(string label)
        {
            GUI.s_Clicks.Add(label);
        }

        // Input script: one event a line, "<frame> <event> <args>", applied at the start of that frame
        // (Time.frameCount, 1 for the first Step after Reset). Events: keydown K, keyup K (KeyCode names),
        // mousedown x y, mousemove x y, mouseup x y, scroll delta, click path/to/object (its SimulateClick),
        // gui Label (a GUI.Button click). Blank lines and lines starting with # are skipped.
        public static void LoadInputScript(string path)
        {
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                s_Script.Add(new KeyValuePair<int, string[]>(int.Parse(parts[0]), parts));
            }
        }

        static void ApplyScript()
        {
            foreach (KeyValuePair<int, string[]> e in s_Script.ToArray())
            {
                if (e.Key > Time.frameCount)
                    continue;
                s_Script.Remove(e);
                string[] p = e.Value;
                string arg = p.Length > 2 ? p[2].Trim() : "";
                string[] xy = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                switch (p[1])
                {
                    case "keydown": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), arg), true); break;
                    case "keyup": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), arg), false); break;
                    case "scroll": Input.SetScroll(float.Parse(arg)); break;
                    case "gui": ClickGUIButton(arg); break;
                    case "click": Click(arg); break;
                    case "mousemove":
                    case "mousedown":
                    case "mouseup":
                        Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0f);
                        if (p[1] != "mousemove")
                            Input.SetMouseButton(0, p[1] == "mousedown");
                        break;
                    default: Debug.LogWarning("Input script: unknown event " + p[1]); break;
                }
            }
        }

        // Calls SimulateClick on the component of the object at this path that has it.
        static void Click(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
            {
                Debug.LogWarning("Input script: no active object " + path);
                return;
            }
            if (!SendMessage(go, "SimulateClick"))
                Debug.LogWarning("Input script: nothing to click on " + path);
        }

        static void WaitForRequests()
        {
            s_Requests.RemoveAll(w => w.isDone);
            if (s_Requests.Count > 0)
                Task.WaitAny(s_Requests.ConvertAll(w => w.m_Task).ToArray(), (int)(TimeStep * 1000));
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer t in s_Invokes.ToArray())
            {
                if (t.due > Time.time || !s_Invokes.Contains(t))
                    continue;
                if (t.rate > 0f)
                    t.due += t.rate;
                else
                    s_Invokes.Remove(t);
                CallByName(t.owner, t.method);
            }
        }

        static bool IsLive(MonoBehaviour mb)
        {
            return mb.m_Live && !mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour)
                s_Behaviours.Add((MonoBehaviour)c);
        }

        internal static void RegisterTree(GameObject go)
        {
            s_GameObjects.Add(go);
            foreach (Component c in go.m_Components)
                Register(c);
            foreach (Transform child in go.transform.m_Children)
                RegisterTree(child.gameObject);
        }

        // The object became active in the hierarchy: Awake (first time) and OnEnable for its tree.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.m_Components.ToArray())
                ActivateComponent(c);
            foreach (Transform child in go.transform.m_Children.ToArray())
                Activate(child.gameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_Destroyed)
                return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Callback(mb, "Awake", null);
            }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                Enable(mb);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null)
                    continue;
                Disable(mb);
                StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf)
                    Deactivate(child.gameObject);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in s_Coroutines)
                if (co.m_Owner == mb)
                    co.m_Done = true;
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.m_Live)
                return;
            mb.m_Live = true;
            Callback(mb, "OnEnable", null);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_Live)
                return;
            mb.m_Live = false;
            Callback(mb, "OnDisable", null);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
                return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.m_Children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray())
                    DestroyComponent(c);
                Transform parent = go.transform.m_Parent;
                if (parent != null)
                    parent.m_Children.Remove(go.transform);
                s_GameObjects.Remove(go);
            }
            else if (comp != null)
            {
                // A Transform is silently left alone and never marked destroyed here, whereas
                // Unity logs an error saying that a Transform component cannot be destroyed.
                if (comp is Transform)
                    return;
                DestroyComponent(comp);
                comp.gameObject.m_Components.Remove(comp);
            }
            obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Disable(mb);
                if (mb.m_Awoken)
                    Callback(mb, "OnDestroy", null);
                StopCoroutines(mb);
                s_Invokes.RemoveAll(t => t.owner == mb);
            }
            c.m_Destroyed = true;
        }

        // A method of this name with no parameter or one, declared on the type or a base (any visibility).
        static MethodInfo FindMethod(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        found = m;
            s_Methods[key] = found;
            return found;
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
                return null;
            }
        }

        static void Callback(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
                return;
            IEnumerator routine = Invoke(mb, m, arg) as IEnumerator;
            if (routine != null)
                mb.StartCoroutine(routine);
        }

        static void CallByName(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null)
                Invoke(mb, m, null);
            else
                Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist.");
        }

        internal static bool SendMessage(GameObject go, string name)
        {
            bool found = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                MethodInfo m = mb == null ? null : FindMethod(mb.GetType(), name);
                if (m != null)
                {
                    found = true;
                    Invoke(mb, m, null);
                }
            }
            return found;
        }
    }
}
