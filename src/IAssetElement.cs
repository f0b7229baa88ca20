/*
 * Base for asset entries. It holds the name, web path, version and download flag, and subclasses
 * override the virtual members, whose defaults only log a warning.
 * GetAssetBundleInfo_FromResourcePath builds the bundle file name and looks up its path and
 * version from ResourceWebPathMgr. It then compares that version with the one stored in
 * PlayerPrefs to decide whether the asset must be fetched from the server.
 */
using System;
using UnityEngine;

public class IAssetElement
{
    protected string        m_Name;
    protected string m_GameObjectAssetPath;
    protected int m_GameObjectAssetVersion;
    protected bool m_bDownLoadFromServer;
    protected ENUM_AssetLocation m_emAssetLocation;

	public IAssetElement()
	{
	}

    virtual public void SetName(string Name)
    {
        Debug.LogWarning("IAssetElement的子類型沒有實作SetName");
    }
    virtual public string GetGameResourceName()
    {
        Debug.LogWarning("IAssetElement的子類型沒有實作GetGameResourceName");
        return string.Empty;
    }
    virtual public bool IsLoaded()
    {
        Debug.LogWarning("IAssetElement的子類型沒有實作IsLoaded");
        return false;
    }

    virtual public UnityEngine.Object CreateGameObjectFromAssetAndRelease()
    {
        Debug.LogWarning("IAssetElement的子類型沒有實作CreateGameObjectFromAssetAndRelease");
        return null;
    }

	//Free Resource
	virtual public void Release()
	{
		Debug.LogWarning("IAssetElement的子類型沒有實作Release");
	}

    public string GetName()
    {
        return m_Name;
    }

    public int GetAssetVersionInt()
    {
        return m_GameObjectAssetVersion;
    }
    public string GetAssetPath()
    {
        return m_GameObjectAssetPath;
    }
    virtual public ENUM_AssetLocation GetAssetLocation()
    {
        return m_emAssetLocation;
    }

    public bool NeedDownLoadFromServer()
    {
        return m_bDownLoadFromServer;
    }
    public void SetNeedDownLoadFromServer(bool bValue)
    {
        m_bDownLoadFromServer = bValue;
    }
    protected void GetAssetBundleInfo_FromResourcePath(string Name, string DebugInfo, int Type = 0)
    {
        // Names are lowercased and given an extension by Type. "Hero" with Type 0 becomes
        // "hero.assetbundle", and any other Type gives "hero.unity3d".
        Name = Name.ToLower();
        if (Type == 0)
        {
            Name += ".assetbundle";
        }
        else
        {
            Name += ".unity3d";
        }
        string GameResourceName     = GetGameResourceName();
        m_GameObjectAssetPath       = ResourceWebPathMgr.GetPath(GameResourceName, Name);
        m_GameObjectAssetVersion    = ResourceWebPathMgr.GetVersionInt(GameResourceName, Name);
        if (m_GameObjectAssetPath == null || m_GameObjectAssetPath.Length == 0)
        {
            Debug.LogWarning("在" + DebugInfo +"中無法取得[" + Name + "]在ResourceWebPathMgr資源[" + GameResourceName + "]中對應的目錄");
        }

        // This runs after the path is set, because the stored version is keyed by that path.
        CheckReloadFromServer();
    }

    protected bool CheckAssetPath(string DebugInfo)
    {
        if (m_GameObjectAssetPath == null || m_GameObjectAssetPath.Length == 0)
        {
            Debug.LogWarning(DebugInfo + ".IsLoad->資源[" + m_Name + "]沒有對應的網路位址");
            return false;
        }
        return true;
    }
    private void CheckReloadFromServer()
    {
        // The locally stored version is keyed by asset path and defaults to 0 when none was saved.
        int Version = PlayerPrefs.GetInt(this.m_GameObjectAssetPath, 0);
        // A stored 2 against a required 3 logs and flags a re-download, and a stored 0 flags
        // without logging. An equal or higher stored value leaves the flag as it was, since it is
        // never cleared here.
        if (Version < this.m_GameObjectAssetVersion)
        {
            if (Version > 0)
            {
                Debug.Log("資源[" + this.m_GameObjectAssetPath + "]需重新下載version[" + m_GameObjectAssetVersion + "]");
            }
            
            SetNeedDownLoadFromServer(true);
        }
    }
}
