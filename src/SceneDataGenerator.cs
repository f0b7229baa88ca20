/*
 * Tracks scene loads that cannot finish at once. DownLoadScene answers at once for a scene that is
 * already loaded, and otherwise records a pending entry under the scene's name. update must run
 * every frame: it reports progress to each pending callback, then reports completion and removes
 * the entry once the scene is loaded. The state is held in static collections, so every caller
 * shares one pending table.
 */
using System.Collections.Generic;
using UnityEngine;

    /// <summary>
    /// Pending load for one scene name; pCallBack may hold several subscribers, and IsDone marks an
    /// entry whose completion has already been reported.
    /// </summary>
    public class OnLoadingSceneData
    {
        public ISceneData SceneData;
        public SceneDataLoadCallback pCallBack;
        public bool IsDone;
    }

    public static class SceneDataGenerator
    {
        // 載入中的SceneData
        private static Dictionary<string, OnLoadingSceneData> m_OnLoadingScene = new Dictionary<string, OnLoadingSceneData>();
        // 已經載入完成的場景,放在List以便清除
        private static List<string> m_CanRemoveScene = new List<string>();

        public static void DownLoadScene(string SceneName, SceneDataLoadCallback callback)
        {
            ISceneData sceneData = ResourceMgr.GetResource<ISceneData>(
                                                ENUM_GameResourceType.Scene ,new ResourceQuery(SceneName));
			if ( sceneData == null )
			{
				Debug.LogWarning("要載入的場景不存在:" + SceneName) ;
				return ;
			}

			// 資源已經載入完成 
            if (sceneData.IsLoaded())
            {
				DalvitixDebug.Log(MsgLv.ENUM_LoadTime,"DownLoadScene:下載Scene["+SceneName+"]完成") ;
                // The callback runs synchronously, before DownLoadScene returns, and nothing is
                // added to the pending table.
                callback(SceneName, true, 1.0f,null);
                return;
            }

            // A scene already loading also reports to this request's callback, once.
            OnLoadingSceneData pending;
            if (m_OnLoadingScene.TryGetValue(SceneName, out pending))
            {
                // Removing before adding keeps one callback from being subscribed twice, so three
                // requests with the same callback still call it once per update.
                pending.pCallBack -= callback;
                pending.pCallBack += callback;
                return;
            }

			DalvitixDebug.Log(MsgLv.ENUM_LoadTime,"加入一筆OnLoading資料:" + SceneName);
            // 加到載入中的list
            OnLoadingSceneData OnLoadingAsset = new OnLoadingSceneData();
            OnLoadingAsset.SceneData = sceneData;
            OnLoadingAsset.pCallBack = callback;
            OnLoadingAsset.IsDone = false;
            m_OnLoadingScene.Add(SceneName, OnLoadingAsset);
        }

        // 每幀update
        public static void update()
        {
            // Names are collected here and removed after the loop, because a Dictionary cannot
            // change while it is being enumerated.
            m_CanRemoveScene.Clear();
            foreach (KeyValuePair<string, OnLoadingSceneData> loadingScene in m_OnLoadingScene)
            {
                OnLoadingSceneData asset = loadingScene.Value;
                if (asset.IsDone)
                {
                    m_CanRemoveScene.Add(loadingScene.Key);
                    continue;
                }

                if (asset.SceneData.IsLoaded())
                {
                    Debug.Log( "Update:下載Scene[" + asset.SceneData.GetName() + "]完成" ) ;
                    asset.IsDone = true;
                    // Completion is reported with progress 1, and the entry is removed below, so
                    // its callbacks are not called again.
                    asset.pCallBack(asset.SceneData.GetName(), true, 1.0f,null);
                    m_CanRemoveScene.Add(loadingScene.Key);
                }
                else
                {
                    float progress = asset.SceneData.GetProgress();
                    // Called every frame while the scene is loading, so subscribers get a stream
                    // of progress values.
                    asset.pCallBack(asset.SceneData.GetName(), false, progress,null);
                }
            }

            foreach (string sceneName in m_CanRemoveScene)
            {
                m_OnLoadingScene.Remove(sceneName);
            }
        }
    }
