// Stand-in for Unity's Resources, its asset types (TextAsset, AudioClip, Texture2D, GUISkin) and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static string[] s_Folders;
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        // Every folder named "Resources" under Application.dataPath, found once.
        static string[] Folders
        {
            get
            {
                if (s_Folders == null)
                {
                    List<string> found = new List<string>();
                    if (Directory.Exists(Application.dataPath))
                        found.AddRange(Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories));
                    found.Sort(StringComparer.Ordinal);
                    s_Folders = found.ToArray();
                    s_Loaded.Clear();
                }
                return s_Folders;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        // The file at this path (no extension) under a Resources folder, as the asset its extension makes.
        public static Object Load(string path, Type type)
        {
            string[] folders = Folders;
            string key = type.Name + ":" + path;
            Object asset;
            if (s_Loaded.TryGetValue(key, out asset) && asset)
                return asset;
            string dir = Path.GetDirectoryName(path) ?? "";
            string file = Path.GetFileName(path);
            foreach (string folder in folders)
            {
                string full = Path.Combine(folder, dir);
                if (!Directory.Exists(full))
                    continue;
                string[] files = Directory.GetFiles(full, file + ".*");
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string f in files)
                {
                    if (Path.GetFileNameWithoutExtension(f) != file)
                        continue;
                    asset = FromFile(file, Path.GetExtension(f), () => File.ReadAllBytes(f));
                    if (asset != null && type.IsInstanceOfType(asset))
                    {
                        s_Loaded[key] = asset;
                        return asset;
                    }
                }
            }
            return null;
        }

        // Makes an asset from a file's content by its extension; null for an extension no asset comes from.
        internal static Object FromFile(string name, string extension, Func<byte[]> read)
        {
            Object asset;
            // Only these extensions make an asset, so other formats Unity imports, such as .csv,
            // .mp3 or .jpg, load as null in this stub.
            switch (extension.ToLowerInvariant())
            {
                case ".txt":
                case ".xml":
                case ".json":
                case ".bytes":
                    asset = new TextAsset(read());
                    break;
                case ".wav":
                case ".ogg":
                    // The clip and texture made here carry none of the file's samples or pixels,
                    // unlike Unity's, which have a length, a width and a height.
                    asset = new AudioClip();
                    break;
                case ".png":
                    asset = new Texture2D();
                    break;
                case ".prefab":
                    asset = GameObject.CreateAsset(name);
                    break;
                default:
                    return null;
            }
            asset.name = name;
            return asset;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get { return Decode(m_Bytes); }
        }

        // UTF-8 text without a leading byte order mark.
        internal static string Decode(byte[] bytes)
        {
            return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D()
        {
        }
    }

    public sealed class GUISkin : Object
    {
    }

    // A downloaded bundle: its main asset is made from the bundle file the way Resources makes one from a file
    // of the extension its first line "#UnityAsset:<ext>" names (the rest is the content).
    public sealed class AssetBundle : Object
    {
        const string Tag = "#UnityAsset:";
        Object m_MainAsset;

        internal AssetBundle(string fileName, byte[] data)
        {
            string baseName = Path.GetFileNameWithoutExtension(fileName);
            string ext = "";
            // Unity's bundles are a binary archive; this stub only reads this text tag line, so a
            // file without it gives a null main asset.
            if (data.Length > Tag.Length && Encoding.ASCII.GetString(data, 0, Tag.Length) == Tag)
            {
                int end = Array.IndexOf(data, (byte)'\n');
                if (end < 0)
                    end = data.Length;
                ext = "." + Encoding.ASCII.GetString(data, Tag.Length, end - Tag.Length).Trim();
                byte[] rest = new byte[Math.Max(0, data.Length - end - 1)];
                Array.Copy(data, Math.Min(end + 1, data.Length), rest, 0, rest.Length);
                data = rest;
            }
            m_MainAsset = Resources.FromFile(baseName, ext, () => data);
            name = baseName;
        }

        public Object mainAsset
        {
            get { return m_MainAsset; }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // Unity's Unload(true) destroys every object loaded from the bundle; here only the
            // main asset is marked destroyed.
            if (unloadAllLoadedObjects && m_MainAsset != null)
                m_MainAsset.m_Destroyed = true;
            m_Destroyed = true;
        }
    }
}
