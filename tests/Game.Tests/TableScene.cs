// Test fixture (not in the game): the main scene ("Main4") as the scene and ResLoadController build
// it: the InitGameInfo object with its game components, cameras, the prefabs and tables the loader
// hands over (SetPrefabRef/SetUIRef/SetUIRootRef/BindHandsRef/FxUISetRef/SetCardCountRef/SetSeZiRef),
// each with the named children and components the code looks up. Connect() then starts the kernel.
using System;
using System.Collections.Generic;
using System.Reflection;
using CMD_SPARROW;
using UnityEngine;

public static partial class TableScene
{
    /// <summary>
    /// The "InitGameInfo" object that Build makes and returns. Open and Get read its components,
    /// and Connect calls Build again only when this is C# null or a Unity object that has been
    /// destroyed.
    /// </summary>
    public static GameObject Game;      // "InitGameInfo"
    /// <summary>
    /// Set by Build from BuildUI before any SetUIRef call; Get falls back to its components when
    /// Game lacks the requested type.
    /// </summary>
    public static GameObject UI;        // "UIBaseTemp", the UI root
    public static GameObject Desk;      // "TableTemp"
    public static GameObject MainCamera;
    /// <summary>
    /// Hand objects indexed by seat 0..3 and filled by Build's hand loop, with Nv holding the woman
    /// hands and Nan the man hands. DealTable walks both arrays to set each hand's wall layout.
    /// </summary>
    public static GameObject[] Nan = new GameObject[4];
    public static GameObject[] Nv = new GameObject[4];

    // Child paths; '*' stands for 0..3; after ':' the components (R renderer, S sprite, L label,
    // M mesh collider, K box collider + rigidbody, D DestoryAllCard, W WashDeskCards, P PointEvt).
    static readonly string[] TablePaths = { "Tabel_Beijing/Diban:D", "group2:R", "group2/Fangkuai_Boli:R", "group2/deng*:R",
        "group2/pos*:R", "group4", "group3/pos*", "mian:M", "zhuozi_podu" };
    /// <summary>
    /// Each card template gets Card0..Card3, each with a renderer, box collider and rigidbody and a
    /// renderer child "xia", plus Point0..Point3. The hand, wall, discard and claim templates all
    /// use this same set.
    /// </summary>
    static readonly string[] CardsPaths = { "Card*:RK", "Card*/xia:R", "Point*" };
    /// <summary>
    /// Made once per seat under AnchorBorder0..3; BuildUI wires that seat's "Time/time1" and
    /// "Time/time2" into its ShowTime.
    /// </summary>
    static readonly string[] SeatPaths = { "Bar:S", "Bar/Border:S", "Bar/WLanSte:S", "Bar/GoldScore:L", "Bar/Name:L", "Bar/Action:S",
        "View", "View/GoldScore:L", "View/Name:L", "Score:L", "Score/wait:S", "Time", "Time/time1:S", "Time/time2:S" };
    /// <summary>
    /// Named children the UI components look up. BuildUI points several panel fields at these paths
    /// through Find (Anchor4DinTip, UITing/tingPanel, JieSuanPanel, DinQuePane).
    /// </summary>
    static readonly string[] UIPaths = { "OffSetConn", "OffSetConn/link*:S", "JieSuanPanel", "JieSuanPanel/Player*/Name:L",
        "JieSuanPanel/Player*/Score:L", "JieSuanPanel/cardItem:S", "OffSetTip", "DinQuePane", "Anchor4DingQue/OffSet/pos*:S",
        "Anchor4DinTip/DinQueTipBg:S", "Anchor4DinTip/pos*:S", "UITing/tingPanel/tingItem:S", "UITing/tingPanel/tingItem/CardSpr:S",
        "UITing/tingPanel/tingItem/Label:L" };
    // SetPanelCtr buttons and their UIButtonSoundMJ keys (SetPanelCtr.EU_BTN_KEY.BTN_/SLIDER_...).
    const string PanelKeys = "btnCutScreen CUT_SCRENE btnCloseApp CLOSE_APP btnHelp HRLP btnMax FULL_SCRENE btnMin MIN_SCRENE "
        + "btnWindow DEF_SCRENE btnSet PANEL_SET btnVoiceOn ON_VOICE btnVoiceOff OFF_VOICE btnDeskUI UP_DESKUI btnCardBgUI UP_CARD_BG "
        + "btnCardType CARD_TYPE tuoGuanBtn ON_AUTO exitTuoGuan OFF_AUTO btnHelpOK HRLP panelBtnView PANEL_VIEW "
        + "panelBtnVoice PANEL_VOICE btnOk SAVE_USER_CFG btnCancel HIDE_NOW_PANEL chkShadow CHK_SHADOW chkPenGang CHK_PENGANG "
        + "chkFlyCard FLY_CARD musicVoiceSlider *BGM_VOICE effectVoiceSlider *EFFECT_VOICE peopleVoiceSlider *PEOPLE_VOICE "
        + "popListQuality QUALITY popListResolution NO_CMD";
    /// <summary>
    /// Holds every member of EU_EFFECT_ID, so Build makes one effect object per member and the
    /// three lookups handed to FxUISetRef each find an entry.
    /// </summary>
    static readonly GameLogic.EU_EFFECT_ID[] FxIds = (GameLogic.EU_EFFECT_ID[])Enum.GetValues(typeof(GameLogic.EU_EFFECT_ID));

