/*
 * Drives the in-game settings bar. Start wires NGUI buttons, checkboxes, sliders and popup lists
 * to three shared handlers, which branch on the integer Key of each control's UIButtonSoundMJ
 * component. Awake first resets PlayerPrefs to defaults when the stored version tag differs.
 * CheckPlayerSet runs WaitCheckTime seconds after Start and pushes the saved values back into the
 * controls, the light and the table textures. Clicks change window size, sound, auto-play,
 * screenshots and the right-hand detail panels, with lastActivePanel and lastPanelKey tracking
 * which panel is open, while each hover tip is built once and then cached by key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// 设置面板的控制
/// </summary>
public class SetPanelCtr : MonoBehaviour
{

    /// <summary>
    /// 界面按钮枚举
    /// </summary>
    public enum EU_BTN_KEY : int
    {
        /// <summary>
        /// Values are implicit and sequential from 0, and ButtonHoverToDo and ButtonClickToDo
        /// compare UIButtonSoundMJ.Key against these ints, so inserting or reordering a member
        /// changes every button's meaning.
        /// </summary>
        BTN_NO_CMD = 0,
        BTN_CUT_SCRENE,//截屏
        BTN_CLOSE_APP,//关闭程序
        BTN_HRLP,//帮助界面
        BTN_FULL_SCRENE,//全屏
        BTN_MIN_SCRENE,//最小屏
        BTN_DEF_SCRENE,//恢复屏
        BTN_PANEL_SET,//拍下面板
        BTN_ON_VOICE,//打开声音
        BTN_OFF_VOICE,//关闭声音
        BTN_UP_DESKUI,//更新桌布
        BTN_UP_CARD_BG,//更新扑克背景
        BTN_ON_AUTO,//打开托管
        BTN_OFF_AUTO,//关闭托管
        BTN_SAVE_USER_CFG,//确定保存配置
        BTN_HIDE_NOW_PANEL,//隐藏当前面板
        BTN_GOON_GAME,//继续游戏
        BTN_PANEL_VIEW,//视频面板
        BTN_PANEL_VOICE,//声音面板
        SLIDER_PEOPLE_VOICE,//人声音
        SLIDER_EFFECT_VOICE,//效果音
        SLIDER_BGM_VOICE,//背景音
        BTN_CHK_SHADOW, //阴影
        BTN_CHK_PENGANG, //高清牌
        BTN_QUALITY, //画质
        BTN_CARD_TYPE, //牌型
        BTN_FLY_CARD, //飞牌
        BTN_MY_BOX //我的百宝箱
    };

    /// <summary>
    /// 窗口显示命令
    /// </summary>
    public enum EU_Window_ID : int
    {
        /// <summary>
        /// Passed as the nCmdShow argument of ShowWindow; the click handler uses only
        /// SW_SHOWMINIMIZED.
        /// </summary>
        SW_SHOWNORMAL = 1,//形式窗体按最近尺寸和位置显示  
        SW_SHOWMINIMIZED = 2,//窗口最小化
        SW_SHOWMAXIMIZED = 3,//以最大化窗口形式显示窗口  
        SW_SHOW = 5, //以窗口原来的大小激活显示窗口
        SW_SHOWDEFAULT = 6, //根据程序的启动信息设定程序主窗口的显示
        SW_RESTORE = 9
    };

    /// <summary>
    /// Windowed size restored by the BTN_DEF_SCRENE button and also applied for the "1024x768"
    /// resolution entry, whatever numbers the inspector holds.
    /// </summary>
    public int sceneWidth;//窗体宽度
    public int sceneHeight;//窗体高度

    /// <summary>
    /// Shared backdrop shown together with whichever detail panel ActivePanel opens, and hidden
    /// again by UnShowNowPanel.
    /// </summary>
    public GameObject panelPub;//背景面板
    public GameObject panelVoice;//声音面板
    public GameObject panelView;//视频面板

    public GameObject cardType;//牌型提示
    /// <summary>
    /// 按钮控件
    /// </summary>
    public GameObject btnCloseApp = null;
    public GameObject btnHelp = null;
    public GameObject btnCutScreen = null;
    public GameObject btnMax = null;
    public GameObject btnWindow = null;
    public GameObject btnMin = null;
    public GameObject btnSet = null;
    public GameObject btnVoiceOn = null;
    public GameObject btnVoiceOff = null;
    public GameObject btnDeskUI = null;
    public GameObject btnCardBgUI = null;
    public GameObject btnCardType = null;
    public GameObject btnOk = null;
    public GameObject btnCancel = null;
    public GameObject btnHelpOK = null;
    public GameObject panelBtnView = null;
    public GameObject panelBtnVoice = null;
    public GameObject helpPanel = null;

    public GameObject chkShadow = null;
    public GameObject chkPenGang = null;
    public GameObject popListQuality = null;
    public GameObject popListResolution = null;
    public GameObject chkFlyCard = null;
    public GameObject tipsPrefab = null;
    public GameObject tipMsg = null; //提示信息

    public float WaitCheckTime;//检测点击的等待时间
    public Light mainLight = null;//主灯光
    public Camera UICamera = null;

    public GameObject tuoGuanBtn;//托管按钮
    public GameObject exitTuoGuan;//退出托管

    static public GameObject font = null;

    #region===>>定缺小图标的检测
    public GameObject dinQueTop = null;

    /// <summary>
    /// Returns the cached object when present; otherwise it searches the scene by name on every
    /// call, so it keeps returning null and retrying while no object named Anchor4DinTip exists.
    /// </summary>
    public GameObject getDinQueTip()
    {
        if (dinQueTop)
        {
            return dinQueTop;
        }
        dinQueTop = GameObject.Find("Anchor4DinTip");
        return dinQueTop;
    }
    #endregion

    //初始化游戏设置
    void InitGameSet()
    {
        // Defaults are written only right after a wipe. When the stored tag is already "1_2" the
        // method returns here; on a first run or an older tag, DeleteAll clears every key, so each
        // HasKey check below is false and every default is set.
        if (!PlayerPrefs.HasKey("version") || PlayerPrefs.GetString("version") != "1_2")
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("version", "1_2");
            Debug.LogError(">>>Clean All PlayerSet!");
            //无 则添加一个
        }
        else
        {
            return;
        }

        if (!PlayerPrefs.HasKey("deskUI"))
        {
            PlayerPrefs.SetInt("deskUI", 9);
        }

        if (!PlayerPrefs.HasKey("cardUI"))
        {
            PlayerPrefs.SetInt("cardUI", 1);
        }

        if (!PlayerPrefs.HasKey("music"))
        {
            PlayerPrefs.SetFloat("music", 0.5f);
        }
        if (!PlayerPrefs.HasKey("voice"))
        {
            PlayerPrefs.SetFloat("voice", 0.8f);
        }
        if (!PlayerPrefs.HasKey("effect"))
        {
            PlayerPrefs.SetFloat("effect", 0.8f);
        }

        if (!PlayerPrefs.HasKey("isShadow"))
        {
            PlayerPrefs.SetInt("isShadow", 1);
        }
        if (!PlayerPrefs.HasKey("cardVertical"))
        {
            PlayerPrefs.SetInt("cardVertical", 1);
        }

        if (!PlayerPrefs.HasKey("isSound"))
        {
            PlayerPrefs.SetInt("isSound", 1);
        }
        if (!PlayerPrefs.HasKey("Quality"))
        {//默认为最佳
            // Quality level 4 reaches the engine only in this reset path; CheckPlayerSet does not
            // reapply the saved Quality value.
            QualitySettings.SetQualityLevel(4);
            PlayerPrefs.SetInt("Quality", 4);
        }

        if (!PlayerPrefs.HasKey("flyCard"))
        {
            PlayerPrefs.SetInt("flyCard", 0);
        }
    }

    /// <summary>
    /// Anchor shared by every hover tip: x and y are filled from the first hover in their group,
    /// and zero means not yet set.
    /// </summary>
    private Vector2 normalXY = Vector2.zero;
    //检测设置
    void Awake()
    {
        // The keys must exist before CheckPlayerSet reads them, which Awake running before Start
        // and the delayed Invoke ensure.
        InitGameSet();
        cardType.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // Every control registered here must carry a UIButtonSoundMJ component, since all the
        // handlers read its Key to decide what to do.
        UIEventListener.Get(btnCutScreen).onClick += ButtonClickToDo;
        UIEventListener.Get(btnCutScreen).onHover += ButtonHoverToDo;

        UIEventListener.Get(btnCloseApp).onClick += ButtonClickToDo;
        UIEventListener.Get(btnCloseApp).onHover += ButtonHoverToDo;

        UIEventListener.Get(btnHelp).onClick += ButtonClickToDo;
        UIEventListener.Get(btnHelp).onHover += ButtonHoverToDo;

        UIEventListener.Get(btnMax).onClick += ButtonClickToDo;
        UIEventListener.Get(btnMax).onHover += ButtonHoverToDo;

        UIEventListener.Get(btnWindow).onClick += ButtonClickToDo;
        UIEventListener.Get(btnWindow).onHover += ButtonHoverToDo;

        UIEventListener.Get(btnMin).onClick += ButtonClickToDo;
        UIEventListener.Get(btnMin).onHover += ButtonHoverToDo;

        UIEventListener.Get(btnSet).onClick += ButtonClickToDo;
        UIEventListener.Get(btnSet).onHover += ButtonHoverToDo;

        UIEventListener.Get(btnVoiceOff).onClick += ButtonClickToDo;
        UIEventListener.Get(btnVoiceOff).onHover += ButtonHoverToDo;

        UIEventListener.Get(btnVoiceOn).onClick += ButtonClickToDo;
        UIEventListener.Get(btnVoiceOn).onHover += ButtonHoverToDo;

        UIEventListener.Get(btnDeskUI).onClick += ButtonClickToDo;
        UIEventListener.Get(btnDeskUI).onHover += ButtonHoverToDo;

        UIEventListener.Get(btnCardBgUI).onClick += ButtonClickToDo;
        UIEventListener.Get(btnCardBgUI).onHover += ButtonHoverToDo;

        UIEventListener.Get(btnCardType).onClick += ButtonClickToDo;
        UIEventListener.Get(btnCardType).onHover += ButtonHoverToDo;

        //托管面板
        UIEventListener.Get(tuoGuanBtn).onClick += ButtonClickToDo;
        UIEventListener.Get(tuoGuanBtn).onHover += ButtonHoverToDo;

        //帮助面板 OK
        UIEventListener.Get(btnHelpOK).onClick += ButtonClickToDo;

        //退出 托管
        UIEventListener.Get(exitTuoGuan).onClick += ButtonClickToDo;

        //面板按钮
        UIEventListener.Get(panelBtnView).onClick += ButtonClickToDo;
        UIEventListener.Get(panelBtnVoice).onClick += ButtonClickToDo;

        //保存牌局设置
        UIEventListener.Get(btnOk).onClick += ButtonClickToDo;
        UIEventListener.Get(btnCancel).onClick += ButtonClickToDo;

        //声音滑动条
        UIEventListener.Get(musicVoiceSlider).onPress += SliderChangeToDo;
        // Sliders only report presses here; their values are read later by SaveUserCfg.
        UIEventListener.Get(effectVoiceSlider).onPress += SliderChangeToDo;
        UIEventListener.Get(peopleVoiceSlider).onPress += SliderChangeToDo;

        UIEventListener.Get(chkPenGang).onClick += ButtonClickToDo;
        UIEventListener.Get(chkShadow).onClick += ButtonClickToDo;
        UIEventListener.Get(chkFlyCard).onClick += ButtonClickToDo;

        // Quality and resolution lists share one handler that branches on the selected label text.
        UIEventListener.Get(popListQuality).onSelect += PopListSelectToDo;
        UIEventListener.Get(popListResolution).onSelect += PopListSelectToDo;

        exitTuoGuan.SetActive(false);
        panelPub.SetActive(false);
        helpPanel.SetActive(false);
        // lastActivePanel must be non-null before any click reaches ActivePanel or UnShowNowPanel;
        // the view panel is therefore the one BTN_PANEL_SET opens first.
        lastActivePanel = panelView;

        if (!mainLight)
        {
            // Falls back to the scene object named Head when no light is assigned; its
            // shadowStrength is later set by CheckPlayerSet and by the shadow checkbox.
            mainLight = GameObject.Find("Head").GetComponent<Light>();
        }
        // Invoke finds the method by its string name, so renaming CheckPlayerSet silently stops
        // the saved settings from being applied.
        Invoke("CheckPlayerSet", WaitCheckTime);//延时检测设置
    }

    #region----触发处理----

    public void PopListSelectToDo(GameObject go, bool state)
    {
        // Acts only on calls where state is false, and then reads the list's current selection
        // label.
        if (!state)
        {
            string str = go.GetComponent<UIPopupList>().selection;
            // The two quality entries return here without any change; an unmatched label also
            // falls through and does nothing.
            if (str == "普通" || str == "最佳")
            {
                return;
            }
            if (str == "844x600")
            {
                Screen.SetResolution(844, 600, false);
            }
            else if (str == "1024x768")
            {
                // This entry uses sceneWidth and sceneHeight rather than the numbers in the label.
                Screen.SetResolution(sceneWidth, sceneHeight, false);
            }
            else if (str == "1195x850")
            {
                // Uses the last entry of Screen.resolutions as the largest the display offers.
                // Each larger size is applied only if that entry is above it; otherwise the pick
                // is silently ignored.
                Resolution endRes = Screen.resolutions[Screen.resolutions.Length - 1];
                if (endRes.height > 850 && endRes.width > 1195)
                {
                    Screen.SetResolution(1195, 850, false);
                }
            }
            else if (str == "1406x1000")
            {
                Resolution endRes = Screen.resolutions[Screen.resolutions.Length - 1];
                // Example: if the last entry is 1920x1080, both 1080 > 1000 and 1920 > 1406 hold,
                // so 1406x1000 is applied; a display whose last entry is exactly 1406x1000 fails
                // the strict comparison.
                if (endRes.height > 1000 && endRes.width > 1406)
                {
                    Screen.SetResolution(1406, 1000, false);
                }
            }
        }
    }

    /// <summary>
    /// 按钮鼠标移动上去之后提示tips信息
    /// </summary>
    /// <param name="btn"></param>
    private Dictionary<int, GameObject> tipsKV = new Dictionary<int, GameObject>();
    /// <summary>
    /// Shows or hides a per-button tip. The first hover of a key builds the tip from tipsPrefab,
    /// places it, labels it and stores it in tipsKV; later events for that key only toggle the
    /// stored object with state.
    /// </summary>
    private void ButtonHoverToDo(GameObject btn, bool state)
    {
        UIButtonSoundMJ sound = btn.GetComponent<UIButtonSoundMJ>();
        int key = (int)sound.Key;
        //已经创建过的对象直接设置
        if (tipsKV.ContainsKey(key))
        {
            tipsKV[key].SetActive(state);
        }
        else
        {
            // Key 0, BTN_NO_CMD, never gets a tip, and nothing is cached for it.
            if (key > 0)
            {
                Vector3 mousePos = Input.mousePosition;
                // These four keys pin X to the first hover point minus 40 px; all other keys pin Y
                // to the first hover point minus 35 px.
                if (key == (int)EU_BTN_KEY.BTN_UP_CARD_BG || key == (int)EU_BTN_KEY.BTN_UP_DESKUI || key == (int)EU_BTN_KEY.BTN_ON_AUTO || key == (int)EU_BTN_KEY.BTN_CARD_TYPE)
                {//牌面和牌飘背景
                    // Only the first hover in this group sets the X anchor, so every later tip for
                    // these four keys lines up in one column. Example: a first hover at x=500
                    // gives 460 for all of them. An anchor that computes to exactly 0 counts as
                    // unset and is recomputed.
                    if (normalXY.x == 0)
                    {
                        normalXY.x = mousePos.x - 40;
                    }
                    mousePos.x = normalXY.x;
                    mousePos.y -= 10;
                }
                else
                {//锁定Y
                    if (normalXY.y == 0)
                    {
                        // Same rule for the Y anchor shared by all other keys: a first hover at
                        // y=300 puts every such tip on the row y=265.
                        normalXY.y = mousePos.y - 35;
                    }
                    mousePos.y = normalXY.y;
                }
                // From here on, mousePos is a world position through the UI camera, so the switch
                // below can replace its Y with the button's world Y.
                mousePos = UICamera.camera.ScreenToWorldPoint(mousePos);//转换为屏幕坐标显示

                GameObject obj = Instantiate(tipsPrefab, mousePos, btn.transform.rotation) as GameObject;
                // Reparenting puts the tip under the button's parent; its position and scale are
                // set again after the parent change.
                obj.transform.parent = btn.transform.parent;
                obj.transform.position = mousePos;
                obj.transform.localScale = tipsPrefab.transform.localScale; //不知道为什么 vs2012里会导致小1000倍
                // Keys without a case keep whatever label text the prefab carries. Each of the
                // four column keys also replaces the tip's Y with the button's own world Y, which
                // overrides the 10 px drop applied above.
                switch (key)
                {
                    case (int)EU_BTN_KEY.BTN_CUT_SCRENE://截屏
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "截屏";
                        break;
                    case (int)EU_BTN_KEY.BTN_HRLP://帮助
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "简介";
                        break;
                    case (int)EU_BTN_KEY.BTN_OFF_VOICE://静音
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "静音";
                        break;

                    case (int)EU_BTN_KEY.BTN_PANEL_SET://设置
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "设置";
                        break;
                    case (int)EU_BTN_KEY.BTN_MIN_SCRENE://最小化
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "最小";
                        break;
                    case (int)EU_BTN_KEY.BTN_FULL_SCRENE://最大化
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "最大";
                        break;
                    case (int)EU_BTN_KEY.BTN_DEF_SCRENE://还原
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "还原";
                        break;
                    case (int)EU_BTN_KEY.BTN_CLOSE_APP://关闭
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "关闭";
                        break;
                    case (int)EU_BTN_KEY.BTN_ON_VOICE://开启声音
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "音乐";
                        break;
                    case (int)EU_BTN_KEY.BTN_ON_AUTO://托管
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "托管";
                        mousePos.y = btn.transform.position.y;
                        obj.transform.position = mousePos;
                        break;
                    case (int)EU_BTN_KEY.BTN_UP_DESKUI://桌布
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "新桌布";
                        mousePos.y = btn.transform.position.y;
                        obj.transform.position = mousePos;
                        break;
                    case (int)EU_BTN_KEY.BTN_UP_CARD_BG://牌飘背景
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "新牌色";
                        mousePos.y = btn.transform.position.y;
                        obj.transform.position = mousePos;
                        break;
                    case (int)EU_BTN_KEY.BTN_CARD_TYPE://牌型
                        obj.transform.FindChild("Label").GetComponent<UILabel>().text = "牌型";
                        mousePos.y = btn.transform.position.y;
                        obj.transform.position = mousePos;
                        break;
                }
                obj.SetActive(true);
                // Add is reached only for keys not yet in tipsKV, so it never meets a duplicate
                // key.
                tipsKV.Add(key, obj);
            }
        }
    }

    /// <summary>
    /// 声音条改变的结果
    /// </summary>
    bool isSlider = false;//滑动条标识，只有滑动之后才保存
    /// <summary>
    /// On a press of one of the three volume sliders, records that a value may have changed; the
    /// value itself is read and saved only when SaveUserCfg runs. The slider's hover tip is hidden
    /// at the same moment.
    /// </summary>
    void SliderChangeToDo(GameObject go, bool isPress)
    {
        if (isPress)
        {
            UIButtonSoundMJ sound = go.GetComponent<UIButtonSoundMJ>();
            int key = (int)sound.Key;
            //隐藏滑动滑块的提示
            if (tipsKV.ContainsKey(key))
            {
                tipsKV[key].SetActive(false);
            }
            // Presses on any other key leave isSlider unchanged.
            if (key >= 0)
            {
                switch (key)
                {
                    case (int)EU_BTN_KEY.SLIDER_PEOPLE_VOICE://人声音
                        isSlider = true;
                        break;
                    case (int)EU_BTN_KEY.SLIDER_EFFECT_VOICE://效果音
                        isSlider = true;
                        break;
                    case (int)EU_BTN_KEY.SLIDER_BGM_VOICE://背景音
                        isSlider = true;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 按钮的点击事件处理
    /// </summary>
    private void ButtonClickToDo(GameObject btn)
    {
        // Dispatches a click by the control's Key after hiding that key's hover tip, so the tip
        // does not stay over the result of the click.
        UIButtonSoundMJ sound = btn.GetComponent<UIButtonSoundMJ>();
        int key = (int)sound.Key;
        //关闭按钮的提示
        if (tipsKV.ContainsKey(key))
        {
            tipsKV[key].SetActive(false);
        }
        if (key >= 0)
        {
            switch (key)
            {
                case (int)EU_BTN_KEY.BTN_CUT_SCRENE://截屏
                    // Runs as a coroutine because the capture must wait for the end of the frame.
                    StartCoroutine(CaptureScreen());
                    break;
                case (int)EU_BTN_KEY.BTN_CLOSE_APP://关闭程序
                    GameLogic.ExitGame();
                    break;
                case (int)EU_BTN_KEY.BTN_HRLP://游戏帮助界面
                    helpPanel.SetActive(!helpPanel.activeSelf);
                    break;
                case (int)EU_BTN_KEY.BTN_FULL_SCRENE://全屏
                    // The max and restore buttons swap visibility, so only the one matching the
                    // current mode is shown.
                    btn.SetActive(false);
                    btnWindow.SetActive(true);
                    Screen.fullScreen = true;
                    break;
                case (int)EU_BTN_KEY.BTN_MIN_SCRENE://最小屏
                    if (Screen.fullScreen)
                    {
                        Screen.fullScreen = false;
                    }
                    // Leaves full screen first, then minimizes the active window through the Win32
                    // ShowWindow call, which exists only on Windows.
                    ShowWindow(GetActiveWindow(), (int)EU_Window_ID.SW_SHOWMINIMIZED);
                    break;
                case (int)EU_BTN_KEY.BTN_PANEL_SET://拍下面板
                    // Reopens whichever detail panel was shown last, the view panel at first.
                    ActivePanel(lastActivePanel, key);
                    break;
                case (int)EU_BTN_KEY.BTN_ON_VOICE://关闭声音
                    // Each sound button hides itself and shows the other. The stored isSound
                    // value, 0 after this button and 1 after the other, is what CheckPlayerSet
                    // uses to pick the visible button at the next load.
                    btn.SetActive(false);
                    btnVoiceOff.SetActive(true);
                    AudioPlayCtr.instance.SetAllAudio(true);
                    PlayerPrefs.SetInt("isSound", 0);
                    break;
                case (int)EU_BTN_KEY.BTN_OFF_VOICE://打开声音
                    btn.SetActive(false);
                    btnVoiceOn.SetActive(true);
                    AudioPlayCtr.instance.SetAllAudio(false);
                    PlayerPrefs.SetInt("isSound", 1);
                    break;
                case (int)EU_BTN_KEY.BTN_DEF_SCRENE://恢复
                    btn.SetActive(false);
                    btnMax.SetActive(true);
                    Screen.fullScreen = false;
                    Screen.SetResolution(sceneWidth, sceneHeight, false);
                    break;
                case (int)EU_BTN_KEY.BTN_UP_DESKUI://桌布
                    // Cycles through 1..13: below 13 the key steps up (9 becomes 10), and 13 wraps
                    // to 1. The new key is applied to the table, then saved.
                    deskKey = deskKey < 13 ? deskKey += 1 : 1;
                    ChangeDeskTexture(deskKey, true);
                    PlayerPrefs.SetInt("deskUI", deskKey);
                    break;
                case (int)EU_BTN_KEY.BTN_UP_CARD_BG://牌飘背景
                    // Card backs cycle through 1..12 the same way, with 12 wrapping to 1.
                    cardKey = cardKey < 12 ? cardKey += 1 : 1;
                    ChangeDeskTexture(cardKey, false);
                    PlayerPrefs.SetInt("cardUI", cardKey);
                    break;
                case (int)EU_BTN_KEY.BTN_ON_AUTO:
                    // Toggles auto-play by sending the opposite of GameLogic.isTuoGuan; the exit
                    // button below only ever sends false, and only while auto-play is on.
                    if (!GameLogic.isTuoGuan)
                    {
                        GameLogic.SendPlayerUserAI(true);
                    }
                    else
                    {
                        GameLogic.SendPlayerUserAI(false);
                    }
                    break;
                case (int)EU_BTN_KEY.BTN_OFF_AUTO:
                    if (GameLogic.isTuoGuan)
                    {
                        GameLogic.SendPlayerUserAI(false);
                    }
                    break;
                case (int)EU_BTN_KEY.BTN_SAVE_USER_CFG:
                    // Both this button and the hide button save and close the current panel
                    // through SaveUserCfg.
                    SaveUserCfg();
                    break;
                case (int)EU_BTN_KEY.BTN_HIDE_NOW_PANEL:
                    SaveUserCfg();
                    break;
                case (int)EU_BTN_KEY.BTN_PANEL_VOICE:
                    // The chosen tab shows its 1 sprite and the other tab its 2 sprite before the
                    // matching panel opens.
                    btn.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Voice/VoiceSet1";
                    panelBtnView.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "View/ViewSet2";
                    ActivePanel(panelVoice, key);
                    break;
                case (int)EU_BTN_KEY.BTN_PANEL_VIEW:
                    btn.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "View/ViewSet1";
                    panelBtnVoice.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Voice/VoiceSet2";
                    ActivePanel(panelView, key);
                    break;
                case (int)EU_BTN_KEY.BTN_CHK_SHADOW://阴影灯光
                    // Stores the checkbox state as 1 or 0 and sets the light's shadow strength to
                    // 0.8 or 0 to match.
                    bool isShadow = btn.GetComponent<UICheckbox>().isChecked;
                    int shadow = (isShadow) ? 1 : 0;
                    PlayerPrefs.SetInt("isShadow", shadow);
                    mainLight.shadowStrength = isShadow ? 0.8f : 0;
                    break;
                case (int)EU_BTN_KEY.BTN_CHK_PENGANG://高清碰杠
                // These two checkboxes take no action in this handler.
                case (int)EU_BTN_KEY.BTN_FLY_CARD:
                    break;
                case (int)EU_BTN_KEY.BTN_CARD_TYPE:
                    // Toggles the hint panel that Awake hides.
                    cardType.SetActive(!cardType.activeSelf);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 截屏实现
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator CaptureScreen()
    {
        // Saves the screen as a PNG on the desktop. The texture is created at the current screen
        // size, then the coroutine waits for WaitForEndOfFrame so ReadPixels copies a fully
        // rendered frame.
        int width = Screen.width;
        int height = Screen.height;
        Texture2D cutImage = new Texture2D(width, height, TextureFormat.RGB24, false);
        Rect rect = new Rect(0, 0, width, height);
        yield return new WaitForEndOfFrame();
        cutImage.ReadPixels(rect, 0, 0);
        cutImage.Apply();
        // Yielding the texture, which is not a yield instruction, resumes the coroutine on the
        // next frame before encoding.
        yield return cutImage;
        byte[] byts = cutImage.EncodeToPNG();
        //获得当前桌面
        string toPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        // "HH" is the 24-hour clock, so morning and evening shots get different names.
        string name = DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss");
        // The file name is the prefix plus a timestamp to the second; two captures in the same
        // second write the same path, and the later one replaces the earlier.
        name = "XueZhan" + name;
        toPath = toPath + "/" + name + ".png";//拼接完整的路径
        File.WriteAllBytes(toPath, byts);
        // The texture is destroyed explicitly, since a Texture2D is not released by garbage
        // collection alone.
        Destroy(cutImage);
        SetTipsMsg();
    }

    /// <summary>
    /// 关闭当前正在打开的面板
    /// </summary>
    private void UnShowNowPanel()
    {
        // Resetting lastPanelKey to -1 makes the next ActivePanel call hide lastActivePanel before
        // showing its target.
        panelPub.SetActive(false);
        lastActivePanel.SetActive(false);
        lastPanelKey = -1;
    }

    /// <summary>
    /// 保存游戏设置
    /// </summary>
    private void SaveUserCfg()
    {
        // Writes the three slider values to PlayerPrefs and AudioPlayCtr only when a slider was
        // pressed since the last save, then clears the flag; the panel closes either way.
        if (isSlider)
        {
            isSlider = false;
            float value = musicVoiceSlider.GetComponent<UISlider>().sliderValue;
            PlayerPrefs.SetFloat("music", value);
            AudioPlayCtr.instance.ChangeBgmVolume(value);

            value = effectVoiceSlider.GetComponent<UISlider>().sliderValue;
            PlayerPrefs.SetFloat("effect", value);
            AudioPlayCtr.instance.ChangeEffectVolume(value);


            value = peopleVoiceSlider.GetComponent<UISlider>().sliderValue;
            PlayerPrefs.SetFloat("voice", value);
            AudioPlayCtr.instance.ChangePeopleVolume(value);
        }
        UnShowNowPanel();
    }

    #endregion

    #region===>>>检测游戏设置

    /// <summary>
    /// Pushes the saved preferences into the UI: sound buttons, slider values, table and card
    /// textures, the card checkbox with its label colour, and the shadow checkbox with the light.
    /// It runs once, delayed from Start.
    /// </summary>
    public void CheckPlayerSet()
    {
        //声音设置
        if (PlayerPrefs.HasKey("isSound") && PlayerPrefs.GetInt("isSound") == 0)
        {
            btnVoiceOff.SetActive(true);
            btnVoiceOn.SetActive(false);
        }
        else if (PlayerPrefs.HasKey("isSound") && PlayerPrefs.GetInt("isSound") != 0)
        {
            btnVoiceOff.SetActive(false);
            btnVoiceOn.SetActive(true);
        }

        //声音设置
        if (PlayerPrefs.HasKey("music"))
        {
            musicVoiceSlider.GetComponent<UISlider>().sliderValue = PlayerPrefs.GetFloat("music");
        }
        if (PlayerPrefs.HasKey("voice"))
        {
            peopleVoiceSlider.GetComponent<UISlider>().sliderValue = PlayerPrefs.GetFloat("voice");
        }
        if (PlayerPrefs.HasKey("effect"))
        {
            effectVoiceSlider.GetComponent<UISlider>().sliderValue = PlayerPrefs.GetFloat("effect");
        }

        //桌布和牌飘背景设置
        deskKey = PlayerPrefs.GetInt("deskUI");
        // GetInt returns 0 for a missing key, which would produce the texture names desk0 and
        // back0.
        cardKey = PlayerPrefs.GetInt("cardUI");
        ChangeDeskTexture(deskKey, true);
        ChangeDeskTexture(cardKey, false);

        if (PlayerPrefs.HasKey("cardVertical"))
        {
            // The label is white when checked and gray when not, so its colour mirrors the stored
            // cardVertical flag.
            chkPenGang.GetComponent<UICheckbox>().isChecked = (PlayerPrefs.GetInt("cardVertical") > 0) ? true : false;
            if (chkPenGang.GetComponent<UICheckbox>().isChecked)
            {
                chkPenGang.transform.FindChild("Label").GetComponent<UILabel>().color = Color.white;
            }
            else
            {
                chkPenGang.transform.FindChild("Label").GetComponent<UILabel>().color = Color.gray;
            }
        }

        //阴影设置
        if (PlayerPrefs.HasKey("isShadow"))
        {
            chkShadow.GetComponent<UICheckbox>().isChecked = (PlayerPrefs.GetInt("isShadow") > 0) ? true : false;
            mainLight.shadowStrength = chkShadow.GetComponent<UICheckbox>().isChecked ? 0.8f : 0f;
        }
    }

    #endregion

    #region===>>>改变桌布和牌飘

    /// <summary>
    /// 改变游戏桌布
    /// </summary>
    /// <param name="key">桌布的Key</param>
    private void ChangeDeskTexture(int key, bool isDesk)
    {
        // Builds a texture key, desk or back followed by the number, and looks it up in
        // ResLoadController.desksKV. The catch logs any exception, including a missing key;
        // objects changed before the failure keep their new texture.
        try
        {
            string str = "desk" + key;
            if (!isDesk)
            {
                str = "back" + key;
                GameObject[] gos = GameObject.FindGameObjectsWithTag("CardWall");
                foreach (GameObject go in gos)
                {
                    // Setting sharedMaterial changes the material asset itself, so every renderer
                    // sharing it shows the new back.
                    go.transform.FindChild("xia").renderer.sharedMaterial.mainTexture = ResLoadController.desksKV[str.Trim()];
                }

                // Each hand controller gets the same back on its hand model, on its start card
                // background and, when present, on the group at lastCardGroupID - 1.
                foreach (HandController hc in GameLogic.mapHandCTR.Values)
                {
                    GameObject goHand = hc.handMaJon;
                    goHand.transform.FindChild("xia").renderer.sharedMaterial.mainTexture = ResLoadController.desksKV[str.Trim()];
                    hc.SetStartCardBG(str.Trim());
                    if (hc.self13CardsKV.ContainsKey(hc.lastCardGroupID - 1))//自己手里的13张（无所谓玩家位置）
                    {
                        hc.self13CardsKV[hc.lastCardGroupID - 1].transform.FindChild("xia").renderer.sharedMaterial.mainTexture = ResLoadController.desksKV[str.Trim()];
                    }
                }
            }
            else if (ResLoadController.desksKV.ContainsKey(str.Trim()))
            {
                // This branch checks the key first; .material gives each DESK-tagged renderer its
                // own material instance.
                GameObject[] gos = GameObject.FindGameObjectsWithTag("DESK");
                foreach (GameObject go in gos)
                {
                    go.renderer.material.mainTexture = ResLoadController.desksKV[str.Trim()];
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }
    #endregion

    #region===>>>其它

    /// <summary>
    /// 正在显示的面板页面
    /// </summary>
    GameObject lastActivePanel = null;

    /// <summary>
    /// 显示右侧详细设置的面板
    /// </summary>
    /// <param name="go"></param>
    public void ActivePanel(GameObject go, int key)
    {
        // Keys of 0 or less are ignored. A key different from the last one hides the previous
        // panel first; the same key leaves it and shows it again. Example: opening the view tab
        // and then the voice tab hides panelView and shows panelVoice.
        if (key > 0)
        {
            if (lastPanelKey != key)
            {//保存键值
                lastActivePanel.SetActive(false);
            }
            lastPanelKey = key;
            panelPub.SetActive(true);
            go.SetActive(true);
            lastActivePanel = go;
        }
    }


    /// <summary>
    /// 显示提示信息 "截图保存成功,截图也保存在桌面"
    /// </summary>
    public void SetTipsMsg()
    {
        UILabel lbl = tipMsg.transform.FindChild("Label").GetComponent<UILabel>();
        lbl.text = "截图也保存至桌面";
        tipMsg.SetActive(true);
        // The message stays for 0.8 seconds through the Hide coroutine; each call starts its own
        // coroutine.
        StartCoroutine(Hide());
    }

    /// <summary>
    /// 保存了滑动条改变的值
    /// </summary>
    public GameObject musicVoiceSlider = null;
    public GameObject peopleVoiceSlider = null;
    public GameObject effectVoiceSlider = null;
    public System.Collections.IEnumerator Hide()
    {
        yield return new WaitForSeconds(0.8f);
        tipMsg.SetActive(false);
    }

    /// <summary>
    /// 系统默认的2个Key值
    /// </summary>
    private int deskKey;
    /// <summary>
    /// deskKey stays in 1..13 and cardKey in 1..12 once the buttons have cycled them;
    /// CheckPlayerSet loads both from PlayerPrefs.
    /// </summary>
    private int cardKey;
    /// <summary>
    /// -1 means no detail panel is open.
    /// </summary>
    private int lastPanelKey = -1;

    /// <summary>
    /// 系统窗口操作
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
    /// <summary>
    /// 系统方法
    /// </summary>
    [DllImport("user32.dll")]
    protected static extern IntPtr GetActiveWindow();

    private Vector3 cameraPos = new Vector3(0, 2.15f, -35.5f);

    #endregion
}
