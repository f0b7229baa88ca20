/*
 * Keeps one static registry that maps each game resource type to its resource database, and drives
 * asset-bundle downloads with Unity coroutines. Init registers the six databases and must run
 * before the other calls, since most of them index the registry directly and would throw
 * KeyNotFoundException otherwise. PreLoadResource initialises one database and, for the RunTime
 * source, fetches its preload assets through the WWW cache and hands DBF and language data to
 * their loaders. PrepareDownloadNewResource fills the shared m_NewElements list, which the ten
 * DownloadNewResourceCoroutine methods split into tenths; the per-type DownloadNewResource methods
 * gather and fetch their own lists instead. Each download result goes through CheckDownLoad before
 * it is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ResourceMgr
{
    /// <summary>
    /// Filled only by Init and holds one database instance per type; the other methods look
    /// databases up here by type.
    /// </summary>
    static private Dictionary<ENUM_GameResourceType, IResourceDB> m_ResourceDB = new Dictionary<ENUM_GameResourceType, IResourceDB>();
	/// <summary>
	/// Shared work list, written by PrepareDownloadNewResource and read by index in the ten slice
	/// coroutines, so it must not be refilled while they run.
	/// </summary>
	static private List<IAssetElement> m_NewElements = new List<IAssetElement>();
	
    static public void Init()
    {
        // This guard lets Init run more than once; without it a second call would throw
        // ArgumentException from Dictionary.Add on the duplicate keys.
        if (m_ResourceDB.Count > 0)
            return;

		m_ResourceDB.Add(ENUM_GameResourceType.DBF,new DBFTextAssetDB());
        m_ResourceDB.Add(ENUM_GameResourceType.Language, new LanguageTextDB());
        m_ResourceDB.Add(ENUM_GameResourceType.Sound, new SoundClipDB());
		m_ResourceDB.Add(ENUM_GameResourceType.Scene, new SceneDataDB());
        m_ResourceDB.Add(ENUM_GameResourceType.Texture, new TextureDB());
        m_ResourceDB.Add(ENUM_GameResourceType.Character, new CharacterDB());
        
        // Runs only on the first call, after the databases are registered.
        PackingInfoMgr.Init();
    }
    static public void InitResourceDB()
    {
        // Each database is initialised with the current source type read from C_ResourceControl.
        // This needs Init first, since each indexer throws on a missing key.
        m_ResourceDB[ENUM_GameResourceType.DBF].InitDB(C_ResourceControl.NowResourceType);
        m_ResourceDB[ENUM_GameResourceType.Language].InitDB(C_ResourceControl.NowResourceType);
        m_ResourceDB[ENUM_GameResourceType.Sound].InitDB(C_ResourceControl.NowResourceType);
		m_ResourceDB[ENUM_GameResourceType.Scene].InitDB(C_ResourceControl.NowResourceType);
        m_ResourceDB[ENUM_GameResourceType.Texture].InitDB(C_ResourceControl.NowResourceType);
        m_ResourceDB[ENUM_GameResourceType.Character].InitDB(C_ResourceControl.NowResourceType);
    }
    static public void ResetResourceDB()
    {
        // Resets all six databases; like InitResourceDB, it needs Init to have registered them.
        m_ResourceDB[ENUM_GameResourceType.DBF].ResetDB();
        m_ResourceDB[ENUM_GameResourceType.Language].ResetDB();
        m_ResourceDB[ENUM_GameResourceType.Sound].ResetDB();
        m_ResourceDB[ENUM_GameResourceType.Scene].ResetDB();
        m_ResourceDB[ENUM_GameResourceType.Texture].ResetDB();
        m_ResourceDB[ENUM_GameResourceType.Character].ResetDB();
    }
    static public void InitResourceDB_ForUnitTest(ENUM_GameResourceType emType)
    {
        // An unknown type only logs a warning. A known type is initialised with the Developer
        // source, whatever C_ResourceControl.NowResourceType holds.
        if(false == m_ResourceDB.ContainsKey(emType))
        {
            Debug.LogWarning("要初始的類型[" + emType + "]不存在");
            return ;
        }

        m_ResourceDB[emType].InitDB(ENUM_ResourceType.Developer);
    }


    static public IEnumerator PreLoadResource(ENUM_GameResourceType emType)
    {
        // An unregistered type yields true once and ends, so callers get the same final value as
        // on a normal run.
        if (false == m_ResourceDB.ContainsKey(emType))
        {
            Debug.LogWarning("要初始的類型[" + emType + "]不存在");
            yield return true;
            yield break;
        }

        // 初始化資源資訊資料庫
        m_ResourceDB[emType].InitDB(C_ResourceControl.NowResourceType);

        // 設定來源為遠端資源網站才需要預載
        if(C_ResourceControl.NowResourceType==ENUM_ResourceType.RunTime)
        {
            // Reached only for the RunTime source; for any other source the coroutine just
            // initialises the database and yields true. The list is local, so preloading never
            // touches m_NewElements.
            List<IAssetElement> NewElemts = new List<IAssetElement>();

            // 取得要預載的資源
            m_ResourceDB[emType].GetPreLoadAsset(NewElemts);

            // DBF Patching開始
            if ( (emType == ENUM_GameResourceType.DBF ) && (NewElemts.Count > 0) )
            {
                // The progress total is the full list count, which includes DIRECT assets; the
                // loop skips those before the progress call.
                GUIPatch.instance.StartShowProgressBar(NewElemts.Count, 0);
            }
        
            // 更新資源檔案
            foreach (IAssetElement pAsset in NewElemts)
            {
				// Assets with a DIRECT location are not fetched here and are not passed to any
				// loader.
				if (ENUM_AssetLocation.DIRECT == pAsset.GetAssetLocation())
				{
					continue;
				}
				
                string URL = pAsset.GetAssetPath();
                // The integer version doubles as the cache key. With a URL and version already
                // cached, LoadFromCacheOrDownload reads the local copy; otherwise it downloads
                // again.
                int Version = pAsset.GetAssetVersionInt();
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "下載[" + URL + "] Version[" + Version + "]");

                WWW www = WWW.LoadFromCacheOrDownload(URL, Version);

                // Yielding the WWW suspends the coroutine until the request finishes.
                yield return www;

                // DBF Patching 每完成一個檔案就Update進度條
                if (emType == ENUM_GameResourceType.DBF)
                {
                    // Progress advances before the result is checked, so failed downloads still
                    // count toward the bar.
                    GUIPatch.instance.AddPatchingCount();
                }

                // A failed download is skipped, so its data reaches no loader.
                if (false == CheckDownLoad(www))
                {
                    continue;
                }

                switch (pAsset.GetGameResourceName())
                {
                    case "dbf":
                        {
                            TDataAsset<GameResourceType_DBF, TextAsset>.AddDataToAssetBundleLoader(pAsset.GetName(), www);
                            // DBF files also report their name to the loading screen.
                            Singleton<GUILoading>.instance.AddResourceValue(pAsset.GetName());
                        }
                        break;
                    case "language":
                        {
                            TDataAsset<GameResourceType_Language, TextAsset>.AddDataToAssetBundleLoader(pAsset.GetName(), www);
                        }
                        break;
                    default:
                        Debug.LogWarning("InitDBFResource:沒有針對類型[" + pAsset.GetGameResourceName() + "]設計要加入到哪一個AssetBundleLoader中");
                        break;
                }
            }
        }

        // The final value the caller sees on every path that reaches the end.
        yield return true;
    }

	// 準備所有要重新下載的資源
	static public void PrepareDownloadNewResource()
	{
		// Clearing first means each call replaces the work list instead of appending to it.
		m_NewElements.Clear();
		
		// Sound
		m_ResourceDB[ENUM_GameResourceType.Sound].GetNeedReDownLoadAsset(m_NewElements);
		
		// Texture
		m_ResourceDB[ENUM_GameResourceType.Texture].GetNeedReDownLoadAsset(m_NewElements);
		
        // Prefab
		m_ResourceDB[ENUM_GameResourceType.Character].GetNeedReDownLoadAsset(m_NewElements);

        // The list holds sound, then texture, then character assets, and the slice coroutines take
        // them in that index order. The bar total is their combined count, and with no assets the
        // bar is not started.
        if (m_NewElements.Count > 0)
        {
            GUIPatch.instance.StartShowProgressBar(m_NewElements.Count, 1);
        }
	}


    // 下載所有要新下載的資源(切成十段)
    static public IEnumerator DownloadNewResourceCoroutine1()
    {
        // The slice size rounds up. For example, 23 elements give ceil(2.3) = 3, so slice 7 covers
        // 21 and 22 and breaks at 23, while the last two slices start at 24 and 27 and break at
        // once. An empty list gives a segment of 0, so no loop runs.
        int segment = Mathf.CeilToInt(m_NewElements.Count / 10.0f);

        // Slice 0 covers indices [0, segment). The ten coroutines use disjoint ranges, so they can
        // run at the same time on the one list.
        for (int i=(0 * segment); i < ((0 + 1) * segment); i++)
        {
            // Once past the end of the list, every later index in this slice is also out of range,
            // so the loop stops.
            if(m_NewElements.Count > i)
            {
                string url = m_NewElements[i].GetAssetPath();
                // This same version is what PlayerPrefs stores after a successful download.
                int version = m_NewElements[i].GetAssetVersionInt();
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] Version[" + version + "]");

                WWW www = WWW.LoadFromCacheOrDownload(url, version);

                yield return www;

                // Progress advances once for every attempted element, whether it failed or not.
                GUIPatch.instance.AddPatchingCount();

                // On failure the element keeps its need-download flag, and no version is recorded
                // for it.
                if (false == CheckDownLoad(www))
                {
                    continue;
                }

                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] 成功.");

                // Records the downloaded version in PlayerPrefs, with the URL as the key.
                PlayerPrefs.SetInt(url, version);

                // 設定此資源已經下載
                m_NewElements[i].SetNeedDownLoadFromServer(false);

                // DownLoad下來而已,所以要主動把它釋放掉
                www.assetBundle.Unload(true);
            }
            else
            {
                break;
            }
        }
    }
	
    // 下載所有要新下載的資源(切成十段)
    static public IEnumerator DownloadNewResourceCoroutine2()
    {
        int segment = Mathf.CeilToInt(m_NewElements.Count / 10.0f);

        // Slice 1 covers indices [segment, 2*segment); the body matches slice 0.
        for (int i = (1 * segment); i < ((1 + 1) * segment); i++)
        {
            if (m_NewElements.Count > i)
            {
                string url = m_NewElements[i].GetAssetPath();
                int version = m_NewElements[i].GetAssetVersionInt();
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] Version[" + version + "]");

                WWW www = WWW.LoadFromCacheOrDownload(url, version);

                yield return www;

                GUIPatch.instance.AddPatchingCount();

                if (false == CheckDownLoad(www))
                {
                    continue;
                }

                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] 成功.");

                PlayerPrefs.SetInt(url, version);

                // 設定此資源已經下載
                m_NewElements[i].SetNeedDownLoadFromServer(false);

                // DownLoad下來而已,所以要主動把它釋放掉
                www.assetBundle.Unload(true);
            }
            else
            {
                break;
            }
        }
    }


    // 下載所有要新下載的資源(切成十段)
    static public IEnumerator DownloadNewResourceCoroutine3()
    {
        int segment = Mathf.CeilToInt(m_NewElements.Count / 10.0f);

        // Slice 2 covers indices [2*segment, 3*segment).
        for (int i = (2 * segment); i < ((2 + 1) * segment); i++)
        {
            if (m_NewElements.Count > i)
            {
                string url = m_NewElements[i].GetAssetPath();
                int version = m_NewElements[i].GetAssetVersionInt();
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] Version[" + version + "]");

                WWW www = WWW.LoadFromCacheOrDownload(url, version);

                yield return www;

                GUIPatch.instance.AddPatchingCount();

                if (false == CheckDownLoad(www))
                {
                    continue;
                }

                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] 成功.");

                PlayerPrefs.SetInt(url, version);

                // 設定此資源已經下載
                m_NewElements[i].SetNeedDownLoadFromServer(false);

                // DownLoad下來而已,所以要主動把它釋放掉
                www.assetBundle.Unload(true);
            }
            else
            {
                break;
            }
        }
    }


    // 下載所有要新下載的資源(切成十段)
    static public IEnumerator DownloadNewResourceCoroutine4()
    {
        int segment = Mathf.CeilToInt(m_NewElements.Count / 10.0f);

        // Slice 3 covers indices [3*segment, 4*segment).
        for (int i = (3 * segment); i < ((3 + 1) * segment); i++)
        {
            if (m_NewElements.Count > i)
            {
                string url = m_NewElements[i].GetAssetPath();
                int version = m_NewElements[i].GetAssetVersionInt();
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] Version[" + version + "]");

                WWW www = WWW.LoadFromCacheOrDownload(url, version);

                yield return www;

                GUIPatch.instance.AddPatchingCount();

                if (false == CheckDownLoad(www))
                {
                    continue;
                }

                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] 成功.");

                PlayerPrefs.SetInt(url, version);

                // 設定此資源已經下載
                m_NewElements[i].SetNeedDownLoadFromServer(false);

                // DownLoad下來而已,所以要主動把它釋放掉
                www.assetBundle.Unload(true);
            }
            else
            {
                break;
            }
        }
    }


    // 下載所有要新下載的資源(切成十段)
    static public IEnumerator DownloadNewResourceCoroutine5()
    {
        int segment = Mathf.CeilToInt(m_NewElements.Count / 10.0f);

        // Slice 4 covers indices [4*segment, 5*segment).
        for (int i = (4 * segment); i < ((4 + 1) * segment); i++)
        {
            if (m_NewElements.Count > i)
            {
                string url = m_NewElements[i].GetAssetPath();
                int version = m_NewElements[i].GetAssetVersionInt();
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] Version[" + version + "]");

                WWW www = WWW.LoadFromCacheOrDownload(url, version);

                yield return www;

                GUIPatch.instance.AddPatchingCount();

                if (false == CheckDownLoad(www))
                {
                    continue;
                }

                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] 成功.");

                PlayerPrefs.SetInt(url, version);

                // 設定此資源已經下載
                m_NewElements[i].SetNeedDownLoadFromServer(false);

                // DownLoad下來而已,所以要主動把它釋放掉
                www.assetBundle.Unload(true);
            }
            else
            {
                break;
            }
        }
    }


    // 下載所有要新下載的資源(切成十段)
    static public IEnumerator DownloadNewResourceCoroutine6()
    {
        int segment = Mathf.CeilToInt(m_NewElements.Count / 10.0f);

        // Slice 5 covers indices [5*segment, 6*segment).
        for (int i = (5 * segment); i < ((5 + 1) * segment); i++)
        {
            if (m_NewElements.Count > i)
            {
                string url = m_NewElements[i].GetAssetPath();
                int version = m_NewElements[i].GetAssetVersionInt();
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] Version[" + version + "]");

                WWW www = WWW.LoadFromCacheOrDownload(url, version);

                yield return www;

                GUIPatch.instance.AddPatchingCount();

                if (false == CheckDownLoad(www))
                {
                    continue;
                }

                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] 成功.");

                PlayerPrefs.SetInt(url, version);

                // 設定此資源已經下載
                m_NewElements[i].SetNeedDownLoadFromServer(false);

                // DownLoad下來而已,所以要主動把它釋放掉
                www.assetBundle.Unload(true);
            }
            else
            {
                break;
            }
        }
    }


    // 下載所有要新下載的資源(切成十段)
    static public IEnumerator DownloadNewResourceCoroutine7()
    {
        int segment = Mathf.CeilToInt(m_NewElements.Count / 10.0f);

        // Slice 6 covers indices [6*segment, 7*segment).
        for (int i = (6 * segment); i < ((6 + 1) * segment); i++)
        {
            if (m_NewElements.Count > i)
            {
                string url = m_NewElements[i].GetAssetPath();
                int version = m_NewElements[i].GetAssetVersionInt();
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] Version[" + version + "]");

                WWW www = WWW.LoadFromCacheOrDownload(url, version);

                yield return www;

                GUIPatch.instance.AddPatchingCount();

                if (false == CheckDownLoad(www))
                {
                    continue;
                }

                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] 成功.");

                PlayerPrefs.SetInt(url, version);

                // 設定此資源已經下載
                m_NewElements[i].SetNeedDownLoadFromServer(false);

                // DownLoad下來而已,所以要主動把它釋放掉
                www.assetBundle.Unload(true);
            }
            else
            {
                break;
            }
        }
    }


    // 下載所有要新下載的資源(切成十段)
    static public IEnumerator DownloadNewResourceCoroutine8()
    {
        int segment = Mathf.CeilToInt(m_NewElements.Count / 10.0f);

        // Slice 7 covers indices [7*segment, 8*segment); with 23 elements it ends early at index
        // 23.
        for (int i = (7 * segment); i < ((7 + 1) * segment); i++)
        {
            if (m_NewElements.Count > i)
            {
                string url = m_NewElements[i].GetAssetPath();
                int version = m_NewElements[i].GetAssetVersionInt();
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] Version[" + version + "]");

                WWW www = WWW.LoadFromCacheOrDownload(url, version);

                yield return www;

                GUIPatch.instance.AddPatchingCount();

                if (false == CheckDownLoad(www))
                {
                    continue;
                }

                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] 成功.");

                PlayerPrefs.SetInt(url, version);

                // 設定此資源已經下載
                m_NewElements[i].SetNeedDownLoadFromServer(false);

                // DownLoad下來而已,所以要主動把它釋放掉
                www.assetBundle.Unload(true);
            }
            else
            {
                break;
            }
        }
    }


    // 下載所有要新下載的資源(切成十段)
    static public IEnumerator DownloadNewResourceCoroutine9()
    {
        int segment = Mathf.CeilToInt(m_NewElements.Count / 10.0f);

        // Slice 8 covers indices [8*segment, 9*segment); with 23 elements it starts at 24 and
        // breaks on its first pass.
        for (int i = (8 * segment); i < ((8 + 1) * segment); i++)
        {
            if (m_NewElements.Count > i)
            {
                string url = m_NewElements[i].GetAssetPath();
                int version = m_NewElements[i].GetAssetVersionInt();
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] Version[" + version + "]");

                WWW www = WWW.LoadFromCacheOrDownload(url, version);

                yield return www;

                GUIPatch.instance.AddPatchingCount();

                if (false == CheckDownLoad(www))
                {
                    continue;
                }

                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] 成功.");

                PlayerPrefs.SetInt(url, version);

                // 設定此資源已經下載
                m_NewElements[i].SetNeedDownLoadFromServer(false);

                // DownLoad下來而已,所以要主動把它釋放掉
                www.assetBundle.Unload(true);
            }
            else
            {
                break;
            }
        }
    }


    // 下載所有要新下載的資源(切成十段)
    static public IEnumerator DownloadNewResourceCoroutine10()
    {
        int segment = Mathf.CeilToInt(m_NewElements.Count / 10.0f);

        // Slice 9, the last one, indices [9*segment, 10*segment); with ceil rounding 10*segment is
        // at least Count, so every element falls in one of the ten slices.
        for (int i = (9 * segment); i < ((9 + 1) * segment); i++)
        {
            // With 23 elements this slice starts at 27, so this check fails at once and the loop
            // breaks.
            if (m_NewElements.Count > i)
            {
                string url = m_NewElements[i].GetAssetPath();
                int version = m_NewElements[i].GetAssetVersionInt();
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] Version[" + version + "]");

                WWW www = WWW.LoadFromCacheOrDownload(url, version);

                yield return www;

                GUIPatch.instance.AddPatchingCount();

                if (false == CheckDownLoad(www))
                {
                    continue;
                }

                DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + url + "] 成功.");

                PlayerPrefs.SetInt(url, version);

                // 設定此資源已經下載
                m_NewElements[i].SetNeedDownLoadFromServer(false);

                // DownLoad下來而已,所以要主動把它釋放掉
                www.assetBundle.Unload(true);
            }
            else
            {
                break;
            }
        }
    }


	// 下載Sound

	static public IEnumerator DownloadNewResource_Sound()
	{
        // Gathers the sound assets into a new local list, separate from m_NewElements, and fetches
        // them one at a time, handling success and failure as the slice coroutines do.
        List<IAssetElement> NewElemts = new List<IAssetElement>();
		
		m_ResourceDB[ENUM_GameResourceType.Sound].GetNeedReDownLoadAsset(NewElemts);
		
        foreach (IAssetElement pAsset in NewElemts)
        {
            string URL = pAsset.GetAssetPath();
            int Version = pAsset.GetAssetVersionInt();
            DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + URL + "] Version[" + Version + "]");

            WWW www = WWW.LoadFromCacheOrDownload(URL, Version);

            yield return www;

            // Advances the shared progress bar once per attempt, as the slice coroutines do.
            GUIPatch.instance.AddPatchingCount();

            if (false == CheckDownLoad(www))
            {
                continue;
            }

            DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + URL + "] 成功.");

            // Same bookkeeping as the slices: the version is stored under the URL, the flag is
            // cleared and the bundle is unloaded.
            PlayerPrefs.SetInt(URL, Version);

            // 設定此資源已經下載
            pAsset.SetNeedDownLoadFromServer(false);

            // DownLoad下來而已,所以要主動把它釋放掉
            www.assetBundle.Unload(true);
        }
        
		
        // Yields true once every sound asset has been attempted.
        yield return true;
	}

	// 下載Texture

	static public IEnumerator DownloadNewResource_Texture()
	{
        List<IAssetElement> NewElemts = new List<IAssetElement>();
		
		// Texture assets come from the Texture database; the rest matches
		// DownloadNewResource_Sound.
		m_ResourceDB[ENUM_GameResourceType.Texture].GetNeedReDownLoadAsset(NewElemts);
		
        foreach (IAssetElement pAsset in NewElemts)
        {
            string URL = pAsset.GetAssetPath();
            int Version = pAsset.GetAssetVersionInt();
            DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + URL + "] Version[" + Version + "]");

            WWW www = WWW.LoadFromCacheOrDownload(URL, Version);

            yield return www;

            GUIPatch.instance.AddPatchingCount();

            if (false == CheckDownLoad(www))
            {
                continue;
            }

            DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + URL + "] 成功.");

            PlayerPrefs.SetInt(URL, Version);

            // 設定此資源已經下載
            pAsset.SetNeedDownLoadFromServer(false);

            // DownLoad下來而已,所以要主動把它釋放掉
            www.assetBundle.Unload(true);
        }
		
        yield return true;
	}
	
	// 下載Character

	static public IEnumerator DownloadNewResource_Character()
	{
        List<IAssetElement> NewElemts = new List<IAssetElement>();
		
		// Character assets come from the Character database; the loop matches the other per-type
		// downloads.
		m_ResourceDB[ENUM_GameResourceType.Character].GetNeedReDownLoadAsset(NewElemts);
		
        foreach (IAssetElement pAsset in NewElemts)
        {
            string URL = pAsset.GetAssetPath();
            int Version = pAsset.GetAssetVersionInt();
            DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + URL + "] Version[" + Version + "]");

            WWW www = WWW.LoadFromCacheOrDownload(URL, Version);

            yield return www;

            GUIPatch.instance.AddPatchingCount();

            if (false == CheckDownLoad(www))
            {
                continue;
            }

            DalvitixDebug.Log(MsgLv.ENUM_DBF, "更新[" + URL + "] 成功.");

            PlayerPrefs.SetInt(URL, Version);

            // 設定此資源已經下載
            pAsset.SetNeedDownLoadFromServer(false);

            // DownLoad下來而已,所以要主動把它釋放掉
            www.assetBundle.Unload(true);
        }
		
        yield return true;
	}
	
	
	
	
    static public bool CheckDownLoad(WWW www)
    {
        // The checks run in order: a null request, then an unfinished one, then a non-empty error
        // string. Only a finished request with no error passes.
        if (null == www)
        {
            Debug.LogError("傳入的資源是空的 ");
            return false;
        }

        // A WWW that a coroutine has yielded on is done, so this branch catches checks made before
        // completion.
        if (false == www.isDone)
        {
            Debug.LogError("下載URL[" + www.url + "]未完成");
            return false;
        }

        // A null or empty error string both count as success.
        if (www.isDone && (null != www.error && www.error.Length > 0))
        {
            Debug.LogError("下載URL[" + www.url + "]失敗" + " Error:" + www.error);
            return false;
        }

        return true;
    }



    static public T GetResource<T>(ENUM_GameResourceType emType, ResourceQuery Query) where T : IAssetElement
    {
        // A null query and an unregistered type both log a warning and return null.
        if (null == Query)
        {
            Debug.LogWarning("要查詢的條件是空的");
            return null;
        }

        // 檢查目前是否已經有此類型了
        if (false == m_ResourceDB.ContainsKey(emType))
        {
            Debug.LogWarning("要查詢的類型[" + emType + "]不存在");
            return null;
        }


        // The search is left to the type's own database, which decides how the query matches.
        IAssetElement a = m_ResourceDB[emType].GetResource(Query);

        if (null == a)
        {
            return null;
        }
        
        // The as cast gives null when the found element is not a T, so a type mismatch looks the
        // same as a missing resource.
        return a as T;
    }




    static public int GetPreLoadAssetSize(ENUM_GameResourceType emType)
    {
        // 檢查目前是否已經有此類型了
        if (false == m_ResourceDB.ContainsKey(emType))
        {
            Debug.LogWarning("要查詢的類型[" + emType + "]不存在");
            return 0;
        }

        // Unregistered types give 0; otherwise the count comes from the database itself.
        return m_ResourceDB[emType].GetPreLoadAssetSize();
    }

    static public Dictionary<ENUM_GameResourceType, IResourceDB> GetResourceDB()
    {
        // Returns the registry object itself, so changes made through it affect every later
        // lookup.
        return m_ResourceDB;
    }


    static public void ReleaseAssetBundle(ENUM_GameResourceType emType)
    {
        // 檢查目前是否已經有此類型了
        if (false == m_ResourceDB.ContainsKey(emType))
        {
            Debug.LogWarning("要查詢的類型[" + emType + "]不存在");
            return ;
        }

        // Reached only for a registered type; unknown ones log a warning and return above.
        m_ResourceDB[emType].ReleaseAssetBundle();

        return ;
    }

    static public void ReleaseAssetBundleAll()
    {
        // Releases five of the six registered types; Scene is not among them.
        ReleaseAssetBundle(ENUM_GameResourceType.DBF);
        ReleaseAssetBundle(ENUM_GameResourceType.Language);
        ReleaseAssetBundle(ENUM_GameResourceType.Sound);
        ReleaseAssetBundle(ENUM_GameResourceType.Texture);
        ReleaseAssetBundle(ENUM_GameResourceType.Character);
    }
}