    /// <summary>The table after the loader: every ref handed over, nothing seated, kernel not started.</summary>
    public static GameObject Build()
    {
        // Runs first because the seat-marker loop below reads cardsKV["wei0".."wei3"], which
        // Tables fills.
        Tables();
        MainCamera = Node(null, "Main Camera");
        MainCamera.AddComponent<Camera>();
        GameObject uiCamera = Node(null, "UICamera");
        uiCamera.AddComponent<Camera>();
        Node(null, "Head").AddComponent<Light>();
        Node(null, "Scence");
        Node(null, "HandBase");
        // A root with a MeshRenderer and a PointEvt, from Node's codes R and P.
        Node(null, "FlyPointTemp:RP");

        // The scene object: wired before Awake, as the scene keeps it.
        Game = Inactive("InitGameInfo");
        GameLogic logic = Game.AddComponent<GameLogic>();
        Game.AddComponent<MaJhongControllers>();
        Game.AddComponent<OpenInterface>();
        Game.AddComponent<SeZiCtr>();
        Game.AddComponent<CardsCounter>();
        Game.AddComponent<UITweenScore>();
        AudioPlayCtr audio = Game.AddComponent<AudioPlayCtr>();
        audio.mainCamera = MainCamera;
        audio.uiCamera = uiCamera;
        // Four slots each, matching the seat indices 0..3 passed to BindHandsRef below.
        logic.HandsNan = new GameObject[4];
        logic.HandsNv = new GameObject[4];
        logic.alphaMat = new Material { name = "alpha" };
        Game.SetActive(true);

        // Package 0: the table pieces.
        Desk = Make("TableTemp", TablePaths);
        for (int i = 0; i < 4; i++)
        {
            // Seat marker pos i starts with texture "wei"+i. After seating, the marker at view 3
            // shows "wei1" in the tests, so this is only the starting state.
            Desk.transform.FindChild("group2/pos" + i).gameObject.renderer.material.mainTexture = ResLoadController.cardsKV["wei" + i];
        }
        // An empty path before ':' leaves Node on Desk itself, so this adds a MeshRenderer to the
        // TableTemp root and tags that root "DESK".
        Node(Desk, ":R").tag = "DESK";
        // The same FourWallTemp object goes to both GameLogic and MaJhongControllers below, and
        // EndTable later tags its Card0..Card3 "CardWall".
        GameObject four13 = Make("Four13Temp", CardsPaths), wall = Make("FourWallTemp", CardsPaths);
        GameObject fourOut = Make("FourOutTemp", CardsPaths), fourPeng = Make("FourPengTemp", CardsPaths);
        // FourOpenTemp gets Pos0..Pos3; FourWashTemp gets WashDeskCards on its root through the
        // ":W" path.
        GameObject fourOpen = Make("FourOpenTemp", "Pos*"), wash = Make("FourWashTemp", ":W");
        // Two dice children for SeZiCtr, and four renderer children for CardsCounter.
        GameObject sezi = Make("SeZiTemp", "SeZi1", "SeZi2"), count = Make("CardCountTemp", "CardFront:R", "CardFront2:R", "CardBg:R", "CardBg2:R");
        Make("LightsTemp");
        GameObject flash = Make("FlashMe");
        logic.SetPrefabRef(four13, wall, fourOut, fourPeng, Desk, wash);
        Game.GetComponent<MaJhongControllers>().SetPrefabRef(wall, fourOpen, Desk, flash);
        Game.GetComponent<CardsCounter>().SetCardCountRef(count);
        Game.GetComponent<SeZiCtr>().SetSeZiRef(sezi);

        // Package 1: the UI root and its panels.
        UI = BuildUI(uiCamera);
        Game.GetComponent<MaJhongControllers>().SetUIRef(UI);
        logic.SetUIRef(UI);
        Game.GetComponent<OpenInterface>().SetUIRootRef(UI);

        // Package 2: the hands, one man's and one woman's per seat.
        GameObject nvClone = Make("@NvClone", "Nshou_R"), nanClone = Make("@NanClone", "Nanshou_R");
        for (int i = 0; i < 4; i++)
        {
            // Seat i gets both a woman's and a man's hand; both go to BindHandsRef together with
            // i.
            Nv[i] = Hand("@NvShou" + i, i, true);
            Nan[i] = Hand("@NanShou" + i, i, false);
            logic.BindHandsRef(Nv[i], Nan[i], i, nvClone, nanClone);
        }

        // Package 8: the effects.
        var fx = new Dictionary<GameLogic.EU_EFFECT_ID, GameObject>();
        foreach (GameLogic.EU_EFFECT_ID id in FxIds)
        {
            // Added while the object is inactive, so FxState's Awake runs at SetActive(true),
            // after both components are on the object.
            GameObject go = Inactive("Fx" + id);
            go.AddComponent<ParticleSystem>();
            go.AddComponent<FxState>();
            go.SetActive(true);
            fx[id] = ResLoadController.fxsKV[id] = go;
        }
        // Only the gang, hu and peng effects are passed here; the rest are reachable through
        // ResLoadController.fxsKV.
        logic.FxUISetRef(fx[GameLogic.EU_EFFECT_ID.ACTION_GANG], fx[GameLogic.EU_EFFECT_ID.ACTION_HU], fx[GameLogic.EU_EFFECT_ID.ACTION_PENG]);
        return Game;
    }

