/*
 * Defines sound entries as AudioClip assets, stored locally under the sound folder or in asset
 * bundles.
 */
using UnityEngine;
public class GameResourceType_Sound : IGameResourceType
{
	public ENUM_GameResourceType	emType = ENUM_GameResourceType.Sound ;
}
public abstract class ISoundClip : TDataAsset<GameResourceType_Sound, AudioClip>
{
	protected ISoundClip()
	{

	}

    public override string GetGameResourceName()
    {
        return "sound";
    }

    /// <summary>
    /// Returns the stored clip itself, without instantiating or releasing it, so it stays loaded
    /// and every caller shares that one clip.
    /// </summary>
    public override Object CreateGameObjectFromAssetAndRelease()
    {
        return GetGameObjectAsset();
    }
}

public  class SoundClip_AssetBundle : ISoundClip
{
    public SoundClip_AssetBundle()
    {
        m_emAssetLocation = ENUM_AssetLocation.AssetBundle;
        m_DebugClassName = "SoundClip_AssetBundle";
    }
}

public  class SoundClip_Resource : ISoundClip
{
    public SoundClip_Resource()
    {
        m_emAssetLocation = ENUM_AssetLocation.Resource;
        m_DebugClassName = "SoundClip_Resource";
        m_ResourceRoot = "Assetbundles/Sound/";
    }
}
