// Stand-in for Unity's WWW and WWWForm: HTTP GET/POST on a background task, file:// reads, a versioned download cache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient();

        readonly string m_Url;
        internal Task m_Task;
        volatile bool m_Done;
        byte[] m_Bytes;
        string m_Error;
        AssetBundle m_Bundle;

        public WWW(string url) : this(url, (HttpContent)null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.m_Fields))
        {
        }

        WWW(string url, HttpContent post) : this(url, w => w.Fetch(url, post))
        {
        }

        WWW(string url, Func<WWW, Task> work)
        {
            m_Url = url;
            m_Task = Task.Run(async () =>
            {
                try
                {
                    await work(this);
                }
                catch (Exception e)
                {
                    m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
                }
                m_Done = true;
            });
            Engine.s_Requests.Add(this);
        }

        // A host listed in Engine.HostMap is replaced by its mapping and reached over plain http.
        static string MapUrl(string url)
        {
            Uri uri;
            string mapped;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile || !Engine.HostMap.TryGetValue(uri.Host, out mapped))
                return url;
            return "http://" + mapped + uri.PathAndQuery;
        }

        async Task Fetch(string url, HttpContent post)
        {
            Uri uri = new Uri(MapUrl(url));
            if (uri.IsFile)
            {
                if (!File.Exists(uri.LocalPath))
                    throw new IOException("Couldn't open file " + uri.LocalPath);
                m_Bytes = File.ReadAllBytes(uri.LocalPath);
                return;
            }
            HttpResponseMessage response = post == null ? await s_Http.GetAsync(uri) : await s_Http.PostAsync(uri, post);
            m_Bytes = await response.Content.ReadAsByteArrayAsync();
            if (!response.IsSuccessStatusCode)
                m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
        }

        // A copy of this url cached at this version or newer is served without a request; otherwise the
        // download is kept in the cache under persistentDataPath as this url's newest version.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string dir = Path.Combine(Application.persistentDataPath, "wwwcache", Hash(url));
            string dataFile = Path.Combine(dir, "data");
            string versionFile = Path.Combine(dir, "version");
            return new WWW(url, async www =>
            {
                int cached;
                if (File.Exists(versionFile) && int.TryParse(File.ReadAllText(versionFile), out cached) && cached >= version && File.Exists(dataFile))
                {
                    www.m_Bytes = File.ReadAllBytes(dataFile);
                    return;
                }
                await www.Fetch(url, null);
                if (www.m_Error == null)
                {
                    Directory.CreateDirectory(dir);
                    File.WriteAllBytes(dataFile, www.m_Bytes);
                    File.WriteAllText(versionFile, version.ToString());
                }
            });
        }

        static string Hash(string s)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(s)), 0, 16);
        }

        public string url
        {
            get { return m_Url; }
        }

        public bool isDone
        {
            get { return m_Done; }
        }

        public float progress
        {
            // Jumps from 0 to 1 on completion, while Unity reports fractional progress during a
            // download.
            get { return m_Done ? 1f : 0f; }
        }

        // Null while running and on success.
        public string error
        {
            get { return m_Done ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; }
        }

        public int size
        {
            get { return bytes.Length; }
        }

        public string text
        {
            get { return TextAsset.Decode(bytes); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Done && m_Error == null && m_Bytes != null)
                {
                    string path = new Uri(m_Url).AbsolutePath;
                    m_Bundle = new AssetBundle(Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1)), m_Bytes);
                }
                return m_Bundle;
            }
        }

        /// <summary>
        /// Only drops the bytes, and the background task keeps running, whereas Unity's Dispose
        /// aborts a download still in progress.
        /// </summary>
        public void Dispose()
        {
            m_Bytes = null;
        }
    }

    // Form fields, posted url-encoded.
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Only text fields exist here; Unity's WWWForm also takes integer fields and binary data,
        /// and binary data makes it post multipart form data.
        /// </summary>
        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}
