/*
 * Provides language text assets. LanguageTextGenerator returns an instantiated copy of a loaded
 * language entry and releases the stored asset. The two ILanguageText subclasses choose local
 * Resources under the language folder or asset-bundle storage.
 */
using UnityEngine;

public static class LanguageTextGenerator
{
	public static TextAsset GetText(string Name)
	{
        if ( Name == null || Name.Length == 0) return null;

        ILanguageText pLanguageText = ResourceMgr.GetResource<ILanguageText>(
                                            ENUM_GameResourceType.Language, new ResourceQuery(Name));
		// A missing entry logs a warning, while an entry that is not loaded returns null with no
		// message.
		if ( pLanguageText == null )
		{
			Debug.LogWarning("資料庫中沒有[" + Name + "]料件");
			return null;
		}

        if (!pLanguageText.IsLoaded())
        {
            return null;
        }

        // After this call the entry no longer holds its asset, so another GetText for the same
        // name has to load it again.
        TextAsset text = pLanguageText.CreateGameObjectFromAssetAndRelease() as TextAsset;

        if ( text == null)
        {
			Debug.LogWarning("資料庫中[" + Name + "]料件,無法產生TextAsset");
            return null;

        }

		return text ;
	}
}

public class GameResourceType_Language : IGameResourceType
{
	public ENUM_GameResourceType	emType = ENUM_GameResourceType.Language ;
}

public abstract class ILanguageText : TDataAsset<GameResourceType_Language, TextAsset>
{
	protected ILanguageText()
	{
	}

	public override string GetGameResourceName() {
		return "language";
	}
}

public class LanguageText_AssetBundle : ILanguageText
{
	public LanguageText_AssetBundle() 
	{
		m_emAssetLocation = ENUM_AssetLocation.AssetBundle;
        m_DebugClassName = "LanguageText_AssetBundle";
	}
}

public class LanguageText_Resource : ILanguageText
{
	public LanguageText_Resource()
	{
		m_emAssetLocation = ENUM_AssetLocation.Resource;
        m_DebugClassName = "LanguageText_Resource";
		m_ResourceRoot = "Assetbundles/Language/";
	}
}
