/*
 * Registers one ITexture per name in m_TextureNames, built by CreateResource from the resource
 * type and the texture packing info read at init. ReleaseAssetBundle then releases only the
 * textures located in asset bundles.
 */
using UnityEngine;

public class TextureDB : TResourceDB<ITexture>
{
	public static string[] m_TextureNames = { "Icon_13990", "Icon_14001" };

	private bool m_bInResource;
	private int m_ResourcePackTime;

	public override bool InitDB(ENUM_ResourceType RType)
	{
		if (!base.InitDB(RType)) return false;

		PackingInfoMgr.GetNowPackingInfo(ENUM_GameResourceType.Texture, ref m_bInResource, ref m_ResourcePackTime);

		foreach (string textureName in m_TextureNames)
		{
			// Names already in m_DB are left as they are, so InitDB can run twice without
			// Dictionary.Add throwing on a duplicate key.
			if (m_DB.ContainsKey(textureName)) continue;
			m_DB.Add(textureName, CreateResource<ITexture, Texture_Resource, Texture_AssetBundle>(RType, m_bInResource, m_ResourcePackTime, textureName));
		}
		return true;
	}

	public override void ReleaseAssetBundle()
	{
		foreach (ITexture pAsset in m_DB.Values)
		{
			if (pAsset.GetAssetLocation() == ENUM_AssetLocation.AssetBundle)
			{
				pAsset.Release();
			}
		}
	}
}