    /// <summary>
    /// Looked up on each access, so it follows a rebuilt Game.
    /// </summary>
    public static OpenInterface Open
    {
        get { return Game.GetComponent<OpenInterface>(); }
    }

    /// <summary>
    /// Looks on Game first and on UI only when that lookup gives null; panels such as SetPanelCtr
    /// and UIGangPengHu live on UI.
    /// </summary>
    public static T Get<T>() where T : Component
    {
        return Game.GetComponent<T>() ?? UI.GetComponent<T>();
    }

    /// <summary>Build, a frame for Start, the key, ClientInitKX; the kernel's me chair and users entered
    /// in order (first = oneself), one frame after.</summary>
    public static void Connect(ushort meChair = 0, params TagUserData[] users)
    {
        // The first test catches a table that was never built. The second catches a Game object
        // Unity has destroyed while the static field still refers to it.
        if (Game == null || !Game)
        {
            Build();
        }
        EngineHost.Step();
        // ClientInitKX reads this stored key. The tests show it trims surrounding spaces and, when
        // no key is stored, takes the third command-line argument.
        PlayerPrefs.SetString("KeyValue", "TESTKEY");
        KernelServer.KX_SetMeChair(meChair);
        Open.ClientInitKX();
        for (int i = 0; i < users.Length; i++)
        {
            // Users fill chairs from meChair onwards and wrap past 3: with meChair 2 and four
            // users, the chairs are 2, 3, 0, 1. A fifth user would repeat meChair's chair, which
            // the game ignores as a repeated chair.
            KernelServer.Enter((ushort)((meChair + i) % 4), users[i]);
        }
        EngineHost.Step();
    }

