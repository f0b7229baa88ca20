using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Hands out textures of the Texture database once they are loaded.
/// </summary>
public class TextureManager
{
	/// <summary>
	/// Calls back with the texture when it is loaded: at once for a local one, after the download for
	/// a bundle. An unknown name, a local file that is missing or a download that fails never calls
	/// back.
	/// </summary>
	public void DoPreLoadTexture(string Name, Action<Texture> callback)
	{
		ITexture pTexture = ResourceMgr.GetResource<ITexture>(ENUM_GameResourceType.Texture, new ResourceQuery(Name));
		if (pTexture == null)
		{
			Debug.LogWarning("TextureManager: no texture [" + Name + "]");
			return;
		}
		if (pTexture.IsLoaded())
		{
			callback(pTexture.GetGameObjectAsset());
			return;
		}
		if (pTexture.GetAssetLocation() == ENUM_AssetLocation.AssetBundle && pTexture.GetAssetPath().Length > 0)
		{
			Project2App.instance.StartCoroutine(WaitLoaded(pTexture, callback));
		}
	}

	private IEnumerator WaitLoaded(ITexture pTexture, Action<Texture> callback)
	{
		while (!pTexture.IsLoaded())
		{
			yield return null;
		}
		callback(pTexture.GetGameObjectAsset());
	}
}
