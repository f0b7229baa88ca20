using UnityEngine;

public static class SoundClipGenerator
{
	/// <summary>
	/// Null while the clip is unknown or not loaded yet (a bundle starts downloading on the first ask).
	/// </summary>
	public static AudioClip GetClip(string Name)
	{
		ISoundClip pSoundClip = ResourceMgr.GetResource<ISoundClip>(ENUM_GameResourceType.Sound, new ResourceQuery(Name));
		if (pSoundClip == null || !pSoundClip.IsLoaded())
		{
			return null;
		}
		return pSoundClip.CreateGameObjectFromAssetAndRelease() as AudioClip;
	}
}