    /// <summary>A user as the kernel keeps it (gender 1 man, 2 woman; status 3 ready).</summary>
    public static TagUserData User(string name, byte gender = 1, byte status = 2, long gold = 1000)
    {
        // The user ID is the name's hash, so equal names give equal IDs within a run. Gold fills
        // both lGameGold and lScore, and the default status is 2, which is not ready.
        return new TagUserData { dwUserID = (uint)name.GetHashCode(), cbGender = gender, cbUserStatus = status, lGameGold = gold, lScore = gold, szNickName = name, dwLevelScore = 500 };
    }

    /// <summary>Connect with four players seated (chair 0 = oneself at view 2).</summary>
    public static void Seated()
    {
        // Chairs 0..3 in order are Me, East (woman), North and West (woman). With chair 0 at view
        // 2, East sits at view 3 and West at view 1.
        Connect(0, User("Me"), User("East", 2), User("North"), User("West", 2));
    }

    /// <summary>A GS_FREE scene with each chair's ready seconds, then a frame; whether it was handled.</summary>
    public static bool Free(params int[] seconds)
    {
        // The kernel's return value says whether the game handled the scene; the frame after it
        // lets the scene's follow-up run.
        bool handled = KernelServer.Scene(TCProtocol.EU_GAME_STATUS.GS_FREE, new CMD_S_StatusFree { nSecond = seconds });
        EngineHost.Step();
        return handled;
    }

    /// <summary>
    /// Fills the loader tables the build reads: seat textures wei0..wei3 and their "r" variants, 14
    /// desk and 14 back textures numbered 0..13, and game audio clips "1".."18". Each asset is
    /// named after its key.
    /// </summary>
    static void Tables()
    {
        for (int i = 0; i < 4; i++)
        {
            ResLoadController.cardsKV["wei" + i] = new Texture2D(4, 4) { name = "wei" + i };
            ResLoadController.cardsKV["wei" + i + "r"] = new Texture2D(4, 4) { name = "wei" + i + "r" };
        }
        for (int i = 0; i <= 13; i++)
        {
            ResLoadController.desksKV["desk" + i] = new Texture2D(4, 4) { name = "desk" + i };
            ResLoadController.desksKV["back" + i] = new Texture2D(4, 4) { name = "back" + i };
        }
        for (int i = 1; i <= 18; i++)
        {
            ResLoadController.gameAudiosKV[i.ToString()] = new AudioClip { name = i.ToString() };
        }
    }

