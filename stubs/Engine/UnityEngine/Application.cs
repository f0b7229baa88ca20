// Stand-in for Unity's Application (paths, device settings, level loading, Quit) and its enums, Time, Screen and Debug.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        iOS = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        static string s_DataPath = Directory.GetCurrentDirectory();
        static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        static string s_PendingLevel;

        /// <summary>
        /// Unity's dataPath and persistentDataPath are read-only, but here both can be set, which
        /// also clears the cached Resources folders or PlayerPrefs.
        /// </summary>
        public static string dataPath
        {
            get { return s_DataPath; }
            set { s_DataPath = value; Resources.s_Folders = null; }
        }

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(s_PersistentDataPath); return s_PersistentDataPath; }
            set { s_PersistentDataPath = value; PlayerPrefs.s_Cache = null; }
        }

        // The device: reset to these defaults by Engine.Reset.
        public static RuntimePlatform platform;
        public static SystemLanguage systemLanguage;
        public static NetworkReachability internetReachability;

        public static string loadedLevelName { get; private set; }

        public static bool isLoadingLevel
        {
            get { return s_PendingLevel != null; }
        }

        static Application()
        {
            Reset();
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.WindowsPlayer;
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            loadedLevelName = "";
            s_PendingLevel = null;
        }

        // No scene files: a load records the level name and ends at the next frame.
        public static void LoadLevel(string name)
        {
            Debug.Log("LoadLevel " + name);
            s_PendingLevel = name;
        }

        public static void LoadLevelAdditive(string name)
        {
            LoadLevel(name);
        }

        internal static void NextFrame()
        {
            if (s_PendingLevel == null)
                return;
            loadedLevelName = s_PendingLevel;
            s_PendingLevel = null;
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.IsQuitRequested = true;
        }
    }

    public static class Time
    {
        static double s_Time;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            s_Time = time = deltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
        }

        internal static void NextFrame()
        {
            frameCount++;
            deltaTime = Engine.TimeStep;
            s_Time += Engine.TimeStep;
            // Both clocks are the sum of fixed steps here, whereas Unity's realtimeSinceStartup
            // counts wall-clock seconds apart from time.
            time = realtimeSinceStartup = (float)s_Time;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed in the stub, whereas Unity reports the current screen or window size.
        /// </summary>
        public const int width = 1920;
        public const int height = 1080;
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            // This is always true here, whereas in Unity it is false in non-development players.
            get { return true; }
        }

        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            System.Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            System.Console.WriteLine("Error: " + message);
        }

        public static void LogException(System.Exception exception)
        {
            System.Console.WriteLine("Error: " + exception);
        }
    }
}
