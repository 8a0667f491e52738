// J20: the settings panel (SetPanelCtr) with the objects it is wired to, as the UI root holds them.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds a SetPanelCtr by reflection over its public GameObject fields, giving each the components
/// its name implies. It then works the panel through OnClick, OnHover and OnSelect messages and
/// checks PlayerPrefs, AudioPlayCtr, Screen and the desk and card-back textures.
/// </summary>
public class SettingsTests
{
    // Field and button key of every wired button (the key its UIButtonSoundMJ carries).
    const string Keys = "btnCutScreen:BTN_CUT_SCRENE btnCloseApp:BTN_CLOSE_APP btnHelp:BTN_HRLP btnHelpOK:BTN_HRLP "
        + "btnMax:BTN_FULL_SCRENE btnWindow:BTN_DEF_SCRENE btnMin:BTN_MIN_SCRENE btnSet:BTN_PANEL_SET "
        + "btnVoiceOn:BTN_ON_VOICE btnVoiceOff:BTN_OFF_VOICE btnDeskUI:BTN_UP_DESKUI btnCardBgUI:BTN_UP_CARD_BG "
        + "btnCardType:BTN_CARD_TYPE btnOk:BTN_SAVE_USER_CFG btnCancel:BTN_HIDE_NOW_PANEL panelBtnView:BTN_PANEL_VIEW "
        + "panelBtnVoice:BTN_PANEL_VOICE chkShadow:BTN_CHK_SHADOW chkPenGang:BTN_CHK_PENGANG chkFlyCard:BTN_FLY_CARD "
        + "tuoGuanBtn:BTN_ON_AUTO exitTuoGuan:BTN_OFF_AUTO musicVoiceSlider:SLIDER_BGM_VOICE "
        + "peopleVoiceSlider:SLIDER_PEOPLE_VOICE effectVoiceSlider:SLIDER_EFFECT_VOICE";

    /// <summary>
    /// These are static so DeskTexture and BackTexture can read the objects made by the latest
    /// Panel call.
    /// </summary>
    static GameObject desk;
    static GameObject wallBack;

    /// <summary>The panel, a DESK and a CardWall tile, the desk textures named, AudioPlayCtr; Start not yet run.</summary>
    static SetPanelCtr Panel(params string[] textures)
    {
        foreach (string t in textures)
        {
            // Desk textures are registered under the given names, and a name not passed (such as
            // back2) is absent from desksKV.
            ResLoadController.desksKV[t] = new Texture2D(4, 4) { name = t };
        }
        desk = new GameObject("Desk") { tag = "DESK" };
        desk.AddComponent<MeshRenderer>();
        GameObject wall = new GameObject("Wall") { tag = "CardWall" };
        wallBack = new GameObject("xia");
        wallBack.transform.parent = wall.transform;
        // The card back is read through the xia child's sharedMaterial, so a material is set in
        // advance for BackTexture to read.
        wallBack.AddComponent<MeshRenderer>().sharedMaterial = new Material();

        GameObject root = new GameObject("SetPanel");
        // The root stays inactive while the fields are filled, because Unity delays Awake on an
        // inactive object until SetActive(true) at the end.
        root.SetActive(false);
        SetPanelCtr p = root.AddComponent<SetPanelCtr>();
        p.sceneWidth = 1024;
        p.sceneHeight = 768;
        // With a 0.5 s wait, textures are still missing at 0.3 s and present by 0.8 s (see
        // FirstRunOfThisVersionWipesOldKeysWritesDefaultsAndShowsThem).
        p.WaitCheckTime = 0.5f;
        p.mainLight = new GameObject("Head").AddComponent<Light>();
        p.UICamera = new GameObject("UICamera").AddComponent<Camera>();
        foreach (FieldInfo f in typeof(SetPanelCtr).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields that are not GameObjects, and dinQueTop, are left unset.
            if (f.FieldType != typeof(GameObject) || f.Name == "dinQueTop")
            {
                continue;
            }
            // The tips prefab is not parented under the root, and the hover clones named
            // Tips(Clone) are looked for in the hovered button's parent.
            bool prefab = f.Name == "tipsPrefab";
            GameObject go = prefab ? EngineHost.CreatePrefab("Tips") : new GameObject(f.Name);
            if (!prefab)
            {
                go.transform.parent = root.transform;
            }
            // Matching on the name plus a colon keeps btnHelp from taking btnHelpOK's entry.
            string key = Keys.Split(' ').FirstOrDefault(k => k.StartsWith(f.Name + ":"));
            if (key != null)
            {
                go.AddComponent<UIButtonSoundMJ>().Key = Enum.Parse<SetPanelCtr.EU_BTN_KEY>(key.Split(':')[1]);
            }
            // Components are chosen by name: a chk prefix gets UICheckbox, a popList prefix gets
            // UIPopupList, and a Slider suffix gets UISlider.
            if (f.Name.StartsWith("chk"))
            {
                go.AddComponent<UICheckbox>();
            }
            if (f.Name.StartsWith("popList"))
            {
                go.AddComponent<UIPopupList>();
            }
            if (f.Name.EndsWith("Slider"))
            {
                go.AddComponent<UISlider>();
            }
            // Only the tips prefab, tipMsg and chkPenGang get a child UILabel, and these are the
            // labels whose text or color the tests read.
            if (prefab || f.Name == "tipMsg" || f.Name == "chkPenGang")
            {
                GameObject label = prefab ? EngineHost.CreatePrefab("Label") : new GameObject("Label");
                label.transform.parent = go.transform;
                label.AddComponent<UILabel>();
            }
            // Page buttons get a Background sprite, whose spriteName marks the selected page.
            if (f.Name.StartsWith("panelBtn"))
            {
                GameObject bg = new GameObject("Background");
                bg.transform.parent = go.transform;
                bg.AddComponent<UISprite>();
            }
            f.SetValue(p, go);
        }
        new GameObject("InitGameInfo").AddComponent<AudioPlayCtr>();   // the main scene's, before the UI package
        root.SetActive(true);
        return p;
    }

