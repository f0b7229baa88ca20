/*
 * The app's root component and its single static instance. Awake builds every system, the three
 * audio sources, the packet handlers and the five game states, so everything reached through
 * instance exists before Start. StartGame then reads the settings and starts the resource manager.
 * For run-time resources it also fetches the patch listing, preloads the DBF and Language tables
 * and downloads new resources on ten parallel coroutines. After that it loads the game tables,
 * starts notifications and AppsFlyer, and moves to LoginState through LoadingState. GameReStart
 * and GameLogOut run that path again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

public delegate void LoadUrlDone(bool bSuccess, string Text);

/// <summary>
/// The start: the first scene's object. It makes the game's systems, the packet handlers and the
/// states, reads the settings and resources, then goes to LoginState by loading.
/// </summary>
public class Project2App : NetGameApplication
{
    /// <summary>
    /// Set in Awake, and the static helpers here read it, so they need Awake to have run first.
    /// </summary>
    public static Project2App instance { get; private set; }

    public ENUM_GameVersion GameVersion = ENUM_GameVersion.ENUM_GameVersion_Australia;

    public GameDataManager m_GameDataManager;
    public RoleSystem roleSystem;
    public MapManager mapManager;
    public CombatManager combatManager;
    public Dalvitix2DSystem dalvitix2DSystem;
    public ServerService serverSevice;
    public FacebookSystem FacebookSys;
    public ItemmallSystem itemmallSystem;
    public LocalNotificationSystem LocalNotificationSys;
    public TalkingDataManager m_TalkingDataManager;
    public BroadcastMessage m_BroadcastMessage;
    public ChannelSystem m_ChannelSystem;
    public GuildSystem m_GuildSystem;
    public VisitSystem m_VisitSystem;
    public CombatHistoryManager m_CombatHistoryManager;
    public TextureManager m_TextureManager;
    Project2ConfigReader m_ConfigReader;

    public ENUM_DisconnectType m_DisconnectType;
    public bool DuplicateLoginFlag;
    public bool m_IsEvilKC;
    public bool iOSReviewFlag;
    public string m_NowLocalAppleID = string.Empty;

    /// <summary>
    /// Server time minus device time (UTC), from the server-time packet.
    /// </summary>
    public TimeSpan CorrectionTime;
    public DateTime RequestNowTime;

    public AudioSource m_BGMusicSource;
    public AudioSource m_BGSoundSource;
    AudioSource m_SoundEffectSource;

    public DateTime ServerTimeNow
    {
        // Example: with the server 90 seconds ahead, CorrectionTime is +90 s, and a device reading
        // of 12:00:00 UTC gives 12:01:30.
        get { return DateTime.UtcNow + CorrectionTime; }
    }

    void Awake()
    {
        instance = this;
        DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Project2App.Awake: create systems");

        m_GameDataManager = new GameDataManager();
        // The saved GameSystemData is loaded before the other systems are built, and a missing
        // file leaves the defaults in place.
        m_GameDataManager.LoadData();
        roleSystem = new RoleSystem();
        mapManager = new MapManager();
        combatManager = new CombatManager();
        dalvitix2DSystem = new Dalvitix2DSystem();
        serverSevice = new ServerService();
        FacebookSys = new FacebookSystem();
        itemmallSystem = new ItemmallSystem();
        LocalNotificationSys = new LocalNotificationSystem();
        m_TalkingDataManager = new TalkingDataManager();
        m_ChannelSystem = new ChannelSystem();
        m_GuildSystem = new GuildSystem();
        m_VisitSystem = new VisitSystem();
        m_CombatHistoryManager = new CombatHistoryManager();
        m_TextureManager = new TextureManager();
        m_BroadcastMessage = Singleton<BroadcastMessage>.instance;

        // Two looping sources for music and ambient sound, and one non-looping source shared by
        // all one-shot effects; all three are components on this object.
        m_BGMusicSource = CreateAudioSource(true);
        m_BGSoundSource = CreateAudioSource(true);
        m_SoundEffectSource = CreateAudioSource(false);

        // Each handler is given this application in its constructor, and the objects are not kept
        // in any field here.
        new JsonSlot_Common(this);
        new JsonSlot_SystemCmd(this);
        new JsonSlot_SlotBonus(this);
        new JsonSlot_ClientLogin(this);
        new JsonSlot_Combat(this);
        new JsonSlot_RoleSync(this);

        // The first string is the name that GetGameStateByName, ChangeState and
        // ChangeStateByLoading look up.
        AddGameState(new LoadingState("LoadingState", "Loading", this));
        AddGameState(new LoginState("LoginState", "Login", this));
        AddGameState(new LobbyState("LobbyState", "Main", this));
        AddGameState(new FightState("FightState", "Fight", this));
        AddGameState(new DisconnectState("DisconnectState", "Disconnect", this));
    }

    void Start()
    {
        StartCoroutine(StartGame());
    }

    AudioSource CreateAudioSource(bool loop)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.loop = loop;
        return source;
    }

    IEnumerator StartGame()
    {
        DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Start: read ConnectSetting");
        m_ConfigReader = new Project2ConfigReader();
        // StartGame waits for ReadConfig because the patch, web and policy server settings used
        // later are read from this reader.
        yield return StartCoroutine(m_ConfigReader.ReadConfig());

        DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Start: ResourceMgr.Init, resource type " + C_ResourceControl.NowResourceType);
        ResourceMgr.Init();
        // Only run-time resources need the patch listing and the DBF and Language preload, and
        // both finish before InitResourceDB.
        if (C_ResourceControl.NowResourceType == ENUM_ResourceType.RunTime)
        {
            DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Start: resource listing from the patch server");
            yield return StartCoroutine(ResourceWebPathMgr.Load(m_ConfigReader.GetPatchServerConfig().ServerURL));
            DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Start: preload DBF and Language");
            yield return StartCoroutine(ResourceMgr.PreLoadResource(ENUM_GameResourceType.DBF));
            yield return StartCoroutine(ResourceMgr.PreLoadResource(ENUM_GameResourceType.Language));
        }

        DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Start: InitResourceDB");
        ResourceMgr.InitResourceDB();
        if (C_ResourceControl.NowResourceType == ENUM_ResourceType.RunTime)
        {
            DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Start: download new resources");
            // PrepareDownloadNewResource runs before any of the ten download coroutines starts.
            ResourceMgr.PrepareDownloadNewResource();
            IEnumerator[] downloads =
            {
                ResourceMgr.DownloadNewResourceCoroutine1(), ResourceMgr.DownloadNewResourceCoroutine2(),
                ResourceMgr.DownloadNewResourceCoroutine3(), ResourceMgr.DownloadNewResourceCoroutine4(),
                ResourceMgr.DownloadNewResourceCoroutine5(), ResourceMgr.DownloadNewResourceCoroutine6(),
                ResourceMgr.DownloadNewResourceCoroutine7(), ResourceMgr.DownloadNewResourceCoroutine8(),
                ResourceMgr.DownloadNewResourceCoroutine9(), ResourceMgr.DownloadNewResourceCoroutine10(),
            };
            List<Coroutine> running = new List<Coroutine>();
            foreach (IEnumerator download in downloads)
            {
                // All ten downloads start before any is waited on, so they run side by side, and
                // waiting on each in turn ends only once the slowest one has finished.
                running.Add(StartCoroutine(download));
            }
            foreach (Coroutine download in running)
            {
                yield return download;
            }
        }

        DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Start: load GameDataDB");
        // In run-time mode GameDataDB.Load starts only after all ten downloads have ended.
        GameDataDB.Load();

        DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Start: notifications and AppsFlyer");
        LocalNotificationSys.OnApplicationInit();
        GameAppsFlyerManager.Instance.Init();

        DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Start: to LoginState");
        ChangeStateByLoading("LoginState");
    }

    protected override void Update()
    {
        // Each frame the server service updates first, then the base application, then
        // SceneDataGenerator.
        serverSevice.Update();
        base.Update();
        SceneDataGenerator.update();
    }

    void OnApplicationPause(bool paused)
    {
        LocalNotificationSys.OnApplicationPause(paused);
    }

    void OnApplicationQuit()
    {
        LocalNotificationSys.OnApplicationQuit();
    }

    /// <summary>
    /// Goes to the named state through LoadingState, which loads the state's scene first.
    /// </summary>
    public void ChangeStateByLoading(string stateName)
    {
        LoadingState loadingState = GetGameStateByName("LoadingState") as LoadingState;
        // LoadingState learns the target state and its scene before it becomes the current state.
        loadingState.SetNextSceneState(stateName, GetGameStateByName(stateName).m_SceneName, null);
        ChangeState("LoadingState");
    }

    /// <summary>
    /// Stops the current state, releases the downloaded bundles and runs the start again.
    /// </summary>
    public void GameReStart()
    {
        DalvitixDebug.Log(MsgLv.ENUM_Login, "GameReStart");
        // StartGame runs again from the settings read onward, so the config reader is replaced and
        // the resources are checked anew.
        ChangeState(string.Empty);
        ResourceMgr.ReleaseAssetBundleAll();
        StartCoroutine(StartGame());
    }

    public void GameLogOut(bool bReStart)
    {
        DalvitixDebug.Log(MsgLv.ENUM_Login, "GameLogOut");
        // Both connections are dropped whether or not a restart follows.
        serverSevice.DisconnectPolicyServer();
        serverSevice.DisconnectGameServer();
        if (bReStart)
        {
            GameReStart();
        }
    }

    public PolicyServerSetting GetPolicyServerSetting()
    {
        return m_ConfigReader.GetPolicyServerSetting();
    }

    public ServerSetting GetServerSetting()
    {
        return m_ConfigReader.GetServerConfig();
    }

    public static GameSystemData GetGameSystemData()
    {
        return instance.m_GameDataManager.m_GameSystemData;
    }

    /// <summary>
    /// Loops the clip as background music at volume (0 to 100); null stops it.
    /// </summary>
    public void SetBGMusic(AudioClip clip, float volume)
    {
        // Example: a volume of 50 sets the source to 0.5, and 100 gives full volume.
        m_BGMusicSource.volume = volume / 100f;
        PlayLoop(m_BGMusicSource, clip);
    }

    public void SetBGSound(AudioClip clip)
    {
        PlayLoop(m_BGSoundSource, clip);
    }

    static void PlayLoop(AudioSource source, AudioClip clip)
    {
        // Stopping first means that even the same clip starts again from its beginning.
        source.Stop();
        source.clip = clip;
        if (clip != null)
        {
            source.Play();
        }
    }

    public static void PlaySoundEffectOneShotByGUID(int guid)
    {
        // Clips are looked up by the GUID's decimal string, and a GUID with no clip plays nothing.
        AudioClip clip = SoundClipGenerator.GetClip(guid.ToString());
        if (clip != null)
        {
            instance.m_SoundEffectSource.PlayOneShot(clip);
        }
    }

    public static void Inittk2dUIAudioManager()
    {
        // The component is added only once, however often this method is called.
        if (instance.GetComponent<tk2dUIAudioManager>() == null)
        {
            instance.gameObject.AddComponent<tk2dUIAudioManager>();
        }
    }

    public void DownloadAssertBundle(AssetBundleLoader loader, string name, string url, int version, DownLoadData loadData)
    {
        // The loader's download runs as a coroutine of this object, and the call returns at once.
        StartCoroutine(loader.DoDownLoad_UnityCache(name, url, version, loadData));
    }

    /// <summary>
    /// Asks the web server of the settings for url (a path), posting field=value when a field is
    /// given; callBack gets the answer text, or the error, on the main thread.
    /// </summary>
    public void LoadDataFromWebServer(string url, string field, string value, LoadUrlDone callBack)
    {
        // url is appended to the web server's ServerURL as it stands, so the caller supplies any
        // separator between the two.
        StartCoroutine(LoadUrl(m_ConfigReader.GetWebServerConfig().ServerURL + url, field, value, callBack));
    }

    private IEnumerator LoadUrl(string url, string field, string value, LoadUrlDone callBack)
    {
        WWW www;
        // With no field the request is a GET; with a field, the form makes it a POST that carries
        // that one value.
        if (string.IsNullOrEmpty(field))
        {
            www = new WWW(url);
        }
        else
        {
            WWWForm form = new WWWForm();
            form.AddField(field, value);
            www = new WWW(url, form);
        }
        yield return www;

        // A null or empty error counts as success, and the callback gets either the body or the
        // error text, never both.
        bool bSuccess = string.IsNullOrEmpty(www.error);
        callBack(bSuccess, bSuccess ? www.text : www.error);
    }

    /// <summary>
    /// Asks the policy server for the account bound to an open ID, connecting first when needed;
    /// the answer goes to JsonSlot_ClientLogin.
    /// </summary>
    public void TryToRetrieveAccount(ENUM_OpenIDType openIDType, string openID)
    {
        // A connection is opened only when none exists, and the retrieve packet is sent as soon as
        // ConnectToPolicyServer returns.
        if (!serverSevice.IsConnectToPolicyServer())
        {
            PolicyServerSetting setting = GetPolicyServerSetting();
            serverSevice.SetPolicyServerConnectServerInfo(setting.ServerIP, setting.ServerPort);
            serverSevice.ConnectToPolicyServer();
        }
        JsonSlot_ClientLogin.RetrieveAccount_FromPolicyServer(openIDType, openID);
    }
}
