/*
 * Tracks loading progress for several scenes, keyed by scene name. LoadingRequest holds one
 * scene's progress and done flag. DungeonLoadingData collects these requests: callers add them by
 * name, feed progress and completion by name, and ask whether all of them are finished.
 */
using System.Collections.Generic;

public class LoadingRequest
{
    public LoadingRequest(string loadingName)
    {
        this.loadingName = loadingName;
        bFinish = false;
    }
    public string loadingName { get; private set; }
    public float progress { get; private set; }
    public bool bFinish { get; private set; }
    public bool Isfinish()
    {
        return bFinish;
    }
    public void SetProgress(float progress)
    {
        this.progress = progress;
    }
    public void SetDone(bool value)
    {
        bFinish = value;
    }
}
/// <summary>
/// 副本載入資料
/// </summary>
public class DungeonLoadingData
{
	//=============
	//	Constructor
	//=============
    public DungeonLoadingData()
    {
        scenes = new Dictionary<string, LoadingRequest>();
    }

	//=============
	//	Properties
	//=============
    /// <summary>
    /// 場景載入狀況
    /// </summary>
    public Dictionary<string, LoadingRequest> scenes { get; private set; }

	/// <summary>
    /// 是否已經都載完了
    /// </summary>
    public bool IsLoadingFinish()
    {
        // With no requests the loop never runs and the method returns true, so an empty collection
        // counts as finished.
        foreach (LoadingRequest request in scenes.Values)
        {
            if (!request.Isfinish())
            {
                return false;
            }
        }
        return true;
    }
    public void AddSceneLoadingRequest(string loadingName)
    {
        LoadingRequest req = new LoadingRequest(loadingName);
        // The request is keyed by its own name, and Dictionary.Add throws ArgumentException if the
        // same scene name is added twice.
        scenes.Add(req.loadingName, req);
    }
    public void SetSceneProgress(string loadingName, float progress)
    {
        // Names that were never added are skipped silently rather than throwing; SetSceneDone
        // below does the same.
        if (scenes.ContainsKey(loadingName))
        {
            scenes[loadingName].SetProgress(progress);
        }
    }
    public void SetSceneDone(string loadingName)
    {
        if (scenes.ContainsKey(loadingName))
        {
            scenes[loadingName].SetDone(true);
        }
    }

}
