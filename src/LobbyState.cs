/*
 * Lobby scene state. begin runs base setup plus the GUI and quest hooks. update ticks the role
 * system and starts the lobby music and ambient sound once the music clip can be loaded. end
 * clears both and resets the flag, so the next visit plays them again.
 */
using UnityEngine;
using System.Collections.Generic;
using GameFramework;
//===========
// LobbyState狀態
//===========
public class LobbyState : SceneState
{
    /// <summary>
    /// Set only once the music clip is found, so update retries every frame until it loads; the
    /// ambient sound is retried along with it but does not affect this flag.
    /// </summary>
    bool m_BGMusicPlay = false;
    
    public LobbyState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
       
    }

    /// <summary>
    /// Hides the base property with a Project2App-typed view; it yields null if the application is
    /// of another type.
    /// </summary>
    protected new Project2App gameApplication
    {
        get { return base.gameApplication as Project2App; }
    }

    public override void onGUI()
    {
        base.onGUI();
    }
    //=============
    // Begin狀態
    //=============
    public override void begin()
    {
        base.begin();
        InitChildGUI();
        begin_SetNPcQuest();
    }

    private void begin_SetNPcQuest()
    {
    }

    //=============
    // Update狀態
    //=============
    public override void update()
    {
        base.update();
        gameApplication.roleSystem.Update();

        // Both clips are fetched by name; a missing clip leaves that sound unset for this frame.
        if (!m_BGMusicPlay)
        {
            AudioClip clip = SoundClipGenerator.GetClip("BGMusic_Lobby01");
            if (clip)
            {
                m_BGMusicPlay = true;
                Project2App.instance.SetBGMusic(clip, 30f);
            }

            clip = SoundClipGenerator.GetClip("BGSound_01");
            if (clip)
            {
                Project2App.instance.SetBGSound(clip);
            }


        }
    }
    //=============
    // End狀態
    //=============
    public override void end()
    {
        EndGUI();

        // Music and sound are set to null and the flag is reset before base.end, so a later begin
        // and update set them again.
        Project2App.instance.SetBGMusic(null, 0f);
        Project2App.instance.SetBGSound(null);
        m_BGMusicPlay = false;
        base.end();
    }

    //---------------------------------------------------------
    //
    // 初始化ChildGUI
    //
    //---------------------------------------------------------
    private void InitChildGUI()
    {

    }

    //---------------------------------------------------------
    //
    // 釋放ChildGUI
    //
    //---------------------------------------------------------
    public void EndGUI()
    {

        
    }


   
    protected override List<string> getRequireMusics()
    {
        return null;
    }

    //測試用假資料
    private void SetTestData()
    {

    }
}
