/*
 * Loads and unloads character assets. PreLoadCharacter is a coroutine that first tries
 * CharacterGenerator, and downloads the entry's asset bundle only when that returns null. It
 * stores the bundle's main asset on the ICharacter and hands it to the callback, with guid and
 * param passed back unchanged. The unload methods drop cached assets by name and take their names
 * from CharacterDB by prefix.
 */
using System.Collections;
using UnityEngine;

public class CharacterResourceManager : MonoBehaviour
{
	public delegate void CharacterLoaded(string characterResourceName, GameObject characterResource, int guid, int param);


    // Use this for initialization
    private void Start()
    {
    }

    // 下載Character
    public IEnumerator PreLoadCharacter(string characterResourceName, CharacterLoaded callback, int guid, int param)
    {
        GameObject characterResource = null;

        characterResource = CharacterGenerator.GetCharacter(characterResourceName);

        if(characterResource != null)
        {
            // When the asset is already available, the callback runs during the coroutine's first
            // step and no download starts.
            callback(characterResourceName, characterResource,guid,param);
            yield break;
        }

        ICharacter characterAsset = ResourceMgr.GetResource<ICharacter>(
                                            ENUM_GameResourceType.Character, new ResourceQuery(characterResourceName));
        // A missing entry or a download error ends the coroutine without calling the callback.
        if ( characterAsset == null )
        {
            Debug.LogWarning("資料庫中沒有[" + characterResourceName + "]料件");
            yield break;
        }

        // Unity caches bundles by path and version, so a changed GetAssetVersionInt downloads the
        // bundle again and an unchanged one reuses the cache.
        WWW getServerAsset = WWW.LoadFromCacheOrDownload(characterAsset.GetAssetPath(), characterAsset.GetAssetVersionInt());

        yield return getServerAsset;

        #region 資料下載錯誤
        if (!string.IsNullOrEmpty(getServerAsset.error))
        {
                DalvitixDebug.Log(MsgLv.ENUM_DBF, getServerAsset.error);
                getServerAsset.Dispose();
                yield break;
        }
        #endregion

        // Storing the main asset on the entry lets later CharacterGenerator calls return it
        // without another download.
        characterAsset.SetGameObjectAsset(getServerAsset.assetBundle.mainAsset);
        callback(characterResourceName, getServerAsset.assetBundle.mainAsset as GameObject,guid,param);

        // Unload(false) frees the bundle but keeps the main asset that was already loaded, so the
        // stored object stays usable.
        getServerAsset.assetBundle.Unload(false);
        getServerAsset.Dispose();
    }
    public void UnLoadCharacter(string characterResourceName)
    {
        GameObject character = CharacterGenerator.GetCharacter(characterResourceName);

        if (character == null)
        {
            return;
        }

        ICharacter characterAsset = ResourceMgr.GetResource<ICharacter>(
                                    ENUM_GameResourceType.Character, new ResourceQuery(characterResourceName));
        if (characterAsset == null)
        {
            return;
        }

        characterAsset.DestroyGameObjectAsset();
    }


    // 将所有使用于战场上的角色变成方法并单独处理
    public void UnLoadCombatCharacter()
    {
        for (int i = 0; i < CharacterDB.m_CharacterResourceNames.Length; i++)
        {
            // Substring(0, 2) needs at least two characters, which every name in the array has.
            if (CharacterDB.m_CharacterResourceNames[i].Substring(0,2) == "A_")
            {
                UnLoadCharacter(CharacterDB.m_CharacterResourceNames[i]);
            }
        }
    }
    // 将所有使用InManagerController,InGallyController,MessageInManagerController的角色变成方法并单独处理
    public void UnLoadManageCharacter()
    {
        for (int i = 0; i < CharacterDB.m_CharacterResourceNames.Length; i++)
        {
            if (CharacterDB.m_CharacterResourceNames[i].Substring(0,2) == "B_")
            {
                UnLoadCharacter(CharacterDB.m_CharacterResourceNames[i]);
            }
        }
    }
}
