// Stand-in for Unity's PlayerPrefs: key/value pairs kept in a file (playerprefs.txt) under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> s_Cache;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        // One "key<TAB>value" a line.
        static Dictionary<string, int> Prefs
        {
            get
            {
                if (s_Cache == null)
                {
                    s_Cache = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.LastIndexOf('\t');
                            if (tab > 0)
                                s_Cache[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1), CultureInfo.InvariantCulture);
                        }
                    }
                }
                return s_Cache;
            }
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> p in Prefs)
                lines.Add(p.Key + "\t" + p.Value.ToString(CultureInfo.InvariantCulture));
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>
        /// Only ints are kept, unlike Unity, whose PlayerPrefs also store floats and strings;
        /// values reach the file only through Save, while Unity also writes them when the
        /// application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Prefs.TryGetValue(key, out v) ? v : defaultValue;
        }
    }
}
