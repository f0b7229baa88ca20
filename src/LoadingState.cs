/*
 * Loads the next scene in two stages. begin downloads the loading scene; its completion callback
 * switches to that scene and starts downloading every scene set up by SetNextSceneState. Once all
 * of those are marked done, Load_NextLevel loads the main scene and at most one further scene
 * additively. update waits until every request is done and Unity is no longer loading a level. It
 * then restarts the game when the next state name is empty, or else posts a CHANGE_STATE message,
 * which the handler registered in the constructor uses to switch state. SetNextSceneState must run
 * before begin, since update and the callbacks use m_CurrentLoadingData.
 */
using UnityEngine;
using System.Collections.Generic;

using GameFramework;

/// <summary>
/// 場景載入狀態
/// </summary>
public class LoadingState : SceneState 
{
    const string TEMP_DUNGEON_LEVEL_NAME = "ST";
    string m_NextStateName;
    string m_NextSceneName;
    DungeonLoadingData m_CurrentLoadingData;

    public LoadingState(string name , string sceneName , GameApplication gameApplication):base(name , sceneName , gameApplication)
    {
        // ChangeStateHandler reads m_NextStateName only when the message is delivered, after
        // update has posted it.
        GetGameApplication().messageService.RegisterListener(ENUM_MessageID.CHANGE_STATE, ChangeStateHandler);
    }

	//=============
	//	suspend
	//=============
	public override void suspend () 
	{
		Debug.Log ("LoadingState.suspend");
		base.suspend();
	}
	//=============
	//	resume
	//=============
	public override void resume () 
	{
		Debug.Log ("LoadingState.resume");
		base.resume();
	}
    //=============
    //	begin
    //=============
    public override void begin()
    {
		StartDownload_LoadingScene();
    }

	//=============
	//	update
	//=============
    public override void update()
    {
		base.update();

        // 判定是否結束Loading了
        if (CheckIsLoadOver())
        {
            // Only an exact empty string, as end leaves it, leads to the restart; a null name
            // falls through to the else branch.
            if (m_NextStateName == string.Empty) //目標Scene為首頁
            {
                Project2App.instance.GameReStart();
            }
            else
            {
                DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "切換State:" + m_NextStateName);

                GetGameApplication().messageService.SendAsynMessage(new LoadingStateMessage(ENUM_MessageID.CHANGE_STATE, this));
            }
        }

        // 確認讀取到哪了
        foreach (LoadingRequest request in m_CurrentLoadingData.scenes.Values)
        {
            if (request.Isfinish())
            {
                continue;
            }
        }
        
        
    }

	//=============
	//	end
	//=============
    public override void end()
    {
        base.end();
        // After end, reusing this state needs a new SetNextSceneState call.
        m_NextStateName = string.Empty;
        m_NextSceneName = string.Empty;
    }

	//=============
	//	setNextSceneState
	//=============
    public void SetNextSceneState(string nextStateName, string nextSceneName, object Param) 
	{
        m_NextStateName = nextStateName;
        m_NextSceneName = nextSceneName;
        // A new DungeonLoadingData is made on each call, dropping older requests; only the next
        // scene's request is added here.
        m_CurrentLoadingData = new DungeonLoadingData();
        m_CurrentLoadingData.AddSceneLoadingRequest(nextSceneName);
    }



	//=============
	//	startDownload_LoadingScene
	//=============
	//Loading 畫面先讀取
	private void StartDownload_LoadingScene()
	{
		SceneDataGenerator.DownLoadScene(m_SceneName, CB_UpdateDownload_LoadingScene_Progress);
	}


	//=============
	//	startDownload_NextScene
	//=============
	private void StartDownload_NextScene()
	{
        foreach (LoadingRequest request in m_CurrentLoadingData.scenes.Values)
        {
            // Every request shares one callback, which tells the scenes apart by the name it
            // receives.
            SceneDataGenerator.DownLoadScene(request.loadingName, CB_UpdateDownload_NextScene_Progress);
        }
	}
	//=============	
	//	load_NextLevel
	//=============
	private void Load_NextLevel()
	{
		DalvitixDebug.Log(MsgLv.ENUM_LoadTime , "載入主場景:" + m_NextSceneName);
        // LoadLevel replaces the loaded scenes. Additive loading happens only when more than one
        // request exists, and the break limits it to the first key that is not the main scene.
        Application.LoadLevel(m_NextSceneName);
        ///開始載入副本
        if (m_CurrentLoadingData.scenes.Count > 1)
        {
            foreach (string sceneName in m_CurrentLoadingData.scenes.Keys)
            {
                if (m_NextSceneName == sceneName)
                {
                    continue;
                }
                Debug.Log("要載入的副本場景:" + sceneName);
                Application.LoadLevelAdditive(sceneName);
                break;
            }
        }
		
    }

	//=============
	//	CB_UpdateDownload_LoadingScene_Progress
	//=============
	private void CB_UpdateDownload_LoadingScene_Progress(string name , bool isDone , float progress , object data)
	{
		// Progress reports and other names are ignored; only completion of this state's own scene
		// moves on.
		if(isDone && name == m_SceneName)
		{
            // Unity 3.0之後增加Android使用Loading SCENE Android不用也會自動跑了
			Application.LoadLevel(m_SceneName);

            // 開始讀取主場景
			StartDownload_NextScene();
		}
	}

	//=============
	//	CB_UpdateDownload_NextScene_Progress
	//=============
	private void CB_UpdateDownload_NextScene_Progress(string name , bool isDone, float progress , object data)
	{		
        // Names not registered in m_CurrentLoadingData are skipped there without error.
        m_CurrentLoadingData.SetSceneProgress(name, progress);
        if (isDone)
        {
            m_CurrentLoadingData.SetSceneDone(name);
        }
        // Checked after every report, so Load_NextLevel runs as soon as the last request is marked
        // done.
        if (m_CurrentLoadingData.IsLoadingFinish())
        {
            Load_NextLevel();
        }

	}

	//=============
	//	ChangeState
	//=============
    private void ChangeStateHandler(Message m)
    {
        gameApplication.ChangeState(m_NextStateName);
    }

	
	//=============
	//	checkIsLoadOver
	//=============
	private bool CheckIsLoadOver()
	{
        if (!m_CurrentLoadingData.IsLoadingFinish())
            return false;


		// Keeps the state waiting while the LoadLevel call made by Load_NextLevel is still in
		// progress.
		if(Application.isLoadingLevel)
			return false;
        
        
		return true;
	}

	/// <summary> 
	/// 要Load進來的音樂
	/// </summary>
	/// <returns></returns>
	//=============
	//	getRequireMusics
	//=============
    protected override List<string> getRequireMusics()
    {
        return null;
    }

    private Project2App GetGameApplication()
    {
        // The as cast yields null if the application is not a Project2App.
        return gameApplication as Project2App;
    }
}
