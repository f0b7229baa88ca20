/*
 * Builds the data-table resource table from GameDataDB.DBInfos with the DBF packing info, adding
 * one entry for each file name that is not empty. Asset-bundle entries are marked as not needing a
 * server download. ReleaseAssetBundle logs each asset-bundle entry and releases it.
 */
using UnityEngine;


public class DBFTextAssetDB : TResourceDB< IDBFTextAsset >
{
	private bool	m_bInResource ;
	private int		m_ResourcePackTime ;

    public override bool InitDB(ENUM_ResourceType RType)
    {
        // 如果無法初始化,就回去
        if ( !base.InitDB(RType) ) return false;

		// 依照資源型態取得 是否要歸包 及 全部的版號
		PackingInfoMgr.GetNowPackingInfo( ENUM_GameResourceType.DBF, ref m_bInResource, ref m_ResourcePackTime) ;
				
        foreach ( S_GameDBInfo fileInfo in GameDataDB.DBInfos)
        {
            if ( fileInfo.FileName == null || fileInfo.FileName.Length == 0 )
                continue;

            // File names in DBInfos must be unique, because m_DB.Add throws on a key it already
            // holds.
            IDBFTextAsset dbfAsset = CreateResource<IDBFTextAsset, DBFTextAsset_Resource, DBFTextAsset_AssetBundle>(RType, m_bInResource, m_ResourcePackTime, fileInfo.FileName) ;
            if ( dbfAsset != null )
            {
                // The as-cast is non-null only for the asset-bundle subclass, so local entries
                // skip this flag.
                if ((dbfAsset as DBFTextAsset_AssetBundle) != null)
                {
                    dbfAsset.SetNeedDownLoadFromServer(false);
                }

                m_DB.Add(fileInfo.FileName, dbfAsset);
            }
			else
			{
				Debug.LogWarning("DBFTextAssetDB:無法將["+fileInfo.FileName+"]加入資源庫");
			}
        }
        return true;
    }

    public override void ResetDB()
    {
        base.ResetDB();
    }

    public override void ReleaseAssetBundle()
    {
        foreach (IAssetElement pAsset in m_DB.Values)
        {
            if (pAsset.GetAssetLocation() == ENUM_AssetLocation.AssetBundle)
            {
                DalvitixDebug.Log(MsgLv.ENUM_DBF, "Release dbf assetbundle: " + pAsset.GetName());
                pAsset.Release();
            }
        }
    }
};
