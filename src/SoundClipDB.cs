/*
 * Registers one ISoundClip per name in m_SoundNames, built by CreateResource from the resource
 * type and the sound packing info read at init. ReleaseAssetBundle then releases only the clips
 * that are located in asset bundles.
 */
using UnityEngine;

public class SoundClipDB : TResourceDB<ISoundClip>
{
	public static string[] m_SoundNames = { "BGMusic_Lobby01", "BGSound_01", "20000" };

	private bool m_bInResource;
	private int m_ResourcePackTime;

	public override bool InitDB(ENUM_ResourceType RType)
	{
		if (!base.InitDB(RType)) return false;

		PackingInfoMgr.GetNowPackingInfo(ENUM_GameResourceType.Sound, ref m_bInResource, ref m_ResourcePackTime);

		foreach (string soundName in m_SoundNames)
		{
			// Names already in m_DB are skipped, so a second InitDB adds nothing and
			// Dictionary.Add never throws on a duplicate key.
			if (m_DB.ContainsKey(soundName)) continue;
			m_DB.Add(soundName, CreateResource<ISoundClip, SoundClip_Resource, SoundClip_AssetBundle>(RType, m_bInResource, m_ResourcePackTime, soundName));
		}
		return true;
	}

	public override void ReleaseAssetBundle()
	{
		foreach (ISoundClip pAsset in m_DB.Values)
		{
			if (pAsset.GetAssetLocation() == ENUM_AssetLocation.AssetBundle)
			{
				pAsset.Release();
			}
		}
	}
}