    /// <summary>
    /// The UI stays inactive while its components are added and wired, so their Awake runs at the
    /// final SetActive(true) with every field filled.
    /// </summary>
    static GameObject BuildUI(GameObject uiCamera)
    {
        GameObject ui = Make("UIBaseTemp", UIPaths);
        ui.SetActive(false);
        for (int i = 0; i < 4; i++)
        {
            // Each seat anchor is its own root until it is reparented under the UI, so its Time
            // children are found by paths relative to the seat.
            GameObject seat = Make("AnchorBorder" + i, SeatPaths);
            seat.transform.parent = ui.transform;
            ShowTime time = seat.transform.FindChild("Time").gameObject.AddComponent<ShowTime>();
            time.time1 = seat.transform.FindChild("Time/time1").gameObject;
            time.time2 = seat.transform.FindChild("Time/time2").gameObject;
        }
        // The panels whose still-null public GameObject and UISprite fields get placeholder
        // children in the reflection loop below.
        Type[] kinds = { typeof(SetPanelCtr), typeof(UIGameReady), typeof(UIGangPengHu), typeof(UIDinQueTime), typeof(UITimeSize),
            typeof(UITing), typeof(UITweenJieSuan), typeof(UIShowCalculate) };
        // These four panels get their named fields from UIPaths first; since those fields are then
        // non-null, the reflection loop skips them.
        SetPanelCtr panel = ui.AddComponent<SetPanelCtr>();
        panel.dinQueTop = Find(ui, "Anchor4DinTip");
        panel.UICamera = uiCamera.GetComponent<Camera>();
        UITing ting = ui.AddComponent<UITing>();
        ting.tingPanel = Find(ui, "UITing/tingPanel");
        ting.tingItem = Find(ui, "UITing/tingPanel/tingItem");
        UITweenJieSuan jieSuan = ui.AddComponent<UITweenJieSuan>();
        jieSuan.jieSuanPanel = Find(ui, "JieSuanPanel");
        jieSuan.cardItem = Find(ui, "JieSuanPanel/cardItem");
        UIDinQueTime dinQue = ui.AddComponent<UIDinQueTime>();
        dinQue.DingQuePanel = Find(ui, "DinQuePane");
        foreach (Type kind in kinds)
        {
            // Finds the four panels added above and adds the other four.
            Component c = ui.GetComponent(kind) ?? ui.AddComponent(kind);
            foreach (FieldInfo f in kind.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only null fields of these two types are filled. For example, UIGameReady's
                // readyBtn becomes the child "UIGameReady/readyBtn" with a UISprite, which is the
                // path the tests look up.
                if (f.GetValue(c) == null && (f.FieldType == typeof(GameObject) || f.FieldType == typeof(UISprite)))
                {
                    GameObject go = Node(Node(ui, kind.Name), f.Name + ":S");
                    // A GameObject field gets the node itself; a UISprite field gets the node's
                    // sprite.
                    f.SetValue(c, f.FieldType == typeof(GameObject) ? go : go.GetComponent<UISprite>());
                }
            }
        }
        // The string alternates field name and key, so each pair starts at an even index.
        string[] keys = PanelKeys.Split(' ');
        for (int i = 0; i < keys.Length; i += 2)
        {
            // Reads the field the reflection loop has just filled, so this loop must come after
            // it; a field left null would fail at AddComponent.
            GameObject go = (GameObject)typeof(SetPanelCtr).GetField(keys[i]).GetValue(panel);
            // A leading '*' marks a slider: "musicVoiceSlider *BGM_VOICE" gives SLIDER_BGM_VOICE,
            // while "btnHelp HRLP" gives BTN_HRLP. Enum.Parse throws for any name EU_BTN_KEY
            // lacks.
            string key = keys[i + 1].StartsWith("*") ? "SLIDER_" + keys[i + 1].Substring(1) : "BTN_" + keys[i + 1];
            go.AddComponent<UIButtonSoundMJ>().Key = (SetPanelCtr.EU_BTN_KEY)Enum.Parse(typeof(SetPanelCtr.EU_BTN_KEY), key);
            Node(go, "Label:L");
            Node(go, "Background:S");
            // Chosen by field name: a "chk" prefix gives UICheckbox, "pop" gives UIPopupList, and
            // a "Slider" suffix gives UISlider. Plain buttons get nothing more.
            Type extra = keys[i].StartsWith("chk") ? typeof(UICheckbox) : keys[i].StartsWith("pop") ? typeof(UIPopupList) : keys[i].EndsWith("Slider") ? typeof(UISlider) : null;
            if (extra != null)
            {
                go.AddComponent(extra);
            }
        }
        // tipsPrefab and tipMsg are placeholders made by the reflection loop; each gets a Label
        // child.
        Node(panel.tipsPrefab, "Label:L");
        Node(panel.tipMsg, "Label:L");
        // Unlike the SetPanelCtr buttons, no Key is set on this one.
        ui.GetComponent<UIGameReady>().readyBtn.AddComponent<UIButtonSoundMJ>();
        UIGangPengHu gph = ui.GetComponent<UIGangPengHu>();
        // Each claim button carries the action type it stands for; the exit button maps to
        // wIK_NULL.
        gph.huBtn.AddComponent<UIButtonHuPeng>().triggerKey = EU_WIK_TYPE.wIK_CHI_HU;
        gph.pengBtn.AddComponent<UIButtonHuPeng>().triggerKey = EU_WIK_TYPE.wIK_PENG;
        gph.gangBtn.AddComponent<UIButtonHuPeng>().triggerKey = EU_WIK_TYPE.wIK_GANG;
        gph.exitBtn.AddComponent<UIButtonHuPeng>().triggerKey = EU_WIK_TYPE.wIK_NULL;
        gph.ziMoBtn.AddComponent<UIButtonHuPeng>().triggerKey = EU_WIK_TYPE.wIK_ZI_MO;
        Node(gph.tempBtnPos, "CardSpr:S");
        // The three ding que choices each carry their own suit key.
        dinQue.wan.AddComponent<SelectModechild>().key = UIDinQueTime.EU_DinQue.Wan;
        dinQue.tiao.AddComponent<SelectModechild>().key = UIDinQueTime.EU_DinQue.Tiao;
        dinQue.tong.AddComponent<SelectModechild>().key = UIDinQueTime.EU_DinQue.Tong;
        ui.SetActive(true);
        return ui;
    }

