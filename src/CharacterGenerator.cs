/*
 * Looks up a character entry through ResourceMgr and returns its stored GameObject asset, loading
 * it from local Resources on first use. It does not instantiate, so every caller gets the same
 * shared object. An asset-bundle entry that has not been downloaded yet returns null, and
 * PreLoadCharacter treats that null as its cue to download.
 */
using UnityEngine;

public static class CharacterGenerator
{
    // 取得角色
    public static GameObject GetCharacter(string characterResourceName)
    {
        // 連資原名稱都沒有，則傳回空值
        if (characterResourceName == null || characterResourceName.Length == 0) return null;

        // 角色不存在在DB中，則傳回空值
        ICharacter pCharacter = ResourceMgr.GetResource<ICharacter>(
                                            ENUM_GameResourceType.Character,new ResourceQuery(characterResourceName));
        if (pCharacter == null)
        {
            Debug.LogWarning("資料庫中沒有[" + characterResourceName + "]料件");
            return null;
        }

        // 角色還沒載入時，本地資源先載入
        if (pCharacter.GetGameObjectAsset() == null)
        {
            ENUM_AssetLocation location = pCharacter.GetAssetLocation();
            switch (location)
            {
                case ENUM_AssetLocation.Resource:
                    // Called for its side effect: Resource_IsLoaded fills the cached asset through
                    // Resources.Load, and the result is checked again below.
                    pCharacter.Resource_IsLoaded();
                    break;
                case ENUM_AssetLocation.AssetBundle:
                    return null;
            }
        }

        GameObject character = pCharacter.GetGameObjectAsset();
        if (character == null)
        {
            Debug.LogWarning("資料庫中[" + characterResourceName + "]料件,無法產生Character");
            return null;
        }

        return character;
    }
}
