// J1-J3: the loader scene, the asset packages (the start's shipped example/Data) and the lookups on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoadingTests
{
    // The main scene's InitGameInfo object with the shipped packages in the data folder, after the loads.
    static GameObject LoadMain()
    {
        // Every file under the Data folder next to the test binaries is copied into the test's
        // data folder with its relative path kept, so the scene loads the same packages each run.
        foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Data"), "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(TestSetup.Dir, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "Data"), f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        // Main4 is built by Program.BuildMainScene here, so this loads the full main scene rather
        // than the one-object scenes the J1 tests register.
        EngineHost.RegisterScene("Main4", Program.BuildMainScene);
        EngineHost.LoadScene("Main4");
        // Three frames are given for the packages to load before InitGameInfo is looked up.
        EngineHost.Step(3);
        return GameObject.Find("InitGameInfo");
    }

    static void Write(string path, string text)
    {
        // Missing parent folders are created first, so files can be placed at any depth.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    [Fact]
    public void J1_LoaderPreparesFilesAndLoadsMain4()
    {
        TestSetup.Fresh();
        string data = TestSetup.Dir;
        // Four subfolders each get a file. After loading, only Keep is expected to remain, so the
        // loader removes the other three.
        foreach (string d in new[] { "CL", "SNDM", "SNDW", "Keep" })
        {
            Write(Path.Combine(data, "dorvinixData", d, "a.db"), "x");
        }
        // Plugins already has msvcp90.dll, while mfc90.dll exists only in the working folder. The
        // asserts expect the missing file to be copied in and the existing one to stay "old".
        Write(Path.Combine(data, "Plugins", "msvcp90.dll"), "old");
        Write(Path.Combine(data, "msvcp90.dll"), "new");
        Write(Path.Combine(data, "mfc90.dll"), "new");
        PlayerPrefs.SetString("KeyValue", "before");
        // With a desktop height of 900, the expected window is 1146 by 860: 860 is 40 below the
        // desktop height, and 1146 is 860 × 4 / 3 truncated.
        EngineHost.DesktopHeight = 900;
        // Main4 is registered as a scene holding only InitGameInfo, so its arrival is easy to
        // detect.
        EngineHost.RegisterScene("Main4", () => new GameObject("InitGameInfo"));
        string cwd = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(data);   // the runtime files are taken from the working folder
        GameObject loader = new GameObject("Load");
        try
        {
            // The object is inactive while Load is added, so isAutoSet is already true when Awake
            // runs on activation.
            loader.SetActive(false);
            loader.AddComponent<Load>().isAutoSet = true;
            loader.SetActive(true);
        }
        finally
        {
            // The working folder is process-wide, so it is restored in finally even if activation
            // throws.
            Directory.SetCurrentDirectory(cwd);
        }
        Assert.Equal(10, Application.targetFrameRate);
        Assert.Equal(ThreadPriority.High, Application.backgroundLoadingPriority);
        Assert.Equal((1146, 860), (Screen.width, Screen.height));
        Assert.Equal("new", File.ReadAllText(Path.Combine(data, "Plugins", "mfc90.dll")));
        Assert.Equal("old", File.ReadAllText(Path.Combine(data, "Plugins", "msvcp90.dll")));
        string[] args = Environment.GetCommandLineArgs();
        // The key is taken from the third command-line argument, trimmed, when there is one;
        // otherwise the earlier value stays.
        Assert.Equal(args.Length > 2 ? args[2].Trim() : "before", PlayerPrefs.GetString("KeyValue"));

        // The folder cleanup and the switch to Main4 are expected within three frames.
        EngineHost.Step(3);
        Assert.Equal(new[] { "Keep" }, Array.ConvertAll(Directory.GetDirectories(Path.Combine(data, "dorvinixData")), Path.GetFileName));
        Assert.Equal("Main4", EngineHost.LoadedScene);
        Assert.NotNull(GameObject.Find("InitGameInfo"));
        // Unity's equality reports the destroyed loader as null, so the loader is expected to
        // remove itself after loading Main4.
        Assert.True(loader == null);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void J1_LoadFastLoadsMain3()
    {
        TestSetup.Fresh();
        EngineHost.RegisterScene("Main3", () => new GameObject("Main3Root"));
        new GameObject("LoadFast").AddComponent<LoadFast>();
        // Two frames are expected to be enough for LoadFast to switch to Main3.
        EngineHost.Step(2);
        Assert.Equal("Main3", EngineHost.LoadedScene);
        Assert.NotNull(GameObject.Find("Main3Root"));
    }

    [Theory]
    [InlineData(1080, 1333, 1000)]   // capped at 1000
    [InlineData(768, 1024, 728)]     // too small: the fixed window
    public void J1_AutoResolutionLimits(int desktop, int width, int height)
    {
        TestSetup.Fresh();
        EngineHost.DesktopHeight = desktop;
        GameObject loader = new GameObject("Load");
        loader.SetActive(false);
        loader.AddComponent<Load>().isAutoSet = true;
        loader.SetActive(true);
        // For 1080, the height of 1040 is capped at 1000 and the width is 1000 × 4 / 3 truncated
        // to 1333. For 768, the fixed 1024 by 728 window is used.
        Assert.Equal((width, height), (Screen.width, Screen.height));
    }

    // The loader copes without a data folder; ResLoadController in the main scene stops in Awake.
    [Fact]
    public void MissingDataFolder()
    {
        TestSetup.Fresh();
        // The main scene here holds a ResLoadController, whose Awake is expected to stop on the
        // missing folder.
        EngineHost.RegisterScene("Main4", () => new GameObject("InitGameInfo").AddComponent<ResLoadController>());
        new GameObject("Load").AddComponent<Load>();
        EngineHost.Step(3);
        Assert.Equal("Main4", EngineHost.LoadedScene);
        // Exactly one exception, a DirectoryNotFoundException, is expected, and the switch to
        // Main4 still completes.
        Assert.IsType<DirectoryNotFoundException>(Assert.Single(EngineHost.Exceptions));
        // No instance is registered when Awake stops early.
        Assert.Null(ResLoadController.GetInstance());
    }

    [Fact]
    public void J2_PackagesFillTablesAndHandPrefabsOn()
    {
        TestSetup.Fresh();
        // The key set here is checked at the end to show that a package started the kernel with
        // it.
        PlayerPrefs.SetString("KeyValue", "K7");
        GameObject info = LoadMain();

        Assert.True(ResLoadController.cardsKV.ContainsKey("colar41_NRM"));
        Assert.True(ResLoadController.cardsKV.ContainsKey("wei3r"));   // PosBtn from Resources
        Assert.True(ResLoadController.desksKV.ContainsKey("back12"));
        Assert.True(ResLoadController.manKV.ContainsKey("ziMo"));
        Assert.True(ResLoadController.womanKV.ContainsKey("41_2"));
        Assert.IsType<Material>(ResLoadController.propsKV["WS_1_1"]);
        Assert.Equal("FxKuangTemp", ResLoadController.fxsKV[GameLogic.EU_EFFECT_ID.FX_KUNAG_CARDTEMP].name);
        // The music source is expected to start with clip "6" from the audio table.
        Assert.Same(ResLoadController.gameAudiosKV["6"], AudioPlayCtr.instance.musicAudio.clip);

        GameLogic logic = info.GetComponent<GameLogic>();
        // GameLogic's fields are filled from the packages' prefabs, and MaJhongControllers is
        // expected to share the same desk and UI root objects.
        Assert.Equal(("TableTemp", "FourWashTemp", "UIBaseTemp"), (logic.desk.name, logic.PushCube.name, logic.UIRoots.name));
        Assert.Equal("@NanShou3", logic.HandsNan[3].name);
        MaJhongControllers majong = info.GetComponent<MaJhongControllers>();
        Assert.Same(logic.desk, majong.desk);
        Assert.Same(logic.UIRoots, majong.UIRoots);
        Assert.Equal("FlashMe", majong.GetReConnGo(2).name);
        Assert.Equal("SeZiTemp", info.GetComponent<SeZiCtr>().SZBase.name);
        GameObject counter = GameObject.Find("CardCountTemp");
        // The counter is deactivated first, so ShowCardCount is seen to activate it.
        counter.SetActive(false);
        info.GetComponent<CardsCounter>().ShowCardCount();
        Assert.True(counter.activeSelf);
        Assert.Equal("K7", KernelServer.Key);   // the props package started the kernel
        // Packages are taken by name whatever the folder's listing: the table first, the UI's refs
        // before the props start the kernel.
        string[] loaded = EngineHost.Log.FindAll(l => l.StartsWith("LoadFile:")).ToArray();
        Assert.Equal("LoadFile:Game0Start.db", loaded[0]);
        Assert.Equal(loaded.OrderBy(l => l, StringComparer.Ordinal), loaded);
    }

    [Fact]
    public void J3_LookupsAndSettings()
    {
        TestSetup.Fresh();
        LoadMain();
        // The key is built from the third and second arguments: (1, 3, 2) gives Ring_2_3, (2, 1,
        // 1) gives WS_1_1 and (3, 0, 2) gives ZJ_2_0.
        GameObject ring = (GameObject)ResLoadController.GetHandProps(1, 3, 2);
        Assert.StartsWith("Ring_2_3", ring.name);
        // For the first kind, a new instance is returned rather than the stored prefab; the other
        // two kinds return the stored object itself.
        Assert.NotSame(ResLoadController.propsKV["Ring_2_3"], ring);
        Assert.Same(ResLoadController.propsKV["WS_1_1"], ResLoadController.GetHandProps(2, 1, 1));
        Assert.Same(ResLoadController.propsKV["ZJ_2_0"], ResLoadController.GetHandProps(3, 0, 2));
        // An unknown first argument of 4 or a second argument of 5 gives null.
        Assert.Null(ResLoadController.GetHandProps(4, 1, 1));
        Assert.Null(ResLoadController.GetHandProps(1, 5, 1));
        Assert.StartsWith("17_", ResLoadController.GetCardAudioClip(17, true, 0).name);
        // Mask 64 selects the hu recording instead of the tile's own recording.
        Assert.Same(ResLoadController.womanKV["hu"], ResLoadController.GetCardAudioClip(17, false, 64));

        // UpdateSet rewrites the settings file at once, keeping the other entries such as deskUI.
        ResLoadController.GetInstance().UpdateSet("music", "0.5");
        string saved = File.ReadAllText(Path.Combine(TestSetup.Dir, "ucg.ast"));
        Assert.Contains("music=0.5/", saved);
        Assert.Contains("deskUI=9/", saved);
    }

    // Clips named "m:"/"w:" plus the key show which table answered.
    [Theory]
    [InlineData(3, true, 0, "m:3_1")]      // no second recording: the first
    [InlineData(3, false, 0, "w:3_1")]
    [InlineData(9, false, 0, "w:1_1")]     // no recording at all: caught, the fallback
    [InlineData(0, true, 0, "w:1_1")]      // card 0: no branch
    [InlineData(5, true, 16, "m:gang")]
    [InlineData(5, false, 128, "w:ziMo")]
    [InlineData(5, true, 32, "w:1_1")]     // unknown mask keeps the tile key
    public void GetCardAudioClipBranches(int card, bool isMan, int mask, string clip)
    {
        TestSetup.Fresh();
        // Only these four keys exist in each table, so any other tile key misses.
        foreach (string k in new[] { "1_1", "3_1", "gang", "ziMo" })
        {
            ResLoadController.manKV[k] = new AudioClip { name = "m:" + k };
            ResLoadController.womanKV[k] = new AudioClip { name = "w:" + k };
        }
        // Card 5 with mask 32 keeps the key 5_1, which neither table has. Like card 9 and card 0,
        // it ends at the women's 1_1, whatever isMan says.
        Assert.Equal(clip, ResLoadController.GetCardAudioClip((byte)card, isMan, (byte)mask).name);
    }

    [Fact]
    public void GetCardAudioClipTablesOutOfStep()
    {
        TestSetup.Fresh();
        // With both tables empty the lookup throws; once the women's 1_1 entry exists, null is
        // returned instead.
        Assert.Throws<KeyNotFoundException>(() => ResLoadController.GetCardAudioClip(3, true, 0));
        ResLoadController.womanKV["1_1"] = new AudioClip();
        Assert.Null(ResLoadController.GetCardAudioClip(3, true, 0));
    }

    [Fact]
    public void SettingsDefaultsWrittenOnFirstRunThenKept()
    {
        TestSetup.Fresh();
        // The dorvinixData folder must exist before ResLoadController starts, unlike in
        // MissingDataFolder.
        Directory.CreateDirectory(Path.Combine(TestSetup.Dir, "dorvinixData"));
        string file = Path.Combine(TestSetup.Dir, "ucg.ast");
        new GameObject("A").AddComponent<ResLoadController>();
        // On first run the five defaults are written in this order, each pair followed by a slash
        // except the last.
        Assert.Equal("deskUI=9/cardUI=6/music=0.4/volice=0.8/effect=0.8", File.ReadAllText(file));
        Assert.Equal(("9", "0.8"), (ResLoadController.userConfig["deskUI"], ResLoadController.userConfig["effect"]));

        // A second fresh setup checks that an existing file is read and kept.
        TestSetup.Fresh();
        Directory.CreateDirectory(Path.Combine(TestSetup.Dir, "dorvinixData"));
        file = Path.Combine(TestSetup.Dir, "ucg.ast");
        File.WriteAllText(file, "deskUI=3/music=1/");
        new GameObject("A").AddComponent<ResLoadController>().UpdateSet("cardUI", "2");
        // There are three entries: deskUI and music from the file plus cardUI from UpdateSet, so
        // the five defaults are not merged in.
        Assert.Equal(3, ResLoadController.userConfig.Count);
        Assert.Contains("deskUI=3/", File.ReadAllText(file));
        Assert.Contains("cardUI=2/", File.ReadAllText(file));
    }
}
