/*
 * Exercises the resource layer end to end. Each test sends console output into a buffer so log
 * lines can be asserted, builds an app, points the data path at the test root, resets the static
 * resource settings and then drives coroutines to completion through Run. The resource-database
 * tests compare local copies with run-time entries, which are chosen from a parsed listing and the
 * packing info. The patching tests go through the test server to preload bundles, download them
 * and record versions in PlayerPrefs. Later groups check packing info, URL versioning, the config
 * readers and small holder types. ResourceMgr, C_ResourceControl and the listing are static, so
 * the constructor and Dispose both restore defaults; this keeps one test from leaking state into
 * the next.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// Resource databases, patching, characters, packing info and paths, config readers, small holders.
public class ResourceTests : IDisposable
{
    /// <summary>
    /// Shared root of the test data; the data path and the shipped setting files are resolved from
    /// it.
    /// </summary>
    static readonly string Root = TestApp.Root;
    /// <summary>
    /// The real console writer, captured before the constructor redirects output so that Dispose
    /// can put it back.
    /// </summary>
    readonly TextWriter m_Out = Console.Out;
    /// <summary>
    /// Collects everything written to Console during a test; the patching and config tests search
    /// it for expected log lines.
    /// </summary>
    readonly StringWriter m_Log = new StringWriter();
    readonly Project2App m_App;

    /// <summary>
    /// Order matters here. Output is redirected first, so anything logged during setup lands in
    /// m_Log. The data path is set before the resource manager initialises. The database is reset
    /// last, so each test starts without entries left by an earlier one.
    /// </summary>
    public ResourceTests()
    {
        Console.SetOut(m_Log);
        m_App = UiTree.App();
        Application.dataPath = Root;
        Defaults();
        ResourceMgr.Init();
        ResourceMgr.ResetResourceDB();
    }

    /// <summary>
    /// Restores the console, releases the downloads TestApp holds and resets the statics again, so
    /// whatever runs next sees the defaults.
    /// </summary>
    public void Dispose()
    {
        Console.SetOut(m_Out);
        TestApp.ReleaseDownloads();
        Defaults();
    }

    // The static settings the other tests may have changed: local resources, operator TEST, no listing.
    static void Defaults()
    {
        // An empty listing with no base URL clears every path that an earlier Parse or Load set,
        // so GetPath returns an empty string afterwards.
        ResourceWebPathMgr.Parse("<ResourcePath/>", string.Empty);
        C_ResourceControl.NowResourceType = ENUM_ResourceType.RESOURCE_Local;
        C_ResourceControl.NowOperatorType = "TEST";
        Project2ConfigReader.ClientVersion = string.Empty;
    }

    void Run(IEnumerator routine)
    {
        // Then sets the flag only after the nested routine has completed. The assertion fails if
        // TestApp.Until gives up before that, so a coroutine that never ends fails the test
        // instead of hanging it.
        bool done = false;
        m_App.StartCoroutine(Then(routine, () => done = true));
        Assert.True(TestApp.Until(() => done));
    }

    IEnumerator Then(IEnumerator routine, Action end)
    {
        // Yielding the started coroutine waits for it and for everything it yields, so end runs
        // exactly once, after routine is done.
        yield return m_App.StartCoroutine(routine);
        end();
    }

    /// <summary>
    /// Starts the test server and returns the fixed base URL that callers pass to
    /// ResourceWebPathMgr.Load or Parse.
    /// </summary>
    static string PatchURL()
    {
        TestServer.Start();
        return "http://patch.test";
    }

    /// <summary>
    /// The connection setting as shipped under the test root; the config-reader tests feed it in
    /// whole or edited.
    /// </summary>
    static string ShippedSetting()
    {
        return File.ReadAllText(Path.Combine(Root, "Dalvitix Assets/Resources/ConnectSetting.xml"));
    }

    // ---- Resource databases
    [Fact]
    public void ResourceDatabases_GiveCopiesOfLocalResources()
    {
        // With local resources every kind is served from the packed resources: the database holds
        // six type entries and lookups return _Resource elements.
        ResourceMgr.InitResourceDB();
        Assert.Equal(6, ResourceMgr.GetResourceDB().Count);
        Assert.IsType<DBFTextAsset_Resource>(ResourceMgr.GetResource<IAssetElement>(ENUM_GameResourceType.DBF, new ResourceQuery("Citizen")));
        // Two requests give two different TextAsset instances, so one copy can be held or changed
        // without touching the other.
        TextAsset a = DBFGenerator.GetTextAsset("Citizen"), b = DBFGenerator.GetTextAsset("Citizen");
        Assert.NotSame(a, b);
        Assert.StartsWith("GUID\t", a.text);
        Assert.Contains("9000\t1.0.0", LanguageTextGenerator.GetText("Client_EN").text);
        Assert.NotNull(CharacterGenerator.GetCharacter("A_1000000_Swordman"));
        Assert.NotNull(SoundClipGenerator.GetClip("BGMusic_Lobby01"));
        Texture texture = null;
        m_App.m_TextureManager.DoPreLoadTexture("Icon_13990", t => texture = t);
        Assert.NotNull(texture);
        // An unknown name returns null rather than throwing.
        Assert.Null(ResourceMgr.GetResource<IAssetElement>(ENUM_GameResourceType.Sound, new ResourceQuery("NoSuchSound")));
    }

    [Fact]
    public void RunTime_EntriesFollowPackingInfoAndListingVersion()
    {
        // RunTime makes each lookup weigh the listing entry against the packing info for the
        // current operator.
        C_ResourceControl.NowResourceType = ENUM_ResourceType.RunTime;
        // The listing holds three cases. Its DBF Dir is newer than the pack time 2016120711, its
        // language Dir is older, and its sound isn't packed at all. The sound's Dir 2017-01-01
        // comes back as version 20170101.
        ResourceWebPathMgr.Parse("<ResourcePath><DBF><FileTime Name=\"citizen.assetbundle\" Dir=\"2017010100\" Time=\"\"/></DBF>"
            + "<Language><FileTime Name=\"client_tc.assetbundle\" Dir=\"2016010100\" Time=\"\"/></Language>"
            + "<Sound><FileTime Name=\"bgsound_01.assetbundle\" Dir=\"2017-01-01\" Time=\"\"/></Sound></ResourcePath>", "http://patch");
        ResourceMgr.InitResourceDB();
        Assert.False(ResourceMgr.GetResourceDB()[ENUM_GameResourceType.DBF].InitDB(ENUM_ResourceType.RunTime));
        // Packed, but the listing is newer than the pack time: from the server, preloaded, not flagged.
        IAssetElement dbf = Get(ENUM_GameResourceType.DBF, "Citizen");
        Assert.IsType<DBFTextAsset_AssetBundle>(dbf);
        Assert.Equal("http://patch/DBF/2017010100/citizen.assetbundle", dbf.GetAssetPath());
        // A newer-than-packed entry is preloaded rather than flagged for download; that is why
        // GetPreLoadAssetSize counts one DBF below.
        Assert.False(dbf.NeedDownLoadFromServer());
        // Packed and not newer (or not listed): the packed copy.
        Assert.IsType<LanguageText_Resource>(Get(ENUM_GameResourceType.Language, "Client_TC"));
        // Unit has no listing entry, so the packed copy is used.
        Assert.IsType<DBFTextAsset_Resource>(Get(ENUM_GameResourceType.DBF, "Unit"));
        // Not packed: from the server, flagged until its version is recorded.
        IAssetElement sound = Get(ENUM_GameResourceType.Sound, "BGSound_01");
        Assert.IsType<SoundClip_AssetBundle>(sound);
        Assert.Equal(20170101, sound.GetAssetVersionInt());
        // Nothing is recorded yet under this URL, so a download is still needed.
        Assert.True(sound.NeedDownLoadFromServer());
        // Scene has no section in the listing, so it stays a resource element.
        Assert.IsType<SceneData_Resource>(Get(ENUM_GameResourceType.Scene, "Main"));
        Assert.Equal(1, ResourceMgr.GetPreLoadAssetSize(ENUM_GameResourceType.DBF));
    }

    /// <summary>
    /// Shorthand for a typed lookup by name; it returns null when nothing matches.
    /// </summary>
    static IAssetElement Get(ENUM_GameResourceType type, string name)
    {
        return ResourceMgr.GetResource<IAssetElement>(type, new ResourceQuery(name));
    }

    // ---- Patching
    [Fact]
    public void Patching_ListingPreloadAndDownloadNewResources()
    {
        C_ResourceControl.NowResourceType = ENUM_ResourceType.RunTime;
        // Loads the listing from the test server; the two preloads then fetch the DBF and language
        // bundles.
        Run(ResourceWebPathMgr.Load(PatchURL()));
        Run(ResourceMgr.PreLoadResource(ENUM_GameResourceType.DBF));
        Run(ResourceMgr.PreLoadResource(ENUM_GameResourceType.Language));
        // Both the patch screen and the loading screen count the seven bundles fetched across the
        // two preloads.
        Assert.Equal(7, GUIPatch.instance.m_PatchingCount);
        Assert.Equal(7, Singleton<GUILoading>.instance.m_ResourceValue);
        ResourceMgr.InitResourceDB();
        // Every DBF read from the bundles must match the text file it was built from.
        foreach (S_GameDBInfo info in GameDataDB.DBInfos)
            Assert.Equal(File.ReadAllText(Path.Combine(Root, "Dalvitix Assets/Resources/Assetbundles/DBF", info.FileName + ".txt")), DBFGenerator.GetTextAsset(info.FileName).text);
        // Releasing and preloading again makes the string and country reads below come from a
        // fresh load.
        ResourceMgr.ReleaseAssetBundle(ENUM_GameResourceType.DBF);
        Run(ResourceMgr.PreLoadResource(ENUM_GameResourceType.DBF));
        Application.systemLanguage = SystemLanguage.Chinese;
        GameDataDB.Load();
        Assert.Equal("錯誤", GameDataDB.StrID(7101));
        Assert.Equal("AU", GameDataDB.CountryDB.GetData(4).Name_Code);

        // PrepareDownloadNewResource sets the number of downloads still to do, written as a sum of
        // three groups: 3 + 2 + 2 = 7.
        ResourceMgr.PrepareDownloadNewResource();
        Assert.Equal(3 + 2 + 2, GUIPatch.instance.m_TotalCount);
        Run(DownloadAll());
        string url = Get(ENUM_GameResourceType.Sound, "BGMusic_Lobby01").GetAssetPath();
        // The recorded version sits in PlayerPrefs keyed by the asset URL, and that record is what
        // clears the download flag.
        Assert.Equal(20170101, PlayerPrefs.GetInt(url, 0));
        Assert.False(Get(ENUM_GameResourceType.Sound, "BGMusic_Lobby01").NeedDownLoadFromServer());

        AudioClip clip = null;
        // The clip and texture loads may finish on later frames, so both are polled with Until.
        Assert.True(TestApp.Until(() => (clip = SoundClipGenerator.GetClip("BGMusic_Lobby01")) != null));
        Texture texture = null;
        m_App.m_TextureManager.DoPreLoadTexture("Icon_14001", t => texture = t);
        Assert.True(TestApp.Until(() => texture != null));
    }

    /// <summary>
    /// Chains the ten download segments into one coroutine by stepping each enumerator in turn and
    /// passing on what it yields, so Run can wait for the whole download.
    /// </summary>
    static IEnumerator DownloadAll()
    {
        IEnumerator[] segments =
        {
            ResourceMgr.DownloadNewResourceCoroutine1(), ResourceMgr.DownloadNewResourceCoroutine2(), ResourceMgr.DownloadNewResourceCoroutine3(),
            ResourceMgr.DownloadNewResourceCoroutine4(), ResourceMgr.DownloadNewResourceCoroutine5(), ResourceMgr.DownloadNewResourceCoroutine6(),
            ResourceMgr.DownloadNewResourceCoroutine7(), ResourceMgr.DownloadNewResourceCoroutine8(), ResourceMgr.DownloadNewResourceCoroutine9(),
            ResourceMgr.DownloadNewResourceCoroutine10(),
        };
        // Yielded values are passed on unchanged, so a yielded coroutine or wait still runs on the
        // app's scheduler.
        foreach (IEnumerator segment in segments)
            while (segment.MoveNext()) yield return segment.Current;
    }

    [Fact]
    public void Patching_NewerVersionDownloadedAgain_EqualSkipped()
    {
        C_ResourceControl.NowResourceType = ENUM_ResourceType.RunTime;
        Run(ResourceWebPathMgr.Load(PatchURL()));
        ResourceMgr.InitResourceDB();
        string url = Get(ENUM_GameResourceType.Sound, "BGSound_01").GetAssetPath();
        // The first run downloads the sound and records 20170101 under its asset URL.
        Run(ResourceMgr.DownloadNewResource_Sound());
        Assert.Equal(20170101, PlayerPrefs.GetInt(url, 0));

        // Equal version recorded: nothing to download after a restart.
        ResourceMgr.ResetResourceDB();
        ResourceMgr.InitResourceDB();
        Assert.False(Get(ENUM_GameResourceType.Sound, "BGSound_01").NeedDownLoadFromServer());
        // Clearing the log makes the next assertion see only lines from the second run.
        m_Log.GetStringBuilder().Clear();
        Run(ResourceMgr.DownloadNewResource_Sound());
        Assert.DoesNotContain("更新[", m_Log.ToString());

        // The listing's version is newer than the recorded one: downloaded again and recorded.
        PlayerPrefs.SetInt(url, 20160101);
        ResourceMgr.ResetResourceDB();
        ResourceMgr.InitResourceDB();
        Assert.True(Get(ENUM_GameResourceType.Sound, "BGSound_01").NeedDownLoadFromServer());
        Run(ResourceMgr.DownloadNewResource_Sound());
        Assert.Contains("需重新下載version[20170101]", m_Log.ToString());
        Assert.Contains("更新[" + url + "] 成功", m_Log.ToString());
        Assert.Equal(20170101, PlayerPrefs.GetInt(url, 0));
    }

    [Fact]
    public void Patching_FailedDownloadLoggedAndSkipped()
    {
        C_ResourceControl.NowResourceType = ENUM_ResourceType.RunTime;
        string root = PatchURL();
        // The sound listed under Dir 2099-01-01 fails to download, while the one under 2017-01-01
        // succeeds.
        ResourceWebPathMgr.Parse("<ResourcePath><Sound><FileTime Name=\"bgsound_01.assetbundle\" Dir=\"2099-01-01\" Time=\"\"/>"
            + "<FileTime Name=\"bgmusic_lobby01.assetbundle\" Dir=\"2017-01-01\" Time=\"\"/></Sound></ResourcePath>", root);
        ResourceMgr.InitResourceDB();
        ResourceMgr.PrepareDownloadNewResource();
        Run(DownloadAll());
        IAssetElement missing = Get(ENUM_GameResourceType.Sound, "BGSound_01");
        Assert.Contains("下載URL[" + missing.GetAssetPath() + "]失敗", m_Log.ToString());
        // A failed download records nothing, so the element stays flagged and is tried again on
        // the next pass.
        Assert.Equal(0, PlayerPrefs.GetInt(missing.GetAssetPath(), 0));
        Assert.True(missing.NeedDownLoadFromServer());
        Assert.False(Get(ENUM_GameResourceType.Sound, "BGMusic_Lobby01").NeedDownLoadFromServer());
        // Both entries are counted, the failed one included.
        Assert.Equal(2, GUIPatch.instance.m_PatchingCount);
    }

    [Fact]
    public void Patching_ListingMissing_LogsEachKindAndLeavesPathsEmpty()
    {
        // No listing can be fetched from this address, so each resource kind logs a line that
        // depends on whether it was packed.
        Run(ResourceWebPathMgr.Load("http://127.0.0.1:1"));
        Assert.Contains("listing [http://127.0.0.1:1/ResourcePath.xml] failed", m_Log.ToString());
        Assert.Contains("資源[DBF]有和主程式一起打包,但是無法由URL", m_Log.ToString());
        Assert.Contains("資源[Sound]沒有和主程式一起打包", m_Log.ToString());
        Assert.Contains("CheckLoadUpdateListFail:沒有辦法找到[Texture]對應的資料", m_Log.ToString());
        // With no listing, every path lookup gives an empty string.
        Assert.Equal(string.Empty, ResourceWebPathMgr.GetPath("dbf", "citizen.assetbundle"));
        // A null URL is logged as a missing patch server setting and nothing is fetched.
        Run(ResourceWebPathMgr.Load(null));
        Assert.Contains("no patch server setting", m_Log.ToString());
    }

    // ---- Characters
    [Fact]
    public void Characters_PreloadFromResourceOrServer_AndUnload()
    {
        CharacterResourceManager manager = m_App.gameObject.AddComponent<CharacterResourceManager>();
        ResourceMgr.InitResourceDB();
        GameObject got = null;
        // With local resources the character comes from the packed resources, and the callback
        // receives its GameObject.
        Run(manager.PreLoadCharacter("B_1000000_Swordman", (name, obj, guid, param) => got = obj, 1, 2));
        Assert.NotNull(got);
        // UnLoadManageCharacter drops the element's loaded asset.
        manager.UnLoadManageCharacter();
        Assert.Null(((ICharacter)Get(ENUM_GameResourceType.Character, "B_1000000_Swordman")).GetGameObjectAsset());

        ResourceMgr.ResetResourceDB();
        C_ResourceControl.NowResourceType = ENUM_ResourceType.RunTime;
        Run(ResourceWebPathMgr.Load(PatchURL()));
        ResourceMgr.InitResourceDB();
        got = null;
        // With the listing loaded, this character comes from the patch server, and the generator
        // hands back the same object the callback received.
        Run(manager.PreLoadCharacter("A_1000000_Swordman", (name, obj, guid, param) => got = obj, 1, 2));
        Assert.NotNull(got);
        Assert.Same(got, CharacterGenerator.GetCharacter("A_1000000_Swordman"));
        // UnLoadCombatCharacter unloads it, after which the generator returns null.
        manager.UnLoadCombatCharacter();
        Assert.Null(CharacterGenerator.GetCharacter("A_1000000_Swordman"));
        // Not on the patch server: no callback.
        bool called = false;
        Run(manager.PreLoadCharacter("A_1002000_Gladiator", (name, obj, guid, param) => called = true, 1, 2));
        Assert.False(called);
    }

    [Fact]
    public void ObjectCache_OneInstanceANameUnderARoot_PreCachedInactive()
    {
        ResourceMgr.InitResourceDB();
        TObjectCache<GameObject> cache = new TObjectCache<GameObject>("Cache");
        IAssetElement a = Get(ENUM_GameResourceType.Character, "A_1000000_Swordman");
        // Adding pre-instantiates the object and leaves it inactive. Later gets under the same
        // name return that one instance. Every name's object goes under one root, whose name
        // carries two counts, both 2 once A and B are cached.
        Assert.True(cache.AddObjectToCache("A", a));
        GameObject first = cache.GetObjectFromCache("A", a);
        Assert.False(first.activeSelf);
        Assert.Same(first, cache.GetObjectFromCache("A", a));
        GameObject second = cache.GetObjectFromCache("B", Get(ENUM_GameResourceType.Character, "B_1000000_Swordman"));
        Assert.Same(first.transform.parent, second.transform.parent);
        Assert.Equal("Cache[2,2]", first.transform.parent.gameObject.name);
        // A character that can't be found gives null instead of an object.
        Assert.Null(cache.GetObjectFromCache("C", Get(ENUM_GameResourceType.Character, "A_1002000_Gladiator")));
    }

    // ---- Packing info and paths
    [Fact]
    public void PackingInfo_OfTheOperator_AndTheRefOverload()
    {
        // The TEST operator's packing info: pack time 2016120711 and the Normal payment type.
        S_PackingInfo info = PackingInfoMgr.GetNowPackingInfo();
        Assert.Equal(2016120711, info.ResourcePackTime);
        Assert.Equal(ENUM_PaymentType.Normal, info.emPaymentType);
        bool inResource = false;
        int packTime = 0;
        // The ref overload fills in whether the kind is packed and the pack time; Sound isn't
        // packed.
        PackingInfoMgr.GetNowPackingInfo(ENUM_GameResourceType.DBF, ref inResource, ref packTime);
        Assert.True(inResource);
        Assert.Equal(2016120711, packTime);
        PackingInfoMgr.GetNowPackingInfo(ENUM_GameResourceType.Sound, ref inResource, ref packTime);
        Assert.False(inResource);
    }

    [Fact]
    public void PackingInfo_UnknownOperator_LeavesRefValues()
    {
        // For an unknown operator GetNowPackingInfo returns null, and the ref overload leaves both
        // arguments as they were (true and 7).
        C_ResourceControl.NowOperatorType = "NONE";
        Assert.Null(PackingInfoMgr.GetNowPackingInfo());
        bool inResource = true;
        int packTime = 7;
        PackingInfoMgr.GetNowPackingInfo(ENUM_GameResourceType.DBF, ref inResource, ref packTime);
        Assert.True(inResource);
        Assert.Equal(7, packTime);
        // When there is no packing info, CheckLoadUpdateListFail logs the error text it was given.
        PackingInfoMgr.CheckLoadUpdateListFail(ENUM_GameResourceType.DBF, "u", "boom");
        Assert.Contains("無法取得目前的打包資訊:boom", m_Log.ToString());
    }

    [Fact]
    public void Language_ChosenOnceFromTheSystemLanguage()
    {
        // The language is fixed at the first read, so a later systemLanguage change has no effect.
        // Once the stored type is set back to Null, the next read picks it up again from the
        // current system language, here English.
        Application.systemLanguage = SystemLanguage.Chinese;
        Assert.Equal(ENUM_LanguageType.ENUM_LanguageType_ZHTW, C_ResourceControl.NowLanguageType);
        Application.systemLanguage = SystemLanguage.English;
        Assert.Equal(ENUM_LanguageType.ENUM_LanguageType_ZHTW, C_ResourceControl.NowLanguageType);
        Project2App.GetGameSystemData().languageType = ENUM_LanguageType.ENUM_LanguageType_Null;
        Assert.Equal(ENUM_LanguageType.ENUM_LanguageType_EN, C_ResourceControl.NowLanguageType);
    }

    [Fact]
    public void UrlVersion_FullFileTimeElseTheClientVersion_AndVersionInt()
    {
        // A full date and time is appended after '?' with the space replaced by an underscore.
        // GetClientVersion_Int keeps year, month, day and hour, giving 2012092510.
        Assert.Equal("http://x/a?2012-09-25_10:30:00", C_ResourceControl.TransferURL_ForVerion("http://x/a", "2012-09-25 10:30:00"));
        Assert.Equal(2012092510, C_ResourceControl.GetClientVersion_Int("2012-09-25 10:30:00"));
        string fallback = "http://x/a?" + C_ResourceControl.ClientVersion;
        // Null, or a date without a time, falls back to the client version.
        Assert.Equal(fallback, C_ResourceControl.TransferURL_ForVerion("http://x/a", null));
        Assert.Equal(fallback, C_ResourceControl.TransferURL_ForVerion("http://x/a", "2012-09-25"));
        // Empty text gives 0.
        Assert.Equal(0, C_ResourceControl.GetClientVersion_Int(""));
    }

    // ---- Config readers
    [Fact]
    public void ConfigReader_ReviewServersOnlyForTheReviewVersion()
    {
        Project2ConfigReader reader = new Project2ConfigReader();
        // With client version 1.0.0 the reader keeps the regular policy server (port 7001) and the
        // app flag stays off, even with text before the XML.
        Project2ConfigReader.ClientVersion = "1.0.0";
        reader.ReadSetting("garbage" + ShippedSetting());
        Assert.Equal(7001, reader.GetPolicyServerSetting().ServerPort);
        Assert.False(m_App.iOSReviewFlag);

        // With 1.0.1 the shipped setting switches to its alternate servers: policy port 7101, the
        // patch server at port 7181 and game port 7002. It also sets the app flag.
        Project2ConfigReader.ClientVersion = "1.0.1";
        reader.ReadSetting(ShippedSetting());
        Assert.Equal(7101, reader.GetPolicyServerSetting().ServerPort);
        Assert.Equal("http://127.0.0.1:7181", reader.GetPatchServerConfig().ServerURL);
        Assert.Equal(7002, reader.GetServerConfig().ServerPort);
        Assert.True(m_App.iOSReviewFlag);
    }

    [Fact]
    public void ConfigReader_DefaultsAndRequiredParts()
    {
        Project2ConfigReader reader = new Project2ConfigReader();
        // An empty setting gives empty strings and zero for the policy server and the game server
        // URL. The web server URL stays null, and a line about the missing web server is logged.
        reader.ReadSetting("<Setting/>");
        Assert.Equal(string.Empty, reader.GetPolicyServerSetting().ServerIP);
        Assert.Equal(0, reader.GetPolicyServerSetting().State);
        Assert.Equal(string.Empty, reader.GetServerConfig().ServerURL);
        Assert.Null(reader.GetWebServerConfig().ServerURL);
        Assert.Contains("還沒有設定WebServer的資訊", m_Log.ToString());

        // WorldID 0 in the XML reads back as 1, and a missing Password becomes empty.
        reader.ReadSetting("<S><ServerSetting><ServerURL>h</ServerURL><ServerPort>1</ServerPort><Delay>0</Delay><Connect>0</Connect><WorldID>0</WorldID></ServerSetting></S>");
        Assert.Equal(1, reader.GetServerConfig().WorldID);
        Assert.Equal(string.Empty, reader.GetServerConfig().Password);
        // A ServerSetting missing its other elements throws NullReferenceException, and a
        // non-numeric port throws FormatException; neither is caught by the reader.
        Assert.Throws<NullReferenceException>(() => reader.ReadSetting("<S><ServerSetting><ServerURL>h</ServerURL></ServerSetting></S>"));
        Assert.Throws<FormatException>(() => reader.ReadSetting("<S><PolicyServer><IP>h</IP><Port>x</Port><State>1</State></PolicyServer></S>"));
    }

    [Fact]
    public void ConfigReader_WithoutDownloadUrl_ReadsTheBundledFile()
    {
        string data = Path.Combine(Application.persistentDataPath, "data");
        Directory.CreateDirectory(Path.Combine(data, "Resources"));
        // The copy has its download URL element changed to XX and its resource type to 0.
        // ReadConfig still yields operator TEST, local resources, policy port 7001 and an empty
        // client version.
        File.WriteAllText(Path.Combine(data, "Resources/ConnectSetting.xml"), ShippedSetting()
            .Replace("<ConnectSettingURL>TEST</ConnectSettingURL>", "<ConnectSettingURL>XX</ConnectSettingURL>")
            .Replace("<ResourceType>1</ResourceType>", "<ResourceType>0</ResourceType>"));
        // Pointing dataPath at the written copy makes the reader load it instead of the shipped
        // file.
        Application.dataPath = data;
        Project2ConfigReader reader = new Project2ConfigReader();
        Run(reader.ReadConfig());
        Assert.Equal("TEST", C_ResourceControl.NowOperatorType);
        Assert.Equal(ENUM_ResourceType.RESOURCE_Local, C_ResourceControl.NowResourceType);
        Assert.Equal(7001, reader.GetPolicyServerSetting().ServerPort);
        Assert.Equal(string.Empty, Project2ConfigReader.ClientVersion);
    }

    [Fact]
    public void SWDConfigReader_ReadsSettingFromResourcesAndFile()
    {
        SWDConfigReader reader = new SWDConfigReader();
        // The resource read fills the server, data and user configs from the shipped Setting file.
        reader.ReadConfig_FromResource();
        Assert.Equal(7002, reader.GetServerConfig().ServerPort);
        Assert.Equal("http://127.0.0.1:7081/DBF", reader.GetDataConfig().DBF_URL);
        Assert.Equal("tester", reader.GetUserConfig().AccountName);
        reader = new SWDConfigReader();
        reader.ReadConfig_FromFile();
        Assert.Equal("http://127.0.0.1:7081", reader.GetDataConfig().Assertbundles_URL);

        // With dataPath at a folder holding no setting, the resource read logs a load failure and
        // leaves the server config null.
        Application.dataPath = Application.persistentDataPath;
        reader = new SWDConfigReader();
        reader.ReadConfig_FromResource();
        Assert.Contains("無法載入設定檔", m_Log.ToString());
        Assert.Null(reader.GetServerConfig());

        Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
        // ReadConfig_FromFile picks up a template element added to the file copy and maps it by
        // name.
        File.WriteAllText(Path.Combine(Application.dataPath, "Resources/Setting.txt"), File.ReadAllText(Path.Combine(Root, "Resources/Setting.txt"))
            .Replace("</Setting>", "<template><name>Unit</name><path>Templates/Unit</path></template></Setting>"));
        reader.ReadConfig_FromFile();
        Assert.Equal("Templates/Unit", reader.GetTemplateSettings()["Unit"].path);
    }

    // ---- Small holders
    [Fact]
    public void MultiKeyDictionary_IndexerAddsTheInnerDictionary()
    {
        MultiKeyDictionary<int, string, int> dict = new MultiKeyDictionary<int, string, int>();
        // Indexing an absent first key creates an empty inner dictionary, so ContainsKey(2) is
        // false before dict[2] is read and true after.
        dict[1]["a"] = 3;
        Assert.True(dict.ContainsKey(1, "a"));
        Assert.False(dict.ContainsKey(2, "a"));
        Assert.False(dict.ContainsKey(2));
        Assert.Empty(dict[2]);
        Assert.True(dict.ContainsKey(2));
    }

    [Fact]
    public void FacebookHolders_ResetToEmpty()
    {
        FacebookRole role = new FacebookRole { Id = "1", Name = "n", Picture = new Texture(), AppInstalled = true, bDebugData = true };
        // Reset returns both strings to empty, the texture to null and both flags to false.
        role.Reset();
        Assert.Equal(string.Empty, role.Id + role.Name);
        Assert.Null(role.Picture);
        Assert.False(role.AppInstalled || role.bDebugData);
        FB_RoleProfile profile = new FB_RoleProfile { id = "1", name = "n" };
        profile.Reset();
        Assert.Equal(string.Empty, profile.id + profile.name);
    }
}
