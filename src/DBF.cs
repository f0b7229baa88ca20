/*
 * Provides the game data table assets. DBFGenerator returns an instantiated copy of a loaded text
 * entry and frees the stored asset. The DBF types choose local Resources or asset-bundle storage.
 * DBFTextAsset_Resource builds its Resources path from the given name under the DBF folder.
 */
using UnityEngine;

public static class DBFGenerator
{
    public static TextAsset GetTextAsset(string DBFName)
    {
        if (DBFName == null || DBFName.Length == 0) return null;

        IDBFTextAsset pDBFTextAsset = ResourceMgr.GetResource<IDBFTextAsset>(
                                            ENUM_GameResourceType.DBF, new ResourceQuery(DBFName));
        // Unlike the language lookup, a missing or unloaded entry logs an error here; for a local
        // entry, IsLoaded may itself do the Resources load.
        if (pDBFTextAsset == null || !pDBFTextAsset.IsLoaded() )
        {
            Debug.LogError("無法載入遊戲資料庫["+DBFName+"]");
            return null ;
        }

        if (!pDBFTextAsset.IsLoaded())
        {
            return null;
        }

        // Returns a copy and releases the stored asset, so the next request for the same name has
        // to load the entry again.
        TextAsset text = pDBFTextAsset.CreateGameObjectFromAssetAndRelease() as TextAsset;
        if (text == null)
        {
            Debug.LogWarning("資料庫中[" + DBFName+ "]料件,無法產生TextAsset");
            return null;
        }

        return text;
    }
}

public class GameResourceType_DBF : IGameResourceType
{
	public ENUM_GameResourceType	emType = ENUM_GameResourceType.DBF ;
}

public abstract class IDBFTextAsset : TDataAsset<GameResourceType_DBF, TextAsset>
{
	protected IDBFTextAsset()
	{
	}

	public override string GetGameResourceName()
	{
		return "dbf";
	}
}

public class DBFTextAsset_AssetBundle : IDBFTextAsset
{
	public DBFTextAsset_AssetBundle()
	{
		m_emAssetLocation = ENUM_AssetLocation.AssetBundle;
        m_DebugClassName = "DBFTextAsset_AssetBundle";
	}
}

public class DBFTextAsset_Resource : IDBFTextAsset
{
	public DBFTextAsset_Resource()
	{
		m_emAssetLocation = ENUM_AssetLocation.Resource;
        m_DebugClassName = "DBFTextAsset_Resource";
	}

    /// <summary>
    /// Static, so it is computed from NowOperatorType on the first SetName call and then shared by
    /// every instance.
    /// </summary>
    private static string DBF_Path  = string.Empty;

    public override void SetName( string Name)
    {
        m_Name = Name;
        if (DBF_Path.Length == 0)
        {
            if (C_ResourceControl.NowOperatorType == "My" || C_ResourceControl.NowOperatorType == "TEST")
                DBF_Path = "DBF";
            else
                DBF_Path = "DBF_" + C_ResourceControl.NowOperatorType;
        }

        m_GameObjectAssetPath = "Assetbundles/DBF/" + m_Name;
    }
}
