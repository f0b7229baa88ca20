/*
 * Defines scene entries that track loading by progress rather than by returning an object. The
 * asset-bundle version gets readiness and download progress from the shared AssetBundleLoader. The
 * local version counts as loaded at once with progress 1, so SceneDataGenerator reports it
 * complete on the first request.
 */
using UnityEngine;

public class GameResourceType_Scene : IGameResourceType
{
    public ENUM_GameResourceType emType = ENUM_GameResourceType.Scene;
}

public abstract class ISceneData : TDataAsset<GameResourceType_Scene, GameObject>
{
    public abstract bool IsLoaded();
    public abstract float GetProgress();

    protected ISceneData()
    {
    }

    public override string GetGameResourceName()
    {
        return "scenes";
    }
}

public class SceneData_AssetBundle : ISceneData
{
    public SceneData_AssetBundle()
    {
        m_emAssetLocation = ENUM_AssetLocation.AssetBundle;
        m_DebugClassName = "SceneData_AssetBundle";
    }

    public override void SetName(string Name)
    {
        m_Name = Name;
        // The bundle lookup uses the lower-cased name while m_Name keeps the original case, and
        // the last argument is 1 where the base asset-bundle SetName passes 0.
        GetAssetBundleInfo_FromResourcePath(Name.ToLower(), m_DebugClassName, 1);
    }

    public override bool IsLoaded()
    {
        if (!CheckAssetPath(m_DebugClassName)) return false;
        return m_AssetBundleLoader.GetDownLoadScene_ByIAssetElement(this);
    }
    public override float GetProgress()
    {
        // The request is looked up by m_Name, and progress is 0 while no request exists yet.
        WWW target = m_AssetBundleLoader.GetWWW(m_Name);
        if (target != null)
        {
            return target.progress;
        }
        else
        {
            return 0.0f;
        }
    }
}

public class SceneData_Resource : ISceneData
{
    public SceneData_Resource()
    {
        m_emAssetLocation = ENUM_AssetLocation.Resource;
        m_DebugClassName = "SceneData_Resource";
        // Left empty because SetName below uses the scene name as the whole path.
        m_ResourceRoot = "";
    }

    public override void SetName(string Name)
    {
        m_Name = Name;
        m_GameObjectAssetPath = Name;
    }

    // 由于资源放在本机上，无须下载
    public override bool IsLoaded()
    {
        return true;
    }

    public override float GetProgress()
    {
        return 1.0f;
    }
}
