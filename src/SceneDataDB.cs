/*
 * Registers a fixed list of scene names, using the scene packing info read in InitDB. Each scene
 * is added with ENUM_ResourceType.Developer whatever RType InitDB received. CreateResource's
 * choice between a local and an asset-bundle scene entry therefore does not depend on the caller's
 * type.
 */
using UnityEngine;

public class SceneDataDB : TResourceDB<ISceneData>
{
	private bool	m_bInResource ;
	private int		m_ResourcePackTime ;

    public override bool InitDB(ENUM_ResourceType RType)
    {
        // 如果無法初始化,就回去
        if ( !base.InitDB(RType) ) return false;
		
		// 依照資源型態取得 是否要歸包 及 全部的版號
		PackingInfoMgr.GetNowPackingInfo( ENUM_GameResourceType.Scene, ref m_bInResource, ref m_ResourcePackTime) ;
				
        // These names are the dictionary keys, so DownLoadScene must be called with exactly these
        // names.
        AddResource(ENUM_ResourceType.Developer, "Start");
        AddResource(ENUM_ResourceType.Developer, "Loading");
        AddResource(ENUM_ResourceType.Developer, "Login");
        AddResource(ENUM_ResourceType.Developer, "Main");
        AddResource(ENUM_ResourceType.Developer, "Disconnect");
        AddResource(ENUM_ResourceType.Developer, "Fight");
        AddResource(ENUM_ResourceType.Developer, "Transfer");
               
        return true;
    }

    private void AddResource(ENUM_ResourceType RType, string SceneName)
    {
        // 場景名稱是空的就不記錄
        if ( SceneName == null || SceneName.Length == 0 ) return;
        // 已經存在DB就不再加入
        if ( m_DB.ContainsKey(SceneName)) return;

        ISceneData sdAsset = CreateResource<ISceneData, SceneData_Resource, SceneData_AssetBundle>(RType, m_bInResource, m_ResourcePackTime, SceneName) ;
        if ( sdAsset != null )
        {
            m_DB.Add(SceneName, sdAsset);
        }
		else
		{
			Debug.LogWarning("SceneDataDB:無法將["+SceneName+"]加入資源庫");
		}
    }

	public override void ReleaseAssetBundle ()
	{
		foreach(ISceneData pAsset in m_DB.Values)
        {
			if(pAsset.GetAssetLocation() == ENUM_AssetLocation.AssetBundle)
			{
				pAsset.Release();
			}
		}
	}
}
