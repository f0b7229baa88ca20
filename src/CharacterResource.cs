/*
 * Declares the character asset types. Both subclasses use TDataAsset's loading logic and differ
 * only in where the GameObject comes from: local Resources or a downloaded asset bundle.
 */
using UnityEngine;            

public class GameResourceType_Character : IGameResourceType
{
    public ENUM_GameResourceType emType = ENUM_GameResourceType.Character;
}

public abstract class ICharacter : TDataAsset<GameResourceType_Character, GameObject>
{
    protected ICharacter()
    {
    }

    public override string GetGameResourceName()
    {
        return "character";
    }
}

public class Character_AssetBundle : ICharacter
{
    public Character_AssetBundle()
    {
        m_emAssetLocation = ENUM_AssetLocation.AssetBundle;
        m_DebugClassName = "Character_AssetBundle";
    }
}

public class Character_Resource : ICharacter
{
    public Character_Resource()
    {
        m_emAssetLocation = ENUM_AssetLocation.Resource;
        m_DebugClassName = "Character_Resource";
        // m_ResourceRoot is static on the shared base type, so this sets the root Resource_SetName
        // uses for character paths.
        m_ResourceRoot = "Assetbundles/Character/";
    }
}
