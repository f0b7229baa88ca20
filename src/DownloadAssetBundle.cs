using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Download state for one name. bFaild and bSuccess both start false while the WWW is in flight,
/// and GetDownLoad sets one of them once the WWW is done.
/// </summary>
public class DownLoadData
{
	public WWW					www;
	public bool					bFaild;
	public bool					bSuccess;
	public UnityEngine.AssetBundle	theAssetBundle;
}
public class AssetBundleLoader
{
	private const int LoadMode = 1;
	/// <summary>
	/// Keyed by asset name. An entry exists from the moment a download starts, so its presence
	/// alone does not mean the bundle is ready.
	/// </summary>
	Dictionary<string, DownLoadData> m_DownLoads = new Dictionary<string, DownLoadData>();

	#region 下載

	public IEnumerator DoDownLoad_UnityCache(string Name, string URL, int Version, DownLoadData pLoadData)
	{
		if (m_DownLoads.ContainsKey(Name))
		{
			Debug.LogWarning("DoDownLoad_UnityCache:重複下載[" + Name + "]");
			yield break;
		}
		string Msg = string.Format("取回下載資源 Name[{0}] Path[{1}] Version[{2}]", Name, URL, Version);
		Debug.Log(Msg);
		DownLoadData tempData	= new DownLoadData();	//加載內容為空，暫存此資料
		tempData.bFaild			= false;
		tempData.bSuccess		= false;
		m_DownLoads.Add(Name, tempData);

		// pLoadData now refers to the same object as tempData, so the WWW assigned next is the one
		// yielded below.
		pLoadData	= m_DownLoads[Name];
		// Unity's cache is keyed by URL and version, so a higher Version forces a new download
		// while an equal one can be served from the cache.
		pLoadData.www = WWW.LoadFromCacheOrDownload(URL, Version);
		yield return tempData.www;					//開始下載

		Debug.Log(Msg+"完成");
	}

	//AB不更新
	public IEnumerator DoDownLoad_WWW(string Name, string URL, int Version, DownLoadData pLoadData)
	{
		if (m_DownLoads.ContainsKey(Name))
		{
			Debug.LogWarning("DoDownLoad_UnityCache:重複下載[" + Name + "]");
			yield break;
		}

		// The version is added as a query string so each version is a distinct URL. For example,
		// "x.assetbundle" with Version 3 becomes "x.assetbundle?3".
		URL = URL + "?" + Version.ToString();
		string Msg = string.Format("增加下載資源 Name[{0}] Path[{1}]", Name, URL);
		Debug.Log(Msg);
		DownLoadData tempData	= new DownLoadData();	//加載內容為空，暫存此資料
		tempData.bFaild			= false;
		tempData.bSuccess		= false;
		m_DownLoads.Add(Name, tempData);

		pLoadData	= m_DownLoads[Name];
		pLoadData.www = new WWW(URL);
		yield return tempData.www;					//開始下載

		DalvitixDebug.Log(MsgLv.ENUM_DBF, Msg + "完成");
	}
	/// <summary>
	/// Registers an already finished WWW as a success. Dictionary.Add throws if the name is already
	/// tracked.
	/// </summary>
	public void AddNewData_ForDownLoadSuccess(string Name, WWW www)
	{
		DalvitixDebug.Log(MsgLv.ENUM_DBF, "新增成功下載[" + Name + "] From[" + www.url + "]");
		DownLoadData newSuccess	= new DownLoadData();
		newSuccess.bFaild		= false;
		newSuccess.bSuccess		= true;
		newSuccess.www			= www;
		newSuccess.theAssetBundle = www.assetBundle;

		m_DownLoads.Add(Name, newSuccess);
	}

	public AssetBundle GetDownLoad(string Name, string URL, int Version)
	{
		DownLoadData pLoadData = null;
		if (m_DownLoads.ContainsKey(Name))
		{
			pLoadData = m_DownLoads[Name];
		}
		else
		{
			//不存在，則產生一個下載，但回Null表示還要重取
			Project2App.instance.DownloadAssertBundle(this, Name, URL, Version, pLoadData);	//Coroutine加載
		}


		// pLoadData stays null when the download was only just requested, so the caller gets null
		// and must ask again later.
		if (pLoadData == null)	//表示還沒下載完成
		{
			return null;
		}

		if (pLoadData.bFaild)
		{
			return null;
		}
		if (pLoadData.bSuccess)	//直接回傳
		{
            return pLoadData.theAssetBundle;
		}




		//檢查 WWW
		if (pLoadData.www.isDone == false)	//表示還沒下載完成
		{
			return null;
		}
		// Once the WWW is done, a null bundle marks the entry as failed for good, so later polls
		// return null without checking again. The error is logged only when the WWW reports one.
		if (pLoadData.www.assetBundle == null)
		{
			if (pLoadData.www.error != null && pLoadData.www.error.Length > 0)
			{
				Debug.LogWarning("下載[" + URL + "]失敗,原因:" + pLoadData.www.error);
			}
			
			pLoadData.bFaild = true;
		}
		else
        {
            // From here on, bSuccess makes later polls return the stored bundle at the top of the
            // method.
            pLoadData.theAssetBundle = pLoadData.www.assetBundle;
            if (!pLoadData.bSuccess)
            {
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "下載[" + URL + "] 成功.");
                pLoadData.bSuccess = true;
            }
        }
		
		return pLoadData.theAssetBundle;
	}

	//由 Asset中取回東西
	public AssetBundle GetDownLoad_ByIAssetElement(IAssetElement AssetElemt)
	{
        return GetDownLoad(AssetElemt.GetName(), AssetElemt.GetAssetPath(), AssetElemt.GetAssetVersionInt());
	}

    //由IAssetElement Request 一個物件
    public T GetDownLoadT_ByIAssetElement<T>(IAssetElement AssetElemt)  where T : UnityEngine.Object
    {
        AssetBundle bundle = this.GetDownLoad_ByIAssetElement(AssetElemt);

        if (bundle == null)
        {
            return null;
        }

        // Only the bundle's main asset is checked. A bundle whose main asset is another type
        // yields null, just like one that is still loading.
        if (bundle.mainAsset is T)
        {
            return bundle.mainAsset as T;
        }

        return null;
    }
    //由IAssetElement 取得場景
    public bool GetDownLoadScene_ByIAssetElement(IAssetElement AssetElemt)
    {
        AssetBundle bundle = this.GetDownLoad_ByIAssetElement(AssetElemt);
        // Returns true as soon as the bundle is loaded. Loading the scene itself is left to the
        // caller.
        if (bundle != null)
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// Returns null for an unknown name. The returned WWW may still be in progress.
	/// </summary>
	public WWW GetWWW(string Name)
	{
		if (m_DownLoads.ContainsKey(Name) == false)
		{
			return null;
		}
		
		DownLoadData LoadData = m_DownLoads[Name];
		return LoadData.www;
	}

	public void ReleaseAsset(string Name)
	{
		if (m_DownLoads.ContainsKey(Name) == false)
		{
			return;
		}
		
		DownLoadData LoadData = m_DownLoads[Name];
		if (LoadData.theAssetBundle != null)
		{
			// Unload(false) frees the bundle but keeps objects already loaded from it alive.
			LoadData.theAssetBundle.Unload(false);
			LoadData.theAssetBundle = null;
		}

		LoadData.www.Dispose();
        // Removing the entry lets a later GetDownLoad for the same name start a new download.
        m_DownLoads.Remove(Name);
	}

    #endregion
}