    /// <summary>
    /// Builds one hand model for a seat: the named bone and mesh children, an Animation, and a
    /// HandController whose room position is the seat index cast to EU_RoomPos.
    /// </summary>
    static GameObject Hand(string name, int seat, bool woman)
    {
        GameObject go = Make(name, "handMaJon:R", "handMaJon/xia:R", "handMeshR:R", "handBone", "hand", "BoneR_2_jie");
        go.AddComponent<Animation>();
        HandController h = go.AddComponent<HandController>();
        h.roomPos = (HandController.EU_RoomPos)seat;
        h.isWoman = woman;
        h.handMaJon = Find(go, "handMaJon");
        h.handMeshR = Find(go, "handMeshR");
        // Four new materials on the hand mesh's renderer.
        h.handMeshR.renderer.materials = new[] { new Material(), new Material(), new Material(), new Material() };
        h.handBone = Find(go, "handBone");
        h.hand = Find(go, "hand");
        // A single ring, the "BoneR_2_jie" child.
        h.Rings = new[] { Find(go, "BoneR_2_jie") };
        return go;
    }

    /// <summary>
    /// Returns null instead of throwing when the path is missing; a caller that chains on the
    /// result fails there instead.
    /// </summary>
    public static GameObject Find(GameObject root, string path)
    {
        Transform t = root.transform.FindChild(path);
        return t == null ? null : t.gameObject;
    }

    /// <summary>
    /// Inactive from creation, so components added before activation wake only at SetActive(true).
    /// </summary>
    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>A root object with the given child paths ("a/b:RS"; '*' = 0..3; a path ":X" puts X on the root).</summary>
    public static GameObject Make(string name, params string[] paths)
    {
        GameObject root = new GameObject(name);
        foreach (string p in paths)
        {
            for (int i = 0; i < (p.Contains('*') ? 4 : 1); i++)
            {
                Node(root, p.Replace("*", i.ToString()));
            }
        }
        return root;
    }

    /// <summary>Finds or makes the child at path under parent (a root when parent is null) and adds
    /// the components coded after ':'.</summary>
    public static GameObject Node(GameObject parent, string path)
    {
        // "group2/deng0:R" splits into the path "group2/deng0" and the codes "R"; a path without
        // ':' has no codes.
        string[] pc = path.Split(':');
        GameObject go = parent;
        // An empty path, as in ":R", keeps go as the parent, so the codes land on the parent.
        if (pc[0].Length > 0)
        {
            foreach (string n in pc[0].Split('/'))
            {
                // With a null parent, the first segment becomes a new root and later segments nest
                // under it. Under a parent, an existing child of that name is reused, so repeated
                // calls add components but no duplicate nodes.
                Transform t = go == null ? null : go.transform.FindChild(n);
                GameObject child = t != null ? t.gameObject : new GameObject(n);
                if (t == null && go != null)
                {
                    child.transform.parent = go.transform;
                }
                go = child;
            }
        }
        // Letters the switch does not know are skipped.
        foreach (char c in pc.Length > 1 ? pc[1] : "")
        {
            switch (c)
            {
                case 'R': go.AddComponent<MeshRenderer>().sharedMaterial = new Material(); break;
                case 'S': go.AddComponent<UISprite>().spriteName = ""; break; // a prefab's strings are ""
                case 'L': go.AddComponent<UILabel>().text = ""; break;
                case 'M': go.AddComponent<MeshCollider>(); break;
                case 'K': go.AddComponent<BoxCollider>(); go.AddComponent<Rigidbody>(); break;
                case 'D': go.AddComponent<DestoryAllCard>(); break;
                case 'W': go.AddComponent<WashDeskCards>(); break;
                case 'P': go.AddComponent<PointEvt>(); break;
            }
        }
        return go;
    }
}
