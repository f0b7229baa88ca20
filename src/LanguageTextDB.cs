/*
 * Registers two language tables, Client_TC and Client_EN, using the language packing info read in
 * InitDB. Asset-bundle entries are marked as not needing a server download. AddResource skips
 * empty, "null" and repeated names, and ReleaseAssetBundle releases only asset-bundle entries.
 */
using UnityEngine;


public class LanguageTextDB : TResourceDB< ILanguageText >
{
	private bool	m_bInResource ;
	private int		m_ResourcePackTime ;

    public override bool InitDB(ENUM_ResourceType RType)
    {
        // 如果無法初始化,就回去
        if ( !base.InitDB(RType) ) return false;

		// 依照資源型態取得 是否要歸包 及 全部的版號
		PackingInfoMgr.GetNowPackingInfo( ENUM_GameResourceType.Language, ref m_bInResource, ref m_ResourcePackTime) ;

        // These names become the dictionary keys, so they are the exact names
        // LanguageTextGenerator.GetText must be given.
        AddResource(RType, "Client_TC");
        AddResource(RType, "Client_EN");
        return true;
    }

    public override void ResetDB()
    {
        base.ResetDB();
    }
    
    private void AddResource(ENUM_ResourceType RType, string LanguageName)
    {
        // 語言名稱是空字串就不加入
        if ( LanguageName == null || LanguageName.Length == 0 || LanguageName == "null" ) return;
        // 已經存在DB就不再加入
        if ( m_DB.ContainsKey(LanguageName) ) return;

        // Uses the packing fields directly, so InitDB must set them before any AddResource call.
        ILanguageText laguageAsset = CreateResource<ILanguageText, LanguageText_Resource, LanguageText_AssetBundle>(RType, m_bInResource, m_ResourcePackTime, LanguageName) ;
        if ( laguageAsset != null )
        {
            if ( (laguageAsset as LanguageText_AssetBundle) != null)
            {
                laguageAsset.SetNeedDownLoadFromServer(false);
            }

            m_DB.Add(LanguageName, laguageAsset);
        }
		else
		{
			Debug.LogWarning("LanguageTextDB:無法將["+LanguageName+"]加入資源庫");
		}
    }

	public override void ReleaseAssetBundle ()
	{
		foreach(ILanguageText pAsset in m_DB.Values)
        {
            if ( pAsset.GetAssetLocation() == ENUM_AssetLocation.AssetBundle )
            {
                pAsset.Release() ;				
			}
		}
	}
};
