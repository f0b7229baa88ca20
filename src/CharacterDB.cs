/*
 * Builds the character resource table. InitDB reads the packing flag and pack version for
 * character resources. It then creates an ICharacter entry for each usable name in
 * m_CharacterResourceNames, and CreateResource picks a local-resource or an asset-bundle
 * implementation for it. Entries are keyed by resource name in m_DB, and CharacterGenerator and
 * CharacterResourceManager later query them through ResourceMgr. ReleaseAssetBundle frees the
 * loaded objects of asset-bundle entries but keeps the entries in the table.
 */
using UnityEngine;

public class CharacterDB : TResourceDB<ICharacter>
{
    /// <summary>
    /// Public and static so that CharacterResourceManager can walk it. The unload methods select
    /// names by their first two characters, so each name must keep its "A_" or "B_" prefix to be
    /// reached by them.
    /// </summary>
    public static string[] m_CharacterResourceNames =
                                                    {
                                                         "A_1000000_Swordman"
                                                        ,"A_1002000_Gladiator"
                                                        ,"A_1004000_Berserker"
                                                        ,"A_1005000_Paladin"
                                                        ,"A_2000000_Assassin"
                                                        ,"A_2003000_Hunter"
                                                        ,"A_2004000_Ranger"
                                                        ,"A_2005000_Juggler"
                                                        ,"A_3002000_Cleric"
                                                        ,"A_3003000_Archmage"
                                                        ,"A_3004000_Necromancer"
                                                        ,"A_4000000_Thief"
                                                        ,"A_4001000_Vendetta"                                                                                                                                                                    
                                                        ,"B_1000000_Swordman"
                                                        ,"B_1002000_Gladiator"
                                                        ,"B_1004000_Berserker"
                                                        ,"B_1005000_Paladin"
                                                        ,"B_2000000_Assassin"
                                                        ,"B_2003000_Hunter"
                                                        ,"B_2004000_Ranger"
                                                        ,"B_2005000_Juggler"
                                                        ,"B_3002000_Cleric"
                                                        ,"B_3003000_Archmage"
                                                        ,"B_3004000_Necromancer"
                                                        ,"B_4000000_Thief"
                                                        ,"B_4001000_Vendetta"
                                                        ,"B_0000000_VistorEmploy"

                                                        ,"B_8000000_TouristMan"
                                                        ,"B_8001000_TouristWoman"

                                                        ,"B_9000000_HammerTalpa"
                                                    };
	/// <summary>
	/// Filled by PackingInfoMgr in InitDB and passed to every CreateResource call, so AddResource
	/// depends on InitDB having set them first.
	/// </summary>
	private bool	m_bInResource ;
	private int		m_ResourcePackTime ;	

    public override bool InitDB(ENUM_ResourceType RType)
    {
        // 如果無法初始化,就回去
        if ( !base.InitDB(RType) ) return false;

		// 依照資源型態取得 是否要歸包 及 全部的版號
		PackingInfoMgr.GetNowPackingInfo( ENUM_GameResourceType.Character, ref m_bInResource, ref m_ResourcePackTime) ;

        // Entries are created in array order, and a name that fails to create is only logged and
        // skipped.
        for ( int i=0 ; i<m_CharacterResourceNames.Length ; i ++)
        {
            AddResource (RType, m_CharacterResourceNames[i]);
        }

        return true;
    }

    public override void ResetDB()
    {
        base.ResetDB ();
    }

    private void AddResource ( ENUM_ResourceType RType, string characterResourceName )
    {
        // Empty names and the literal text "null" are rejected, so placeholder names never reach
        // CreateResource.
        if ( characterResourceName == null || characterResourceName.Length == 0 || characterResourceName == "null" ) return;
        // A repeated name keeps the first entry instead of letting Dictionary.Add throw.
        if ( m_DB.ContainsKey( characterResourceName ) ) return;

        // CreateResource chooses Character_Resource or Character_AssetBundle from RType and the
        // packing info, and a null result leaves the name out of the table.
        ICharacter cr = CreateResource<ICharacter, Character_Resource, Character_AssetBundle>(RType, m_bInResource, m_ResourcePackTime, characterResourceName) ;
        if ( cr != null )
        {
            m_DB.Add(characterResourceName, cr);
		}
		else
		{
			Debug.LogWarning( "CharacterDB:無法將[ "+characterResourceName+"]加入資源庫" ) ;
		}
    }

	public override void ReleaseAssetBundle ()
	{
		foreach(ICharacter pAsset in m_DB.Values)
        {
			// Only asset-bundle entries are released here, and local-resource entries keep their
			// loaded object.
			if(pAsset.GetAssetLocation() == ENUM_AssetLocation.AssetBundle)
			{
				pAsset.Release();
			}
		}
	}
}