    static void Click(GameObject go)
    {
        go.SendMessage("OnClick");
    }

    static Texture DeskTexture()
    {
        return desk.GetComponent<Renderer>().material.mainTexture;
    }

    static Texture BackTexture()
    {
        return wallBack.GetComponent<Renderer>().sharedMaterial.mainTexture;
    }

    [Fact]
    public void OkSavesTheMovedSlidersAndClosesThePanel()
    {
        TestSetup.Fresh();
        SetPanelCtr p = Panel();
        // One second covers Start and the 0.5 s wait before any click.
        EngineHost.StepSeconds(1f);
        Click(p.btnSet);
        Assert.True(p.panelPub.activeSelf && p.panelView.activeSelf);
        // The slider is pressed and then moved, as a drag would do it.
        p.musicVoiceSlider.SendMessage("OnPress", true);
        p.musicVoiceSlider.GetComponent<UISlider>().sliderValue = 0.3f;
        Click(p.btnOk);
        // Ok stores 0.3 and applies it to the music source, while voice keeps its default 0.8.
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("music"));
        Assert.Equal(0.3f, AudioPlayCtr.instance.musicAudio.volume);
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("voice"));
        Assert.False(p.panelPub.activeSelf || p.panelView.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FirstRunOfThisVersionWipesOldKeysWritesDefaultsAndShowsThem()
    {
        TestSetup.Fresh();
        // Any stored version other than 1_2 is treated as old, and here it is 1_1.
        PlayerPrefs.SetString("version", "1_1");
        PlayerPrefs.SetString("KeyValue", "k");
        PlayerPrefs.SetFloat("music", 0.1f);
        PlayerPrefs.SetInt("isSound", 0);
        SetPanelCtr p = Panel("desk9", "back1");
        Assert.False(PlayerPrefs.HasKey("KeyValue"));
        Assert.Equal("1_2", PlayerPrefs.GetString("version"));
        // The -1 fallback tells a missing key from a stored 0, so flyCard must actually be written
        // as 0.
        Assert.Equal(new[] { 9, 1, 1, 1, 1, 4, 0 }, new[] { "deskUI", "cardUI", "isShadow", "cardVertical", "isSound", "Quality", "flyCard" }.Select(k => PlayerPrefs.GetInt(k, -1)));
        Assert.Equal(new[] { 0.5f, 0.8f, 0.8f }, new[] { "music", "voice", "effect" }.Select(k => PlayerPrefs.GetFloat(k, -1)));
        // The four audio sources get music 0.5 first and 0.8 for the other three.
        Assert.Equal(new[] { 0.5f, 0.8f, 0.8f, 0.8f }, AudioPlayCtr.instance.audioViews.Select(a => a.volume));
        Assert.All(AudioPlayCtr.instance.audioViews, a => Assert.False(a.mute));   // the old isSound 0 is wiped
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.False(p.cardType.activeSelf);

        // At 0.3 s no texture is applied yet, and by 0.8 s deskUI 9 and cardUI 1 show as desk9 and
        // back1.
        EngineHost.StepSeconds(0.3f);
        Assert.Null(DeskTexture());
        EngineHost.StepSeconds(0.5f);
        Assert.Equal("desk9", DeskTexture().name);
        Assert.Equal("back1", BackTexture().name);
        Assert.True(p.btnVoiceOn.activeSelf && !p.btnVoiceOff.activeSelf);
        Assert.Equal(0.5f, p.musicVoiceSlider.GetComponent<UISlider>().sliderValue);
        Assert.True(p.chkShadow.GetComponent<UICheckbox>().isChecked);
        Assert.Equal(0.8f, p.mainLight.shadowStrength);
        // chkPenGang follows cardVertical: with 1 it is checked and its label is white, and with 0
        // it is unchecked and gray.
        Assert.Equal(Color.white, p.chkPenGang.GetComponentInChildren<UILabel>().color);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SameVersionKeepsTheSettingsAndRestoresThem()
    {
        TestSetup.Fresh();
        PlayerPrefs.SetString("version", "1_2");
        PlayerPrefs.SetInt("isSound", 0);
        PlayerPrefs.SetInt("isShadow", 0);
        PlayerPrefs.SetInt("cardVertical", 0);
        PlayerPrefs.SetFloat("music", 0.2f);
        PlayerPrefs.SetFloat("voice", 0.3f);
        PlayerPrefs.SetFloat("effect", 0.4f);
        PlayerPrefs.SetInt("deskUI", 3);
        PlayerPrefs.SetInt("cardUI", 2);
        SetPanelCtr p = Panel("desk3", "back2");
        EngineHost.StepSeconds(1f);
        // The version already matches, so nothing is wiped and no Quality key is written.
        Assert.False(PlayerPrefs.HasKey("Quality"));
        // isSound 0 shows the off button, and deskUI 3 and cardUI 2 show as desk3 and back2.
        Assert.True(p.btnVoiceOff.activeSelf && !p.btnVoiceOn.activeSelf);
        Assert.Equal(new[] { 0.2f, 0.3f, 0.4f }, new[] { p.musicVoiceSlider, p.peopleVoiceSlider, p.effectVoiceSlider }.Select(s => s.GetComponent<UISlider>().sliderValue));
        Assert.False(p.chkShadow.GetComponent<UICheckbox>().isChecked);
        Assert.Equal(0f, p.mainLight.shadowStrength);
        Assert.False(p.chkPenGang.GetComponent<UICheckbox>().isChecked);
        Assert.Equal(Color.gray, p.chkPenGang.GetComponentInChildren<UILabel>().color);
        Assert.Equal("desk3", DeskTexture().name);
        Assert.Equal("back2", BackTexture().name);
    }

    [Fact]
    public void WindowButtonsSwitchFullScreenMinimiseRestoreAndClose()
    {
        TestSetup.Fresh();
        // The window is registered for the user32 calls, and minimising is checked by its exact
        // line in TestSetup.User32Log.
        KernelServer.U32_SetWindow("MJ", true);
        SetPanelCtr p = Panel();
        EngineHost.Step();
        Click(p.btnMax);
        Assert.True(Screen.fullScreen && p.btnWindow.activeSelf && !p.btnMax.activeSelf);
        Click(p.btnMin);
        Assert.False(Screen.fullScreen);
        Assert.Contains("ShowWindow 1 2", File.ReadAllLines(TestSetup.User32Log));
        Click(p.btnWindow);
        Assert.True(p.btnMax.activeSelf && !p.btnWindow.activeSelf);
        // Restoring returns to the sceneWidth and sceneHeight set in Panel, 1024x768 windowed.
        Assert.Equal((1024, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
        Click(p.btnCloseApp);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void VoiceButtonsMuteAndStoreTheReversedFlag()
    {
        TestSetup.Fresh();
        SetPanelCtr p = Panel();
        EngineHost.StepSeconds(1f);
        // The stored flag is the reverse of mute: 0 once muted and 1 once sound is back.
        Click(p.btnVoiceOn);
        Assert.True(p.btnVoiceOff.activeSelf && !p.btnVoiceOn.activeSelf);
        Assert.All(AudioPlayCtr.instance.audioViews, a => Assert.True(a.mute));
        Assert.Equal(0, PlayerPrefs.GetInt("isSound"));
        Click(p.btnVoiceOff);
        Assert.True(p.btnVoiceOn.activeSelf && !p.btnVoiceOff.activeSelf);
        Assert.All(AudioPlayCtr.instance.audioViews, a => Assert.False(a.mute));
        Assert.Equal(1, PlayerPrefs.GetInt("isSound"));
    }

    [Fact]
    public void DeskClothWrapsAfterThirteenAndAMissingCardBackIsLoggedButSaved()
    {
        TestSetup.Fresh();
        // Thirteen desk textures, desk1 to desk13, are registered, but for card backs only back1
        // exists.
        SetPanelCtr p = Panel(Enumerable.Range(1, 13).Select(i => "desk" + i).Append("back1").ToArray());
        EngineHost.StepSeconds(1f);
        Assert.Equal(("desk9", "back1"), (DeskTexture().name, BackTexture().name));   // the saved defaults
        // From the default 9, four clicks reach 13 and the fifth wraps to 1, in both the texture
        // and the stored deskUI.
        for (int i = 0; i < 4; i++)
        {
            Click(p.btnDeskUI);
        }
        Assert.Equal(("desk13", 13), (DeskTexture().name, PlayerPrefs.GetInt("deskUI")));
        Click(p.btnDeskUI);
        Assert.Equal(("desk1", 1), (DeskTexture().name, PlayerPrefs.GetInt("deskUI")));

        // Card back 1 advances to 2, which has no texture, so the lookup's KeyNotFoundException is
        // logged, cardUI 2 is still saved and back1 stays shown.
        Click(p.btnCardBgUI);
        Assert.Equal(("back1", 2), (BackTexture().name, PlayerPrefs.GetInt("cardUI")));
        Assert.Contains(EngineHost.Log, l => l.Contains("KeyNotFoundException"));
    }

    [Fact]
    public void ScreenshotGoesToTheDesktopAndTheTipHidesAfterAMoment()
    {
        TestSetup.Fresh();
        string desktop = Path.Combine(TestSetup.Dir, "Desktop");
        Directory.CreateDirectory(desktop);
        // XDG_DESKTOP_DIR points the desktop at a folder inside the test directory, and it is
        // cleared again in finally.
        Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
        try
        {
            SetPanelCtr p = Panel();
            EngineHost.Step();
            Click(p.btnCutScreen);
            // Two frames are stepped before the file is looked for.
            EngineHost.Step(2);
            string shot = Assert.Single(Directory.GetFiles(desktop, "XueZhan*.png"));
            // 0x89 is the first byte of the PNG signature.
            Assert.Equal(0x89, File.ReadAllBytes(shot)[0]);
            Assert.True(p.tipMsg.activeSelf);
            Assert.Equal("截图也保存至桌面", p.tipMsg.GetComponentInChildren<UILabel>().text);
            // The tip hides within one second.
            EngineHost.StepSeconds(1f);
            Assert.False(p.tipMsg.activeSelf);
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
        }
    }

    [Fact]
    public void PageHelpCardTypeAndShadowButtons()
    {
        TestSetup.Fresh();
        SetPanelCtr p = Panel();
        EngineHost.StepSeconds(1f);
        Click(p.panelBtnVoice);
        Assert.True(p.panelPub.activeSelf && p.panelVoice.activeSelf && !p.panelView.activeSelf);
        // The selected page's Background sprite ends in 1, and the other page's ends in 2.
        Assert.Equal("Voice/VoiceSet1", p.panelBtnVoice.GetComponentInChildren<UISprite>().spriteName);
        Assert.Equal("View/ViewSet2", p.panelBtnView.GetComponentInChildren<UISprite>().spriteName);
        Click(p.panelBtnView);
        Assert.True(p.panelView.activeSelf && !p.panelVoice.activeSelf);
        p.musicVoiceSlider.GetComponent<UISlider>().sliderValue = 0.1f;
        // Cancel drops the slider change, so music stays at its default 0.5.
        Click(p.btnCancel);
        Assert.False(p.panelPub.activeSelf || p.panelView.activeSelf);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("music"));

        Click(p.btnHelp);
        Assert.True(p.helpPanel.activeSelf);
        Click(p.btnHelpOK);
        Assert.False(p.helpPanel.activeSelf);
        Click(p.btnCardType);
        Assert.True(p.cardType.activeSelf);
        // Shadow is on by default, so one click turns it off: isShadow becomes 0 and strength
        // becomes 0.
        Click(p.chkShadow);
        Assert.Equal((0, 0f), (PlayerPrefs.GetInt("isShadow"), p.mainLight.shadowStrength));
    }

    [Theory]
    [InlineData("844x600", 1920, 844, 600)]
    [InlineData("1024x768", 1920, 1024, 768)]
    [InlineData("1195x850", 1920, 1195, 850)]
    [InlineData("1406x1000", 1920, 1406, 1000)]
    [InlineData("1195x850", 1024, 800, 600)]
    [InlineData("最佳", 1920, 800, 600)]
    public void ResolutionListSizesTheWindowWithinTheDesktop(string pick, int desktopWidth, int width, int height)
    {
        TestSetup.Fresh();
        EngineHost.DesktopWidth = desktopWidth;
        // Height is width times 9/16, so 1080 for 1920 and 576 for 1024.
        EngineHost.DesktopHeight = desktopWidth * 9 / 16;
        SetPanelCtr p = Panel();
        EngineHost.Step();
        // The window starts at 800x600. OnSelect true changes nothing, and the size is applied on
        // OnSelect false.
        Screen.SetResolution(800, 600, false);
        GameObject list = pick == "最佳" ? p.popListQuality : p.popListResolution;
        list.GetComponent<UIPopupList>().selection = pick;
        list.SendMessage("OnSelect", true);
        Assert.Equal((800, 600), (Screen.width, Screen.height));
        list.SendMessage("OnSelect", false);
        // Worked cases: each pick fits a 1920-wide desktop and is applied as listed. 1195x850 does
        // not fit the 1024x576 desktop and falls back to 800x600, as does the quality list's
        // entry.
        Assert.Equal((width, height), (Screen.width, Screen.height));
    }

    [Fact]
    public void HoverShowsOneTooltipPerButtonWhichAClickHides()
    {
        TestSetup.Fresh();
        SetPanelCtr p = Panel();
        // btnDeskUI is placed at y 0.7 to check that its tip takes the button's height.
        p.btnDeskUI.transform.position = new Vector3(0, 0.7f, 0);
        EngineHost.Step();
        EngineHost.MousePosition = new Vector3(500, 400, 0);
        p.btnSet.SendMessage("OnHover", true);
        Transform row = p.btnSet.transform.parent;
        // Tooltips are Tips(Clone) instances created under the hovered button's parent row.
        GameObject tip = row.Find("Tips(Clone)").gameObject;
        Assert.True(tip.activeSelf);
        Assert.Equal("设置", tip.GetComponentInChildren<UILabel>().text);
        p.btnSet.SendMessage("OnHover", false);
        Assert.False(tip.activeSelf);
        p.btnSet.SendMessage("OnHover", true);
        // Hovering again shows the same tip object that hover-off hid.
        Assert.True(tip.activeSelf);
        p.btnDeskUI.SendMessage("OnHover", true);
        GameObject[] tips = row.Cast<Transform>().Where(t => t.name == "Tips(Clone)").Select(t => t.gameObject).ToArray();
        // A second button gets its own clone, so the row holds two, the second for btnDeskUI.
        Assert.Equal(2, tips.Length);
        Assert.Equal("新桌布", tips[1].GetComponentInChildren<UILabel>().text);
        Assert.Equal(0.7f, tips[1].transform.position.y, 4);
        Click(p.btnSet);
        // Clicking a button hides its tip.
        Assert.False(tip.activeSelf);
    }
}
