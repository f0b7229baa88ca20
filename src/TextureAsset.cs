/*
 * Defines texture assets. ITexture ties the texture resource type to Unity's Texture and names
 * itself "texture", and its two subclasses record whether an asset is in an asset bundle or in
 * Resources under the Assetbundles/Texture/ root.
 */
using UnityEngine;

public class GameResourceType_Texture : IGameResourceType
{
	public ENUM_GameResourceType emType = ENUM_GameResourceType.Texture;
}

public abstract class ITexture : TDataAsset<GameResourceType_Texture, Texture>
{
	protected ITexture()
	{
	}

	public override string GetGameResourceName()
	{
		return "texture";
	}
}

public class Texture_AssetBundle : ITexture
{
	public Texture_AssetBundle()
	{
		m_emAssetLocation = ENUM_AssetLocation.AssetBundle;
		m_DebugClassName = "Texture_AssetBundle";
	}
}

public class Texture_Resource : ITexture
{
	public Texture_Resource()
	{
		m_emAssetLocation = ENUM_AssetLocation.Resource;
		m_DebugClassName = "Texture_Resource";
		m_ResourceRoot = "Assetbundles/Texture/";
	}
}
