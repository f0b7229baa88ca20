/*
 * Base for every loadable asset entry. It holds the loaded object and routes IsLoaded, Release and
 * SetName by the location each subclass constructor sets: local Resources or a downloaded asset
 * bundle. Local loading is lazy, since IsLoaded calls Resources.Load on first use and keeps the
 * result. Bundle loading reads from a static AssetBundleLoader that receives finished downloads
 * through AddDataToAssetBundleLoader. SetName must run before IsLoaded, because it sets the path
 * the local branch reads.
 */
using UnityEngine;
using System;

public class TDataAsset<D,T> : IAssetElement
    where D : IGameResourceType
    where T : UnityEngine.Object
{
    protected T m_GameObjectAsset = null;   // 存放回傳的元件

    protected string m_DebugClassName = "TDataAsset<T>";  // 用來除錯是哪種類別顯示

    // 資產包裹加載器
    protected static AssetBundleLoader   m_AssetBundleLoader = new AssetBundleLoader();

    /// <summary>
    /// Static fields of a generic class exist once per closed type, so this root and the bundle
    /// loader are shared by all entries with the same D and T.
    /// </summary>
    protected static string m_ResourceRoot = string.Empty;
    #region 回傳是否已經加載好，否則要加載
    public override bool IsLoaded()
    {
        switch( m_emAssetLocation)
        {
            case ENUM_AssetLocation.Resource     : return Resource_IsLoaded(); 
            case ENUM_AssetLocation.AssetBundle     : return AssetBundle_IsLoaded();
        }

        Debug.LogWarning(m_DebugClassName + ".IsLoaded:沒有針對[" + m_emAssetLocation + "]設計");
        return false;
    }
    #endregion

    #region 釋放
	public override void Release()
	{
        switch( m_emAssetLocation)
        {
            case ENUM_AssetLocation.Resource : Resource_Release() ; break;
            case ENUM_AssetLocation.AssetBundle : AssetBundle_Release() ; break;
            default:Debug.LogWarning(m_DebugClassName + ".IsLoaded:沒有針對[" + m_emAssetLocation + "]設計");		break;
        }
	}
	#endregion

	// 連遊戲物件也回傳
	public T 		GetGameObjectAsset()
	{
		return m_GameObjectAsset;
	}

	public override UnityEngine.Object CreateGameObjectFromAssetAndRelease()
	{
		// Instantiate makes a copy and Release then drops the stored original, so for a local
		// entry the next IsLoaded reloads it from Resources.
		if ( m_GameObjectAsset == null ) 
		{
			Debug.LogWarning(m_DebugClassName + ".CreateGameObjectAssetAndRelease:資源還沒有取得");
			return null;
		}
		UnityEngine.Object	pNewObj = GameObject.Instantiate( m_GameObjectAsset ) ;
		Release() ;
		return pNewObj ;
	}

    #region 設定名稱路徑
    public override void SetName(string Name)
    {
        switch(m_emAssetLocation)
        {
            case ENUM_AssetLocation.Resource: Resource_SetName(Name); break;
            case ENUM_AssetLocation.AssetBundle: AssetBundle_SetName(Name); break;
            default: Debug.LogWarning(m_DebugClassName + ".SetName:設定Name["+Name+"]沒有針對[" + m_emAssetLocation + "]設計"); break;
        }
    }

    protected void Resource_SetName(string Name)
    {
        m_Name = Name;
        // Example: with root "Assetbundles/Language/" and name "Client_EN", the path is
        // "Assetbundles/Language/Client_EN".
        m_GameObjectAssetPath = m_ResourceRoot + Name;
    }
    #endregion

    #region 資源從local端直接讀取時，是否已經加載好，沒有要加載
    public bool Resource_IsLoaded()
    {
        // Kept after the first success so Resources.Load runs once per load; a failed load returns
        // false and is tried again on the next call.
        if ( m_GameObjectAsset != null ) return true;
        m_GameObjectAsset = Resources.Load(m_GameObjectAssetPath) as T;
        if ( m_GameObjectAsset == null ) 
        {
            Debug.LogWarning(m_DebugClassName + "指定的料件不存在:" + m_GameObjectAssetPath);
            return false;
        }
        return true;
    }    
    #endregion
    #region 資源從local端直接讀取時，釋放
    protected void Resource_Release()
    {
        m_GameObjectAsset = null;
    }
    #endregion

    #region  資源從server端下載時，放入資產包裹加載器
    public static void AddDataToAssetBundleLoader(string name, WWW www)
    {
        m_AssetBundleLoader.AddNewData_ForDownLoadSuccess(name, www);
    }
    #endregion
    #region 資源從server端下載時，Name及路徑的設定
    protected void AssetBundle_SetName(string Name)
    {
        m_Name = Name;
        GetAssetBundleInfo_FromResourcePath(Name, m_DebugClassName, 0);
    }
    #endregion
    #region 資源從server端下載時，是否已經加載好，沒有要加載
    protected bool AssetBundle_IsLoaded()
    {
        if (!CheckAssetPath(m_DebugClassName)) return false;

        if (m_GameObjectAsset == null )
        {
            // Fetched from the shared loader only while nothing is stored, and a fetched object is
            // reused until AssetBundle_Release.
            m_GameObjectAsset = m_AssetBundleLoader.GetDownLoadT_ByIAssetElement<T>(this);
        }

        if (m_GameObjectAsset != null)
        {
            return true;
        }

        return false;
    }
    #endregion
    #region 資源從server端下載時，釋放

    protected void AssetBundle_Release()
    {
        m_GameObjectAsset = null;
        // Also asks the shared loader to release its data for this entry's name.
        m_AssetBundleLoader.ReleaseAsset(GetName());
    }

    public void SetGameObjectAsset(UnityEngine.Object myObject)
    {
        // The as-cast stores null when the object is not a T.
        m_GameObjectAsset = myObject as T;
    }

    public void DestroyGameObjectAsset()
    {
        switch (m_emAssetLocation)
        {
            case ENUM_AssetLocation.Resource:
                // Assets loaded through Resources are only dereferenced below, not destroyed.
                break;
            case ENUM_AssetLocation.AssetBundle:
                // Passing true lets DestroyImmediate destroy the asset object itself, so any other
                // reference to it becomes invalid.
                UnityEngine.Object.DestroyImmediate(m_GameObjectAsset, true);
                break;
        }

        m_GameObjectAsset = null;
    }

    #endregion
}
