/*
 * Runs the client side of a four-seat mahjong table in Unity. It holds static table state that
 * other components read: the view-to-hand map, player records, turn flags and the game phase. It
 * turns server messages into hand animations, effects and UI, and sends the local player's
 * discards, claims and trustee requests back through OpenInterface. Seat joins and leaves that
 * arrive while a seat is busy or the table is locked are queued in updatePlayerKV and replayed one
 * per frame from Update. A round runs from GetCardList through SysSendNewCard, PlayerOutACard,
 * PlayCardPengGang and PlayerHuCards to SysSendGameOver, or is rebuilt from a snapshot by
 * ClientReConn. The later methods analyse the local hand as a 27-slot count array to find winning
 * waits outside the missing suit held in selectMode.
 */
using System.Collections.Generic;
using static GameCMD;
using System;
using UnityEngine;
using System.Collections;

public class GameLogic : MonoBehaviour
{
    /// <summary>
    /// Numbered table phases kept in _gameState. The code here sets GAME_6PLAY after a reconnect,
    /// and SendPlayerUserAI checks for GAME_1WAIT.
    /// </summary>
    public enum EU_GAME_STATE
    {
        GAME_1WAIT = 1,
        GAME_2START = 2,
        GAME_3DESK_OK = 3,
        GAME_4POINT_OK = 4,
        GAME_5DINQUE_OK = 5,
        GAME_6PLAY = 6,
        GAME_7OVER = 7
    }

    /// <summary>
    /// Inclusive card-value ranges for each suit. Values put the suit in the high nibble and the
    /// rank in the low nibble, so 17 is 0x11 (rank 1 of the second suit) and 41 is 0x29 (rank 9 of
    /// the third). selectMode 1, 2 and 3 pick the Wan, Tiao and Tong ranges.
    /// </summary>
    public enum EU_SelectModeVal
    {
        TongMin = 33,
        TongMax = 41,
        WanMin = 1,
        WanMax = 9,
        TiaoMin = 17,
        TiaoMax = 25
    }

    /// <summary>
    /// Picks the delayed action in WaitAndDo. key1 hides every hand's DingQue marker and key2
    /// clears isLock; the other keys have no action there.
    /// </summary>
    public enum EU_WaitTimeKey
    {
        key1 = 1,
        key2 = 2,
        key3 = 3,
        key4 = 4,
        key5 = 5
    }


    public enum EU_CardState
    {
        zeroCardWall = 0,
        oneCardInHand = 1,
        twoCardOut = 2,
        threeCardPengGang = 3,
        fourCardHu = 4
    }

    // CardInfo.CardState: 1 手牌区 4 桌面; 0 while a drawn tile leaves the wall.
    public static class EU_CARD_STATE
    {
        public const byte CARD_DISPATCH = 0;
        public const byte CS_13_CARD = 1;
        public const byte CS_DESK = 4;
    }

    // The mask bits of CMD_SPARROW.EU_WIK_TYPE as the bytes the messages carry.
    public static class MaJhongWik
    {
        public const byte WIK_NULL = (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_NULL;
        public const byte WIK_PENG = (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_PENG;
        public const byte WIK_GANG = (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_GANG;
    }

    public static class EU_ACTION_MASK
    {
        public const byte ACTION_NULL = MaJhongWik.WIK_NULL;
        public const byte ACTION_CHI_HU = (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_CHI_HU;
    }

    public enum EU_ViewID
    {
        View0 = 0,
        View1 = 1,
        View2 = 2,
        View3 = 3
    }

    /// <summary>
    /// Keys into ResLoadController.fxsKV, resolved by FxGetByID. FX_KUNAG_CARDTEMP is not loaded
    /// directly: FxGetByID creates it on demand as a copy of FX_KUANG_CARD.
    /// </summary>
    public enum EU_EFFECT_ID
    {
        FX_EFFECT_NULL = 0,
        FX_GANG_EFCT_ID = 1,
        FX_PENG_EFCT_ID = 2,
        FX_GANG_WIND_ID = 3,//风杠
        FX_GANG_RAIN_ID = 4,
        FX_HU_ZIMO_ID = 5,
        FX_HU_DIAN_ID = 6,
        FX_CHI_CENT_ID = 7,
        FX_CHI_LEFT_ID = 8,
        FX_CHI_RIGHT_ID = 9,
        FX_OUT_CARD = 10,
        FX_KUANG_CARD = 11,
        FX_KUNAG_CARDTEMP = 18,//光框卡Prefab temp
        FX_HU_CARD = 12,
        FX_QUAN_CARD = 13,
        ACTION_CHI = 14,
        ACTION_PENG = 15,
        ACTION_GANG = 16,
        ACTION_HU = 17,
        FX_OUT_CARD_SMALL = 19
    }

    /// <summary>
    /// Only the colour or texture of these materials is copied onto card renderers. blueMat
    /// highlights discards that match a selected card, yellowMat and redMat mark the tile a win was
    /// taken on, dinQueMat tints cards of the missing suit, and alphaMat is cloned to fade a
    /// claimed discard.
    /// </summary>
    public Material alphaMat;
    public Material defaultMat;
    public Material blueMat;
    public Material yellowMat;
    public Material redMat;
    public Material dinQueMat;
    public Material my13CardMat;

    public GameObject mainCamera;
    public GameObject UIRoots;

    public GameObject desk;
    public GameObject PushCube;
    public GameObject handBase;
    public DeskPlayer selfPlayerInfo;
    /// <summary>
    /// Seconds the out-of-suit tip stays visible; Update starts WaitShowTime with it.
    /// </summary>
    public float tipsShowTime;
    /// <summary>
    /// Seconds WiatShowEndUI waits before the result UI. It is also added to the 15-second ready
    /// countdown shown on the other seats.
    /// </summary>
    public int gameOverUITime;

    public GameObject[] HandsNan;
    public GameObject[] HandsNv;
    public UITimeSize uiTimeSize;
    public UIGangPengHu uiGangPenghu;
    //=================================================
    public static ushort selfChairID;
    public static ushort selfViewID;
    /// <summary>
    /// The card the local player has just sent to the server. It stays hidden until PlayerOutACard
    /// animates it and then sets this back to null.
    /// </summary>
    private GameObject HopeOutCard;
    public CardInfo myLastGetCardInfo;
    /// <summary>
    /// The missing suit chosen for the local player: 1 Wan, 2 Tiao, 3 Tong. StopPlayLogic sets it
    /// to 0. The analysis methods compare it with a card's high nibble plus one.
    /// </summary>
    public byte selectMode;

    /// <summary>
    /// GetCardList increments this on each deal; WiatShowEndUI uses its parity to choose the
    /// game-over music.
    /// </summary>
    public int countGame;

    private GameObject FourLightBase;
    private GameObject playerPosBtn;
    private GameObject destoryFactory;
    private GameObject jieSuanPanel;
    private GameObject DinQuePanel;
    private GameObject cardOutTips;
    private GameObject CardWallBase;
    private GameObject OutCardBase;
    private GameObject PengCardBase;
    private GameObject Self13CardBase;
    private GameObject centerBoLi;

    private static MaJhongControllers maJonCtr;

    /// <summary>
    /// Dealer seat, -1 when none. CleanOldGameData resets both to -1. PressStartBtn indexes
    /// mapHandCTR with bossViewID, so it must be set before that call.
    /// </summary>
    public int bossViewID = -1;
    public int bossChairID = -1;

    //========================================
    public static bool isTips = false;
    public static bool isEndGame = false;
    public static bool isPushCards = false;
    public static bool isWaitPengGang = false;
    public static bool isAllowMe = false;
    public static bool isTuoGuan = false;
    public static bool isLock = false;
    public static int huCount = 0;


    /// <summary>
    /// Hand controllers of occupied seats only, keyed by view ID. Many methods index it directly
    /// for selfViewID, or for views 0 to 3, so those seats must be registered before those methods
    /// run.
    /// </summary>
    public static Dictionary<int, HandController> mapHandCTR = new Dictionary<int, HandController>();
    //服务器传过来的数据
    public static Dictionary<int, DeskPlayer> deskPlayerKV = new Dictionary<int, DeskPlayer>();

    /// <summary>
    /// Wall tile objects keyed by wall position. SysSendNewCard reads
    /// MaJhongControllers.NextDestoryCardID from the front and NextDestoryEndCardID from the back.
    /// CleanOldGameData clears it.
    /// </summary>
    public Dictionary<int, GameObject> fourWallMJKV = new Dictionary<int, GameObject>();

    /// <summary>
    /// Filled by ClientReConn with one entry per chair. Dictionary.Add throws on a duplicate key,
    /// so the chairs must not already be in it.
    /// </summary>
    public static Dictionary<int, DeskPlayer> endGamePlayer = new Dictionary<int, DeskPlayer>();

    //存放离开和进入玩家的视图ID
    private int leaveEnterView = -1;

    /// <summary>
    /// Seat changes waiting to be applied, keyed by the index stored in each entry so that Update
    /// can remove the entry it handles.
    /// </summary>
    public static Dictionary<int, CMD_SPARROW.UpdateUserState> updatePlayerKV = new Dictionary<int, CMD_SPARROW.UpdateUserState>();
    // The next key of updatePlayerKV: each queued change takes its own, so none is reused.
    private static int updatePlayerKey = 0;

    public static GameLogic instance;
    private OpenInterface openInterface;
    //===============================================
    public bool isPengGangCardVertical = false;
    public bool isFlyCard = false;
    public byte huCardID = 0;

    public static bool isInitSelf = false;
    /// <summary>
    /// Set by CheckPengGang after any gang so the next SysSendNewCard draws from the back of the
    /// wall; SysSendNewCard and CleanOldGameData clear it.
    /// </summary>
    public static bool isDestoryEnd = false;

    //重连进来时为true
    private bool isReConnWaitProp;

    public Vector3 cameraTweenPos;
    public Vector3 cameraDefaultPos;


    public static EU_GAME_STATE _gameState = EU_GAME_STATE.GAME_1WAIT;

    private GameObject actionChi;
    private GameObject actionGang;
    private GameObject actionPeng;
    private GameObject actionHu;

    /// <summary>
    /// Caches sibling components into statics and creates huTipItems, so the hand analysis methods
    /// can only run after Awake.
    /// </summary>
    void Awake()
    {
        instance = gameObject.GetComponent<GameLogic>();
        openInterface = gameObject.GetComponent<OpenInterface>();
        maJonCtr = gameObject.GetComponent<MaJhongControllers>();
        handBase = GameObject.Find("HandBase");

        huTipItems = new List<HuCardTipsItem>();
    }

    // Use this for initialization
    void Start()
    {
        isPengGangCardVertical = false;

        // The camera is taken from AudioPlayCtr; PlayerHuCards shakes it.
        mainCamera = AudioPlayCtr.instance.GetCamera(true);
    }


    /// <summary>
    /// 方法检测
    /// </summary>
    void Update()
    {
        if (isTips)
        {
            // isTips is cleared before the coroutine starts, so a tip request shows the panel once
            // and a new request restarts the timer.
            isTips = false;
            cardOutTips.SetActive(true);
            StartCoroutine(WaitShowTime(tipsShowTime, cardOutTips));
        }

        //检测是否有玩家离开或进入
        if (!isLock && updatePlayerKV.Count > 0 && leaveEnterView == -1)
        {
            // Each branch returns right after removing its entry, so the enumeration never
            // continues over the changed dictionary, and at most one change is applied per frame.
            foreach (CMD_SPARROW.UpdateUserState tempData in updatePlayerKV.Values)
            {
                if (!tempData.isEnter)
                {
                    // For a leave, the hand's cards are freed and the view is marked busy before
                    // RemoveDeskPlayer clears the seat.
                    mapHandCTR[tempData.viewID].FreeMyCards();
                    leaveEnterView = tempData.viewID;
                    RemoveDeskPlayer(tempData.wChairID, tempData.viewID);
                    updatePlayerKV.Remove(tempData.index);
                    return;
                }
                else
                {
                    // An enter waits while another queued change for its seat is pending.
                    foreach (CMD_SPARROW.UpdateUserState tempData2 in updatePlayerKV.Values)
                    {
                        if (tempData2 != tempData && tempData2.viewID == tempData.viewID)
                        {
                            return;
                        }
                    }
                    // The enter applies only when no other queued change names the same view.
                    // Example: a queued leave and a queued enter for view 2 mean the enter waits
                    // until the leave has been taken out.
                    leaveEnterView = tempData.viewID;
                    CreateDeskPlayer(tempData.userEnter, tempData.viewID, tempData.wChairID, tempData.name, tempData.level);
                    updatePlayerKV.Remove(tempData.index);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Fs the UI set reference.
    /// </summary>
    /// <param name="gangUI">杠.</param>
    /// <param name="huUI">Hu U.</param>
    /// <param name="pengUI">碰.</param>
    public void FxUISetRef(GameObject gangUI, GameObject huUI, GameObject pengUI)
    {
        actionGang = gangUI;
        actionHu = huUI;
        actionPeng = pengUI;
    }

    /// <summary>
    /// Fxs the with UI set reference.
    /// </summary>
    /// <returns>The with UI set reference.</returns>
    /// <param name="effid">type</param>
    public GameObject FxGetByID(EU_EFFECT_ID effid)
    {
        try
        {
            switch (effid)
            {
                case EU_EFFECT_ID.ACTION_CHI:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.ACTION_CHI];
                case EU_EFFECT_ID.ACTION_PENG:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.ACTION_PENG];
                case EU_EFFECT_ID.ACTION_GANG:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.ACTION_GANG];
                case EU_EFFECT_ID.ACTION_HU:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.ACTION_HU];
                case EU_EFFECT_ID.FX_GANG_EFCT_ID:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.FX_GANG_EFCT_ID];
                case EU_EFFECT_ID.FX_PENG_EFCT_ID:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.FX_PENG_EFCT_ID];
                case EU_EFFECT_ID.FX_HU_CARD:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.FX_HU_CARD];
                case EU_EFFECT_ID.FX_KUNAG_CARDTEMP:
                    {
                        // Unity's == treats a destroyed object as null, so the copy is made again
                        // after it has been destroyed; otherwise later calls reuse the stored
                        // copy.
                        if (ResLoadController.fxsKV[EU_EFFECT_ID.FX_KUNAG_CARDTEMP] == null)
                        {
                            ResLoadController.fxsKV[EU_EFFECT_ID.FX_KUNAG_CARDTEMP] = Instantiate(ResLoadController.fxsKV[EU_EFFECT_ID.FX_KUANG_CARD]) as GameObject;
                        }
                        return ResLoadController.fxsKV[EU_EFFECT_ID.FX_KUNAG_CARDTEMP];
                    }
                case EU_EFFECT_ID.FX_OUT_CARD:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.FX_OUT_CARD];
                case EU_EFFECT_ID.FX_GANG_RAIN_ID:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.FX_GANG_RAIN_ID];
                case EU_EFFECT_ID.FX_GANG_WIND_ID:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.FX_GANG_WIND_ID];
                case EU_EFFECT_ID.FX_HU_DIAN_ID:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.FX_HU_DIAN_ID];
                case EU_EFFECT_ID.FX_HU_ZIMO_ID:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.FX_HU_ZIMO_ID];
                case EU_EFFECT_ID.FX_QUAN_CARD:
                    return ResLoadController.fxsKV[EU_EFFECT_ID.FX_QUAN_CARD];
                // IDs without a case, such as FX_OUT_CARD_SMALL, ACTION_CHI and FX_EFFECT_NULL,
                // return null without touching the dictionary.
                default:
                    return null;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        return null;
    }

    /// <summary>
    /// Binds the reference.
    /// </summary>
    /// <param name="nv2"></param>
    /// <param name="nan2"></param>
    /// <param name="id"></param>
    /// <param name="cloneNv"></param>
    /// <param name="cloneNan"></param>
    public void BindHandsRef(GameObject nv2, GameObject nan2, int id, GameObject cloneNv, GameObject cloneNan)
    {
        try
        {
            HandsNv[id] = nv2;
            HandsNan[id] = nan2;
            nv2.transform.parent = handBase.transform;
            nan2.transform.parent = handBase.transform;
            // When SetUIRef has already set FourLightBase, it is looked up again from the desk's
            // group2 child before it is handed to the controllers.
            if (FourLightBase)
            {
                FourLightBase = desk.transform.FindChild("group2").gameObject;
            }
            nv2.GetComponent<HandController>().InitRefCard(CardWallBase, OutCardBase, Self13CardBase, PengCardBase, FourLightBase, cloneNv);
            nan2.GetComponent<HandController>().InitRefCard(CardWallBase, OutCardBase, Self13CardBase, PengCardBase, FourLightBase, cloneNan);
            cloneNan.SetActive(false);
            cloneNv.SetActive(false);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Sets the prefab reference.
    /// </summary>
    /// <param name="four13">four13</param>
    /// <param name="fourWall">fourWall</param>
    /// <param name="fourOut">fourOut</param>
    /// <param name="fourPeng">fourPeng</param>
    /// <param name="table">Table.</param>
    /// <param name="wash">清洗桌子Factory.</param>
    public void SetPrefabRef(GameObject four13, GameObject fourWall, GameObject fourOut, GameObject fourPeng, GameObject table, GameObject wash)
    {
        desk = table;
        PushCube = wash;
        CardWallBase = fourWall;
        OutCardBase = fourOut;
        PengCardBase = fourPeng;
        Self13CardBase = four13;
    }

    /// <summary>
    /// Resolves desk children and UI panels by name and caches the UI components. The panels are
    /// found while still active and only then hidden, because GameObject.Find returns active
    /// objects only.
    /// </summary>
    public void SetUIRef(GameObject ui)
    {
        try
        {
            destoryFactory = desk.transform.FindChild("Tabel_Beijing/Diban").gameObject;

            // FourLightBase and playerPosBtn refer to the same group2 object; ResetDeskBtnTexture
            // looks up the posN buttons under it.
            FourLightBase = playerPosBtn = desk.transform.FindChild("group2").gameObject;//这里重置
            centerBoLi = FourLightBase.transform.FindChild("Fangkuai_Boli").gameObject;

            UIRoots = ui;
            uiTimeSize = ui.GetComponent<UITimeSize>();
            uiGangPenghu = ui.GetComponent<UIGangPengHu>();

            jieSuanPanel = GameObject.Find("JieSuanPanel");
            cardOutTips = GameObject.Find("OffSetTip");
            DinQuePanel = GameObject.Find("DinQuePane");

            jieSuanPanel.SetActive(false);
            DinQuePanel.SetActive(false);
            cardOutTips.SetActive(false);
            tingRef = ui.GetComponent<UITing>();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Sets the center bo li.逐渐透明的   亮出
    /// </summary>
    /// <param name="isShow">
    /// True-透明 False-不透明
    /// </param>
    public void SetCenterBoLi(bool isShow)
    {
        Color c = centerBoLi.renderer.material.color;
        if (isShow)
        {
            LeanTween.alpha(centerBoLi, 0.3f, 0.5f);
        }
        else
        {
            LeanTween.alpha(centerBoLi, 1f, 0.5f);
        }
    }

    /// <summary>
    /// Updates the user info.
    /// </summary>
    /// <param name="GameTax">Game tax.</param>
    public static void UpdateUserInfo(int GameTax)
    {
        for (int i = 0; i < deskPlayerKV.Count; i++)
        {
            HandController handCTR = mapHandCTR[deskPlayerKV[i].ViewID];
            deskPlayerKV[i].LGameGold = deskPlayerKV[i].LGameGold - GameTax;
            handCTR.UpdateUserScore(deskPlayerKV[i].LGameGold);
        }
    }

    //创建进入游戏的玩家信息


    public void CreateDeskPlayer(CMD_SPARROW.TagUserData userEnter, int viewID, ushort wChairID, string name, ushort level)
    {
        // A seat or view that is still occupied causes the join to be queued in updatePlayerKV, to
        // be retried from Update once the seat is freed. The index is the queue's next key.
        if (mapHandCTR.ContainsKey(viewID) || deskPlayerKV.ContainsKey(wChairID))
        {
            int index = updatePlayerKey++;
            var temp = new CMD_SPARROW.UpdateUserState();
            temp.index = index;

            temp.viewID = viewID;
            temp.wChairID = wChairID;
            temp.isEnter = true;
            temp.name = name;
            temp.level = level;
            temp.userEnter = userEnter;
            updatePlayerKV.Add(index, temp);
            return;
        }
        DeskPlayer tempData = new DeskPlayer();
        tempData.OutChairID = wChairID;
        tempData.IsMan = GetUserSex(userEnter.cbGender);
        tempData.UserID = (int)userEnter.dwUserID;
        tempData.ViewID = viewID;
        tempData.FaceID = userEnter.wFaceID;
        tempData.UserLevel = level;
        tempData.VipLevel = userEnter.cbMemberOrder;
        tempData.UserSex = userEnter.cbGender;
        tempData.UserName = name;
        tempData.LScore = userEnter.lScore;
        tempData.LGameGold = userEnter.lGameGold;

        // Registration by chair happens before InitDeskPlayers, so the player is in deskPlayerKV
        // even if no hand view matches.
        deskPlayerKV.Add(wChairID, tempData);
        InitDeskPlayers(tempData, userEnter);

        if (selfChairID == wChairID)
        {
            selfPlayerInfo = tempData;
        }
    }
    /// <summary>
    /// 初始化桌子上的玩家视图信息——退出房间的时候可以再次调用
    /// </summary>

    public void InitDeskPlayers(DeskPlayer pl, CMD_SPARROW.TagUserData userinfo)
    {
        //添加到桌子上的手控制器中

        if (userinfo.cbGender == 1)
        {
            foreach (GameObject nanHand in HandsNan)
            {
                if ((int)nanHand.GetComponent<HandController>().roomPos == pl.ViewID)
                {
                    nanHand.GetComponent<HandController>().playerInfo = pl;
                    // If the view is already registered, the hand still gets the player record,
                    // only an error is logged, and the scan goes on because this path has no
                    // break.
                    if (mapHandCTR.ContainsKey(pl.ViewID))
                    {
                        Debug.LogError("Error>>>>>mapHandCTRKey Error:" + pl.UserID, this.gameObject);
                    }
                    else
                    {
                        mapHandCTR.Add(pl.ViewID, nanHand.GetComponent<HandController>());
                        Debug.LogError("Man:" + pl.UserName);
                        break;
                    }
                }
            }
        }
        else if (userinfo.cbGender == 2)
        {
            foreach (GameObject nvHand in HandsNv)
            {
                if ((int)nvHand.GetComponent<HandController>().roomPos == pl.ViewID)
                {
                    nvHand.GetComponent<HandController>().playerInfo = pl;
                    if (mapHandCTR.ContainsKey(pl.ViewID))
                    {
                        Debug.LogError("Error>>>>>mapHandCTRKey Error:" + pl.UserID, this.gameObject);
                    }
                    else
                    {
                        mapHandCTR.Add(pl.ViewID, nvHand.GetComponent<HandController>());
                        Debug.LogError("Woman:" + pl.UserName);
                        break;
                    }
                }
            }
        }

        if (mapHandCTR.ContainsKey(pl.ViewID))
        {
            HandController tempHct = mapHandCTR[pl.ViewID];
            UIShowCalculate._instance.SetPlayerInfo(pl, tempHct.userBar, false);
            UIShowCalculate._instance.SetPlayerInfo(pl, tempHct.userView, true);
            // Status 3 puts the seat in the ready display: cup shown, network state 3, isReady
            // set, and for the local seat the ready button hidden.
            if (userinfo.cbUserStatus == 3)
            {
                tempHct.ShowWaitCup(true);//显示等待
                tempHct.SetWlanState(3);//信号
                tempHct.isReady = true;
                if (tempHct.playerInfo.ViewID == selfViewID)
                {
                    UIRoots.GetComponent<UIGameReady>().HideBtn();
                }
            }
            else
            {
                // Other states give the other seats a ready countdown of 15 + gameOverUITime
                // seconds; the local seat gets no countdown.
                if (tempHct.playerInfo.ViewID != selfViewID)
                {
                    tempHct.ShowReadyTime(true, 15 + gameOverUITime);
                }
                tempHct.SetWlanState(userinfo.cbUserStatus);//信号
            }

        }
        leaveEnterView = -1;
    }

    #region 移除桌面上的玩家视图信息

    /// <summary>
    /// 移除桌面上的玩家视图信息
    /// </summary>
    /// <param name="wChairID"></param>
    /// <param name="viewID"></param>
    public void RemoveDeskPlayer(int wChairID, int viewID)
    {
        if (isLock)
        {
            var tempData = new CMD_SPARROW.UpdateUserState();
            tempData.isEnter = false;
            tempData.wChairID = (ushort)wChairID;
            tempData.viewID = viewID;
            tempData.index = updatePlayerKey++;
            updatePlayerKV.Add(tempData.index, tempData);
            return;
        }

        // The chair and view lookups are separate, so a leave for a seat that was only partly
        // registered still clears whatever exists.
        if (deskPlayerKV.ContainsKey(wChairID))
        {
            deskPlayerKV.Remove(wChairID);
        }

        if (mapHandCTR.ContainsKey(viewID))
        {
            HandController tempHct = mapHandCTR[viewID];
            UIShowCalculate._instance.CleanPlayerInfo(tempHct.userBar, false);
            UIShowCalculate._instance.CleanPlayerInfo(tempHct.userView, true);
            tempHct.ShowWaitCup(false);
            tempHct.DingQueTip.SetActive(false);
            tempHct.ShowReadyTime(false, 0);
        }

        if (mapHandCTR.ContainsKey(viewID))
        {
            HandController tempHCC = mapHandCTR[viewID];
            // Hand data is cleaned and playerInfo dropped before the view is removed from the map,
            // so the controller is left empty for the next player bound to it.
            tempHCC.CleanHandData();
            tempHCC.playerInfo = null;
            mapHandCTR.Remove(viewID);
        }
        leaveEnterView = -1;
    }

    #endregion

    /// <summary>
    /// Maps gender 1 to true (male) and every other value to false, matching the HandsNan choice in
    /// InitDeskPlayers.
    /// </summary>
    public bool GetUserSex(byte currentSex)
    {
        if (currentSex == 1)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Presses the start button.
    /// 开始按钮 call 函数
    /// </summary>
    public void PressStartBtn()
    {
        SetCenterBoLi(true);
        mapHandCTR[bossViewID].PlaySaiZiAnimation();
    }

    /// <summary>
    /// 显示杠分数
    /// </summary>
    /// <param name="isRain">是否为下雨杠</param>
    public void ShowGangScore(CMD_SPARROW.CMD_S_GangScore score, bool isRain)
    {
        UITweenScore uiScore = gameObject.GetComponent<UITweenScore>();

        for (int i = 0; i < score.lGangScore.Length; i++)
        {
            int fen = score.lGangScore[i];
            if (fen == 0)
            {
                continue;
            }
            int viewid = OpenInterface.SwitchViewChairID((ushort)i);
            uiScore.CreateScoreUI(viewid, fen, isRain);
        }
    }


    /// <summary>
    /// Waits the return.
    /// </summary>
    /// <returns>The return.</returns>
    /// <param name="label">ScoreLabel.</param>
    /// <param name="pos">Position/Pos.</param>
    IEnumerator waitReturn(GameObject label, Vector3 pos)
    {
        yield return new WaitForSeconds(2f);
        label.GetComponent<UILabel>().text = string.Empty;
        LeanTween.move(label, pos, 0.1f);
    }
    /// <summary>
    /// Quits the application.
    /// </summary>
    public static void QuitApplication()
    {
        OpenInterface.DestroyClientKernel();
        Application.Quit();
    }

    /// <summary>
    /// Sends my custome command.
    /// send游戏命令 交给主service管理
    /// </summary>
    /// <param name="key">操作码</param>
    /// <param name="CardID">Card I.</param>
    public static void SendPlayerMaskDo(byte key, byte CardID)
    {
        CMD_SPARROW.CMD_C_OperateCard tempData = new CMD_SPARROW.CMD_C_OperateCard();
        tempData.cbOperateCode = key;
        tempData.cbOperateCard = CardID; //不需要的标志是0
        OpenInterface.ClientSendDataDo((ushort)CMD_SPARROW.MDM_GF_GAME.SUB_C_OPERATE_CARD, tempData);
        isWaitPengGang = false;
        // A peng, gang or win closes the discard timer and clears isAllowMe until the server gives
        // the turn back.
        if (key == MaJhongWik.WIK_PENG || key == MaJhongWik.WIK_GANG)
        {
            instance.uiTimeSize.SetOutCardBegin(false);
            isAllowMe = false;
        }
        else if (key == EU_ACTION_MASK.ACTION_CHI_HU || key == (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_ZI_MO)
        {
            instance.uiTimeSize.SetOutCardBegin(false);
            isAllowMe = false;
        }
        else if (key == EU_ACTION_MASK.ACTION_NULL && isAllowMe && !isWaitPengGang)
        {
            instance.uiTimeSize.SetOutCardBegin(true);
            isAllowMe = true;
        }
        // Any non-pass action clears the win-tip markers from every card in the local hand.
        if (key != EU_ACTION_MASK.ACTION_NULL)
        {
            HandController tempHCC = mapHandCTR[selfViewID];
            foreach (GameObject tempGo in tempHCC.self13CardsKV.Values)
            {
                tempGo.GetComponent<MouseListener>().SetHuCardTips(null, false);
            }
        }
    }

    /// <summary>
    /// Sends my AI.
    /// 玩家托管
    /// </summary>
    public static void SendPlayerUserAI(bool state)
    {
        if (isEndGame || mapHandCTR[selfViewID].isHu || _gameState == EU_GAME_STATE.GAME_1WAIT)
        {
            return;
        }
        CMD_SPARROW.CMD_C_Trustee tempData = new CMD_SPARROW.CMD_C_Trustee();
        tempData.bTrustee = state;
        tempData.wChairID = selfChairID;//托管人是自己
        OpenInterface.ClientSendDataDo((ushort)CMD_SPARROW.MDM_GF_GAME.SUB_C_TRUSTEE, tempData);
    }

    /// <summary>
    /// Checks the card by I.D. sets the color set dims
    /// 操作牌颜色
    /// </summary>
    /// <param name="cardID">卡ID.</param>
    /// <param name="isCheck">是否选中.</param>
    public static void CheckDeskCardByID(byte cardID, bool isCheck)
    {
        for (int i = 0; i < 4; i++)
        {
            HandController handCTR = mapHandCTR[i];
            foreach (KeyValuePair<GameObject, byte> item in handCTR.selfOutCardIDsKV)
            {
                if (item.Key.GetComponent<MouseListener>().isColor)
                {
                    if (cardID == item.Value)
                    {
                        Color tempColor = item.Key.renderer.material.color;
                        tempColor.a = isCheck ? 0.7f : 1;
                        // The colour applied is taken from blueMat or defaultMat, including its
                        // alpha.
                        tempColor = isCheck ? instance.blueMat.color : instance.defaultMat.color;
                        item.Key.renderer.material.color = tempColor;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends my out card do.出牌：Send 卡给服务器  玩家的出牌操作逻辑
    /// </summary>
    public static void PlayerHopeOutACardDo(GameObject card)
    {
        if (!isAllowMe)
        {
            return;
        }
        isAllowMe = false;
        CardInfo cardInfo = card.GetComponent<MouseListener>().cardInfo;
        HandController handCTR = mapHandCTR[cardInfo.ViewID];
        CMD_SPARROW.CMD_C_OutCard outCMD = new CMD_SPARROW.CMD_C_OutCard();
        outCMD.cbCardData = cardInfo.CardID;

        OpenInterface.ClientSendDataDo((ushort)CMD_SPARROW.MDM_GF_GAME.SUB_C_OUT_CARD, outCMD);

        card.GetComponent<MouseListener>().SetCardIsMouse(false);
        card.SetActive(false);
        instance.HopeOutCard = card;

        instance.gameObject.GetComponent<CardsCounter>().PauseActionTime();//停止出牌时间
        // The local count for the card ID in selfCardsIdKV goes down by one now, before the server
        // confirms the discard.
        UpdateCardIDKV(cardInfo.CardID, selfViewID, false);
        handCTR.TweenBlueLight(false);//停止蓝灯
        instance.uiTimeSize.SetOutCardBegin(false);
        instance.uiTimeSize.HideAllUI();//隐藏UI显示
        card.GetComponent<MouseListener>().ResetBoxColider();
        CheckDeskCardByID(cardInfo.CardID, false);//检查玩家出牌颜色改变
        instance.UIRoots.GetComponent<UIGangPengHu>().HideAllBtn();

        foreach (GameObject tempGo in handCTR.self13CardsKV.Values)
        {
            tempGo.GetComponent<MouseListener>().SetHuCardTips(null, false);
        }
    }


    #region 玩家我的牌检查

    /// <summary>
    /// 玩家自己出牌的牌检测
    /// </summary>
    /// <returns><c>true</c>, if check was cardsed, <c>false</c> otherwise.</returns>
    public bool PutOutCardCheck(CardInfo cardInfo, bool isTips)
    {
        bool returnResult = false;
        HandController handCTR = mapHandCTR[selfViewID];
        if (!handCTR.self13CardInfoKV.ContainsKey(cardInfo.GroupID))
        {
            return returnResult;
        }
        if (selectMode.Equals(1))
        {
            returnResult = CheckCard(cardInfo, handCTR.self13CardInfoKV, (byte)EU_SelectModeVal.WanMin, (byte)EU_SelectModeVal.WanMax, isTips);

        }
        else if (selectMode.Equals(2))
        {
            returnResult = CheckCard(cardInfo, handCTR.self13CardInfoKV, (byte)EU_SelectModeVal.TiaoMin, (byte)EU_SelectModeVal.TiaoMax, isTips);
        }

        else if (selectMode.Equals(3))
        {
            returnResult = CheckCard(cardInfo, handCTR.self13CardInfoKV, (byte)EU_SelectModeVal.TongMin, (byte)EU_SelectModeVal.TongMax, isTips);
        }
        return returnResult;
    }

    /// <summary>
    /// 是否允许打出
    /// </summary>
    /// <returns><c>true</c>, if card was checked, <c>false</c> otherwise.</returns>
    /// <param name="cardInfo">卡Info.</param>
    /// <param name="allCards">All卡.</param>
    /// <param name="modeMin">Mode minimum.</param>
    /// <param name="modeMax">Mode max.</param>
    /// <param name="isTip">是否要tip.</param>
    private bool CheckCard(CardInfo cardInfo, Dictionary<int, CardInfo> allCards, byte modeMin, byte modeMax, bool isTip)
    {
        if (cardInfo.CardID >= modeMin && cardInfo.CardID <= modeMax)
        {
            return true;
        }
        else
        {
            foreach (CardInfo tempCI in allCards.Values)
            {
                if (tempCI.CardID <= modeMax && tempCI.CardID >= modeMin)
                {
                    // The static isTips field takes the caller's wish for a tip.
                    isTips = isTip;
                    return false;
                }
            }
        }
        return true;
    }
    #endregion
    /// <summary>
    /// 检查卡牌并设置定缺颜色
    /// </summary>
    public void CheckCardToAlpha(byte cardID, GameObject cardGO)
    {
        if (selectMode.Equals(1))
        {
            if (cardID >= (int)EU_SelectModeVal.WanMin && cardID <= (int)EU_SelectModeVal.WanMax)
            {
                cardGO.renderer.material.color = dinQueMat.color;
                return;
            }
        }
        else if (selectMode.Equals(2))
        {
            if (cardID >= (int)EU_SelectModeVal.TiaoMin && cardID <= (int)EU_SelectModeVal.TiaoMax)
            {
                cardGO.renderer.material.color = dinQueMat.color;
                return;
            }
        }
        else if (selectMode.Equals(3))
        {
            if (cardID >= (int)EU_SelectModeVal.TongMin && cardID <= (int)EU_SelectModeVal.TongMax)
            {
                cardGO.renderer.material.color = dinQueMat.color;
                return;
            }
        }
    }

    /// <summary>
    /// 获得玩家最少手牌值
    /// </summary>
    public byte GetLessCardType()
    {
        int tongCount = 0;
        int wanCount = 0;
        int tiaoCount = 0;

        HandController handCTR = mapHandCTR[selfViewID];
        foreach (byte item in handCTR.selfList)
        {
            if (item >= (int)EU_SelectModeVal.WanMin && item <= (int)EU_SelectModeVal.WanMax)
            {
                wanCount++;
            }
            else if (item >= (int)EU_SelectModeVal.TiaoMin && item <= (int)EU_SelectModeVal.TiaoMax)
            {
                tiaoCount++;
            }
            else if (item >= (int)EU_SelectModeVal.TongMin && item <= (int)EU_SelectModeVal.TongMax)
            {
                tongCount++;
            }
        }
        //看一下桌子上牌数目最少花色
        if (wanCount <= tiaoCount && wanCount <= tongCount)
        {
            selectMode = 1;

        }
        else if (tiaoCount <= wanCount && tiaoCount <= tongCount)
        {
            selectMode = 2;
        }
        else if (tongCount <= wanCount && tongCount <= tiaoCount)
        {
            selectMode = 3;
        }
        return selectMode;
    }

    /// <summary>
    /// 更新卡牌到底部上
    /// </summary>
    public void UpdateCardPosByDQ(byte dq)
    {
        HandController handCTR = mapHandCTR[selfViewID];
        handCTR.playerInfo.SelectHuaSe = dq;
        List<GameObject> tempList = new List<GameObject>();
        List<GameObject> cacheDQList = new List<GameObject>();
        for (int i = 0; i < handCTR.self13CardsKV.Count; i++)
        {
            byte cardID = handCTR.self13CardsKV[i].GetComponent<MouseListener>().cardInfo.CardID;
            if (dq.Equals(1))
            {
                if (cardID >= (int)EU_SelectModeVal.WanMin && cardID <= (int)EU_SelectModeVal.WanMax)
                {
                    tempList.Add(handCTR.self13CardsKV[i]);
                    // Missing-suit cards are hidden while they are set aside and shown again when
                    // they are placed in their new slot.
                    handCTR.self13CardsKV[i].SetActive(false);
                }
                else
                {
                    cacheDQList.Add(handCTR.self13CardsKV[i]);
                }
            }
            else if (dq.Equals(2))
            {
                if (cardID >= (int)EU_SelectModeVal.TiaoMin && cardID <= (int)EU_SelectModeVal.TiaoMax)
                {
                    tempList.Add(handCTR.self13CardsKV[i]);
                    handCTR.self13CardsKV[i].SetActive(false);
                }
                else
                {
                    cacheDQList.Add(handCTR.self13CardsKV[i]);
                }
            }
            else if (dq.Equals(3))
            {
                if (cardID >= (int)EU_SelectModeVal.TongMin && cardID <= (int)EU_SelectModeVal.TongMax)
                {
                    tempList.Add(handCTR.self13CardsKV[i]);
                    handCTR.self13CardsKV[i].SetActive(false);
                }
                else
                {
                    cacheDQList.Add(handCTR.self13CardsKV[i]);
                }
            }
        }

        for (int i = 0; i < tempList.Count; i++)
        {
            cacheDQList.Add(tempList[i]);
        }

        for (int i = 0; i < cacheDQList.Count; i++)
        {
            Vector3 tempPos = handCTR.self13CardsPosKV[i];
            GameObject tempGo = cacheDQList[i];
            LeanTween.move(tempGo, tempPos, 0.1f);
            tempGo.GetComponent<MouseListener>().oldMJPos = tempPos;
            tempGo.GetComponent<MouseListener>().SetUsePosID(i);
            tempGo.SetActive(true);
        }
        tempList.Clear();
        cacheDQList.Clear();
        handCTR.UpdateMyCardsPos();
    }
    /// <summary>
    /// 获得卡牌变化时候的起点时候的位置
    /// </summary>
    /// <returns>The start position.</returns>
    /// <param name="cardSize">卡牌的尺寸.</param>
    /// <param name="posSize">Position size.</param>
    public int GetStartPos(int cardSize, int posSize)
    {
        if (cardSize >= 12)
        {
            return 0;
        }
        else
        {
            int tempSize = posSize - cardSize;
            if (tempSize % 3 == 1)
            {
                tempSize--;
            }
            return tempSize / 3;
        }
    }


    #region 出牌操作和系统操作

    /// <summary>
    /// 等待一定时间后隐藏
    /// </summary>
    /// <param name="time">Time.</param>
    /// <param name="go">要隐藏的Object.</param>
    IEnumerator WaitShowTime(float time, GameObject go)
    {
        yield return new WaitForSeconds(time);
        go.SetActive(false);
    }

    /// <summary>
    /// 玩家出牌表现
    /// </summary>
    public void PlayerOutACard(int viewID, byte cardID)
    {
        gameObject.GetComponent<CardsCounter>().PauseActionTime();
        HandController handCTR = mapHandCTR[viewID];
        handCTR.TweenBlueLight(false); //关闭 kuang

        if (viewID != selfViewID && cardID > 0) //别人的牌
        {
            List<int> tempKeys = new List<int>(handCTR.self13CardsKV.Keys);//别人的手
            tempKeys.Sort();
            // Random.Range with int arguments excludes the upper bound, so the index lies within
            // the key list.
            int index = UnityEngine.Random.Range(0, tempKeys.Count);
            index = tempKeys[index];
            GameObject go = handCTR.self13CardsKV[index];
            go.GetComponent<MouseListener>().CardID = cardID; //你的手牌显示这个牌的icon
            go.renderer.material.color = defaultMat.color;  //别人的手牌还原原来的样子
            handCTR.PlayChuPaiAnimation(go, viewID, cardID);//出牌
            tempKeys.Clear();
        }
        else if (viewID == selfViewID && cardID > 0)
        {
            isAllowMe = false;
            if (HopeOutCard == null)
            {
                Debug.LogError("hopeOutCard is null");
                HopeOutCard = GetACardByCardID(cardID);
            }
            if (HopeOutCard != null)
            {
                HopeOutCard.renderer.material.color = defaultMat.color;//手牌恢复原来样子
                handCTR.PlayChuPaiAnimation(HopeOutCard, viewID, cardID);//出牌
            }
            uiTimeSize.HideAllUI();
        }
        // HopeOutCard is cleared on every path, so the next discard starts with no pending card.
        HopeOutCard = null;

    }

    /// <summary>
    /// 根据cardID 获得卡的是Go
    /// </summary>
    /// <returns>The A card by card I.</returns>
    /// <param name="CardID">Card I.</param>
    public GameObject GetACardByCardID(byte CardID)
    {
        HandController handCTR = mapHandCTR[selfViewID];
        foreach (CardInfo tempInfo in handCTR.self13CardInfoKV.Values)
        {
            if (tempInfo.CardID == CardID && handCTR.self13CardsKV.ContainsKey(tempInfo.GroupID))
            {
                return handCTR.self13CardsKV[tempInfo.GroupID];
            }
        }
        return null;
    }


    /// <summary>
    /// Checks the peng gang. 根据操作码得到碰杠特效
    /// </summary>
    private EU_EFFECT_ID CheckPengGang(byte cardID, int winViewID, int loseViewID, byte mask)
    {
        EU_EFFECT_ID tempIndex = EU_EFFECT_ID.FX_EFFECT_NULL;
        if (mask == MaJhongWik.WIK_PENG)//碰
        {
            tempIndex = EU_EFFECT_ID.FX_PENG_EFCT_ID;
        }
        else if (mask == MaJhongWik.WIK_GANG && winViewID != loseViewID)//杠
        {
            tempIndex = EU_EFFECT_ID.FX_GANG_WIND_ID;
            isDestoryEnd = true;
        }
        else if (mask == MaJhongWik.WIK_GANG && winViewID == loseViewID)
        {
            tempIndex = EU_EFFECT_ID.FX_GANG_RAIN_ID;
            if (mapHandCTR[winViewID].penGangCardList.ContainsKey(cardID))
            {
                tempIndex = EU_EFFECT_ID.FX_GANG_WIND_ID;
            }
            isDestoryEnd = true;
        }
        return tempIndex;
    }


    #endregion

    /// <summary>
    /// Opens my out card.
    /// 显示自己出牌
    /// </summary>
    public void OpenMyOutCard(int ActionViewID)
    {
        if (ActionViewID == selfViewID)
        {
            instance.AnalyseHuCardWithDispatchCard();//提示信息

            isAllowMe = true;
            uiTimeSize.SetOutCardBegin(true);
        }
        gameObject.GetComponent<CardsCounter>().ChangeEndTime();//已经开始进入出牌时间了
    }



    /// <summary>
    /// Shows the action card.
    /// </summary>
    /// <param name="loseView">损失ViewID.</param>
    /// <param name="loseCard">Lose卡.</param>
    public void ShowActionCard(int loseView, byte loseCard)
    {
        HandController handCTR = mapHandCTR[loseView];
        GameObject qanIcon = FxGetByID(EU_EFFECT_ID.FX_QUAN_CARD);
        GameObject actionCard = handCTR.GetActionCardGO(loseCard);
        if (actionCard && qanIcon)
        {
            qanIcon.transform.parent = actionCard.transform;
            qanIcon.transform.localPosition = new Vector3(0, 0.06f, 0);
            qanIcon.SetActive(true);
        }
    }

    /// <summary>
    /// Plaies the card peng gang. 玩家的碰杠表现
    /// </summary>
    public void PlayCardPengGang(CMD_SPARROW.CMD_S_OperateResult cmd, int winViewID, int loseViewID)
    {
        if (cmd.cbOperateCode == MaJhongWik.WIK_GANG || cmd.cbOperateCode == MaJhongWik.WIK_PENG)
        {
            EU_EFFECT_ID effectID = CheckPengGang(cmd.cbOperateCard, winViewID, loseViewID, cmd.cbOperateCode);
            HandController handCTR_win = mapHandCTR[winViewID];
            handCTR_win.PlayPengGangAnimation(cmd.cbOperateCard, cmd.cbOperateCode, loseViewID, effectID);//执行碰杠
            handCTR_win.TweenBlueLight(true);
            if (loseViewID != winViewID)
            {
                HandController handCTR_lose = mapHandCTR[loseViewID];
                GameObject loseCardGO = handCTR_lose.GetCurentOutCard();
                if (loseCardGO)
                {
                    ChangeAlphaColor(loseCardGO, false);
                }
            }

            if (winViewID == loseViewID && effectID == EU_EFFECT_ID.FX_GANG_RAIN_ID)
            {
                FxGetByID(EU_EFFECT_ID.FX_GANG_RAIN_ID).SetActive(true);
            }
            else if (effectID == EU_EFFECT_ID.FX_GANG_WIND_ID)
            {
                FxGetByID(EU_EFFECT_ID.FX_GANG_WIND_ID).SetActive(true);
            }
        }
        else
        {
            Debug.LogError("This is no this pgh mask:" + cmd.cbOperateCode);
        }
    }

    /// <summary>
    /// 玩家HU，玩家播放HU的表现
    /// </summary>
    /// <param name="huViewID">胡视图ID.</param>
    /// <param name="loseViewID">丢View ID.</param>
    /// <returns></returns>
    public void PlayerHuCards(CMD_SPARROW.CMD_S_ChiHu cmd, int huViewID, int loseViewID)
    {
        bool isZimo = huViewID == loseViewID;
        CMD_SPARROW.EU_WIK_TYPE huKey = isZimo ? CMD_SPARROW.EU_WIK_TYPE.wIK_ZI_MO : CMD_SPARROW.EU_WIK_TYPE.wIK_CHI_HU;
        huCount++;
        HandController handCTR_hu = mapHandCTR[huViewID];

        AudioClip cardAudio = ResLoadController.GetCardAudioClip(cmd.cbChiHuCard, handCTR_hu.playerInfo.IsMan, (byte)huKey);
        if (cardAudio)
        {
            AudioPlayCtr.instance.PlayAudioByClip(cardAudio, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Wall);//播放
        }

        handCTR_hu.PlayHuACardAnimation(huViewID, loseViewID, cmd.cbChiHuCard, isZimo);
        handCTR_hu.isHu = true;
        handCTR_hu.TweenBlueLight(false);
        //点炮时改变放炮牌的颜色
        if (!isZimo)
        {
            HandController handCTR_lose = mapHandCTR[loseViewID];

            GameObject loseCard;
            byte loseCardCardID = handCTR_lose.GetCurentOutCard().GetComponent<MouseListener>().CardID;
            // When the winning tile is in the loser's peng or gang groups and is not their last
            // discard, that group's object is tinted. When it is their last discard, the discard
            // keyed by outCardCount is tinted.
            if (handCTR_lose.penGangCardList.ContainsKey(cmd.cbChiHuCard) && loseCardCardID != cmd.cbChiHuCard)
            {
                loseCard = handCTR_lose.penGangCardList[cmd.cbChiHuCard];
                bool result = ChangeAlphaColor(loseCard, true);
                handCTR_lose.PlayPengGangHuEffect(true, loseCard, result);
            }
            else if (handCTR_lose.selfOutCardsKV.ContainsKey(handCTR_lose.outCardCount) && loseCardCardID == cmd.cbChiHuCard)
            {
                loseCard = handCTR_lose.selfOutCardsKV[handCTR_lose.outCardCount];
                bool result = ChangeAlphaColor(loseCard, true);
                handCTR_lose.PlayPengGangHuEffect(true, loseCard, result);
            }
        }
        if (huViewID == selfPlayerInfo.ViewID)
        {
            handCTR_hu.UpdateCardsLayer();
            isAllowMe = false;
            isWaitPengGang = false; //自己是胡了 不需要碰杠了
            isTuoGuan = false;
            uiTimeSize.SetOutCardBegin(false);
            UIRoots.GetComponent<UITimeSize>().HideAllUI();
            UIRoots.GetComponent<UIGangPengHu>().HideAllBtn();
            huCardID = cmd.cbChiHuCard;
        }
        // On a self-drawn win, the tile under lastCardGroupID - 1 is taken out of both hand maps
        // and destroyed.
        if (isZimo && handCTR_hu.self13CardsKV.ContainsKey(handCTR_hu.lastCardGroupID - 1))//用户自摸
        {
            GameObject lastCardGO = handCTR_hu.self13CardsKV[handCTR_hu.lastCardGroupID - 1];
            handCTR_hu.self13CardsKV.Remove(handCTR_hu.lastCardGroupID - 1);
            handCTR_hu.self13CardInfoKV.Remove(handCTR_hu.lastCardGroupID - 1);
            Destroy(lastCardGO);
        }
        iTween.ShakePosition(mainCamera, new Vector3(0.1f, 0.1f, 0.1f), 1);
        // The claim buttons are hidden when the card they were offered for is the card just won.
        if (OpenInterface.currentMaskCard.CardID == cmd.cbChiHuCard)
        {
            UIRoots.GetComponent<UIGangPengHu>().HideAllBtn();
        }
        UITweenScore tempScore = gameObject.GetComponent<UITweenScore>();
        int value = cmd.lGameScore;
        if (value == 0)
        {
            return;
        }
    }

    /// <summary>
    /// Sets the color of the alpha. 点的牌变透明或变色
    /// </summary>
    /// <returns><c>true</c>, if alpha color was changed, <c>false</c> otherwise.</returns>
    /// <param name="go">Go.</param>
    public bool ChangeAlphaColor(GameObject go, bool isHu)
    {
        bool returnResult = false;
        Material tempMat = go.renderer.material;
        if (isHu)
        {
            Color c = instance.yellowMat.color;
            if (tempMat.name == "hu")
            {
                c = instance.redMat.color;
                returnResult = true;
            }
            go.renderer.material.name = "hu";
            go.renderer.material.color = c;
        }
        else
        {
            Material tempNewMat = Instantiate(alphaMat) as Material;
            tempNewMat.mainTexture = tempMat.mainTexture;
            Color newColor = tempNewMat.color;
            newColor.a = 0.4f;
            go.renderer.material = tempNewMat;
        }
        return returnResult;
    }


    /// <summary>
    /// Systems the send new card.
    /// 系统发送牌信息
    /// </summary>
    /// <param name="cdinfo">Cdinfo.</param>
    /// <param name="isEnd">If set to <c>true</c> is end.</param>
    public void SysSendNewCard(CardInfo cdinfo, bool isEnd)
    {
        if (cdinfo.ViewID != selfViewID)
        {
            cdinfo.CardID = 0;
        }
        else
        {
            myLastGetCardInfo = cdinfo;
        }

        GameObject targetCard = fourWallMJKV[MaJhongControllers.NextDestoryCardID];
        if (!isDestoryEnd)
        {
            StartCoroutine(maJonCtr.PlayerGetNewCard(MaJhongControllers.NextDestoryCardID, cdinfo));
            MaJhongControllers.NextDestoryCardID++;
        }
        else//杠后从牌墙尾部摸牌
        {
            isDestoryEnd = false;
            // An odd back index swaps its wall object with the one below before the draw. Example:
            // with NextDestoryEndCardID 107, positions 107 and 106 swap, the object that sat at
            // 106 is drawn, and the index becomes 106.
            if (maJonCtr.NextDestoryEndCardID % 2 > 0)
            {
                GameObject goTemp = fourWallMJKV[maJonCtr.NextDestoryEndCardID];
                fourWallMJKV[maJonCtr.NextDestoryEndCardID] = fourWallMJKV[maJonCtr.NextDestoryEndCardID - 1];
                fourWallMJKV[maJonCtr.NextDestoryEndCardID - 1] = goTemp;
            }

            StartCoroutine(maJonCtr.PlayerGetNewCard(maJonCtr.NextDestoryEndCardID, cdinfo));
            maJonCtr.NextDestoryEndCardID--;
        }

        MaJhongControllers.ResidualCards--;
    }

    /// <summary>
    /// Systems the send game over.
    /// 游戏结束表现
    /// </summary>
    /// <param name="msg">Message.</param>
    public void SysSendGameOver(CMD_SPARROW.CMD_S_GameEnd msg, Dictionary<int, List<byte>> cards)
    {
        isLock = true;//结束游戏后锁定玩家进出
        StartCoroutine(PlayGameOver(msg, cards));
    }

    /// <summary>
    /// 出现游戏结束表现
    /// </summary>
    public IEnumerator PlayGameOver(CMD_SPARROW.CMD_S_GameEnd msg, Dictionary<int, List<byte>> cards)
    {
        yield return new WaitForSeconds(1.3f);
        StopPlayLogic();

        List<byte> mycards = cards[selfChairID];
        //根据结束后的牌  数据表现
        //================================================================
        foreach (HandController hct in mapHandCTR.Values)
        {
            //还原卡牌显示层
            hct.UpdateMyCardsPos();
            if (hct.playerInfo.OutChairID != selfChairID)//显示剩余牌
            {
                List<byte> tempData = cards[hct.playerInfo.OutChairID];
                tempData.Sort();
                hct.ShowAnGangCards();
                hct.UpdateCardsGOTexture(tempData);
            }
            //亮牌
            if (hct.isHu)
            {
                if (hct.playerInfo.OutChairID == selfChairID)//自己已经不做处理了
                {
                    continue;
                }

                hct.GameOverCardAllShow();
            }
            else//没胡的亮牌
            {
                hct.GameOverCardAllShow();
                if (hct.playerInfo.ViewID == selfViewID)
                {
                    hct.UpdateCardsLayer();
                }
            }
        }
        //创建结算
        UIRoots.GetComponent<UITweenJieSuan>().CreateScoreUINew(msg, mycards);
        gameObject.GetComponent<CardsCounter>().PauseActionTime();//暂停出牌时间
        StartCoroutine(WiatShowEndUI());
        // Clearing the dictionary removes only its entries; the list already passed to
        // CreateScoreUINew is not cleared.
        cards.Clear();
        // isLock is released one second after this point, while the result UI waits gameOverUITime
        // seconds.
        StartCoroutine(WaitAndDo(1f, EU_WaitTimeKey.key2));
    }

    /// <summary>
    /// 断线重连恢复牌桌
    /// </summary>
    /// <param name="sceneMsg">游戏场景数据</param>
    public void ClientReConn(CMD_SPARROW.CMD_S_StatusPlay sceneMsg)
    {
        isReConnWaitProp = true;
        bool isNoDingQue = false;
        isAllowMe = false;
        bossViewID = OpenInterface.SwitchViewChairID(sceneMsg.wBankerUser);
        List<ushort> winOrder = new List<ushort>(sceneMsg.wWinOrder);
        for (int chair = 0; chair < 4; chair++)
        {
            int viewID = OpenInterface.SwitchViewChairID((ushort)chair);
            HandController handCTR = mapHandCTR[viewID];
            string spriteName = "DingQue" + sceneMsg.cbChooseMask[chair].ToString();
            handCTR.ShowWaitCup(false);
            handCTR.DingQueTip.GetComponent<UISprite>().spriteName = spriteName;
            handCTR.DingQueTip.SetActive(true);
            handCTR.ShowReadyTime(false, 0);
            handCTR.ReConnCreateMJWall();
            // A chair whose mask is below 1 has not chosen a missing suit yet, and then the local
            // player may not discard after the reconnect.
            if (sceneMsg.cbChooseMask[chair] < 1)
            {
                isNoDingQue = true;
            }
            if (winOrder.Contains((ushort)chair))
            {
                handCTR.isHu = true;
            }
            if (viewID == selfViewID)
            {
                handCTR.playerInfo.SelectHuaSe = sceneMsg.cbChooseMask[chair];
                selectMode = sceneMsg.cbChooseMask[chair];
            }
            handCTR.playerInfo.IsBoss = bossViewID == viewID;
            if (handCTR.playerInfo.IsBoss)
            {
                handCTR.SetBtnZhuangTexture();
            }
            endGamePlayer.Add(handCTR.playerInfo.OutChairID, handCTR.playerInfo);
        }
        openInterface.DingQueTips.SetActive(true);
        UIRoots.GetComponent<SetPanelCtr>().dinQueTop.SetActive(true);
        gameObject.GetComponent<MaJhongControllers>().SortAllDeskCard();

        //自己的手牌
        GetCardList(new List<byte>(sceneMsg.cbCardData));

        //出过的牌
        int outCardSize = 60;
        int outCardStart = 0;
        for (int chair = 0; chair < 4; chair++)
        {
            HandController handCTR = mapHandCTR[OpenInterface.SwitchViewChairID((ushort)chair)];
            List<byte> outCards = new List<byte>();
            for (int i = outCardStart; i < outCardStart + outCardSize; i++)
            {
                if (sceneMsg.cbDiscardCard[i] > 0)
                {
                    outCards.Add(sceneMsg.cbDiscardCard[i]);
                }
            }
            if (chair == sceneMsg.wOutCardUser && sceneMsg.cbOutCardData > 0)
            {
                outCards.Add(sceneMsg.cbOutCardData);
            }
            handCTR.ReConnInitOutCard(outCards);
            outCardStart += outCardSize;
        }

        //碰杠和胡的牌
        int currentViewID = OpenInterface.SwitchViewChairID(sceneMsg.wCurrentUser);
        // WeaveItemArray holds 4 slots per chair in the same flat layout. When a chair has any
        // melds, all four of its slots are passed on.
        int weaveSize = 4;
        int weaveStart = 0;
        for (int chair = 0; chair < 4; chair++)
        {
            int viewID = OpenInterface.SwitchViewChairID((ushort)chair);
            HandController handCTR = mapHandCTR[viewID];
            List<CMD_SPARROW.CMD_WeaveItem> weaveItems = new List<CMD_SPARROW.CMD_WeaveItem>();
            if (sceneMsg.cbWeaveCount[chair] > 0)
            {
                for (int i = weaveStart; i < weaveStart + weaveSize; i++)
                {
                    weaveItems.Add(sceneMsg.WeaveItemArray[i]);
                }
            }
            int providerViewID = -1;
            // Providers outside 0 to 3 become view -1 instead of being converted.
            if (sceneMsg.cbChiHuProvider[chair] >= 0 && sceneMsg.cbChiHuProvider[chair] < 4)
            {
                providerViewID = OpenInterface.SwitchViewChairID(sceneMsg.cbChiHuProvider[chair]);
            }
            handCTR.ReConnInitPenGangCards(weaveItems, sceneMsg.cbChiHuCard[chair], viewID, providerViewID, currentViewID);
            weaveStart += weaveSize;
            handCTR.PutHandProp(sceneMsg.SpecialUserArray[chair]);
        }

        // A current user below 4 means someone holds the turn. The local player may discard only
        // when it is their turn, they are not the seat that made the last discard, and every chair
        // has chosen a missing suit.
        if (sceneMsg.wCurrentUser < 4)
        {
            mapHandCTR[currentViewID].TweenBlueLight(true);
            isAllowMe = sceneMsg.wCurrentUser == selfChairID && sceneMsg.wCurrentUser != sceneMsg.wOutCardUser && !isNoDingQue;
            uiTimeSize.SetOutCardBegin(isAllowMe);
            CardsCounter counter = gameObject.GetComponent<CardsCounter>();
            counter.ShowCardCount();
            counter.ChangeEndTime();
        }
        OpenInterface.isLockReConn = false;
        UpdateUserInfo(sceneMsg.lGameTaxBase);
        AudioPlayCtr.instance.UpdateBgMusic(AudioPlayCtr.EU_GAME_AUDIO.Bgm_Game1);
        _gameState = EU_GAME_STATE.GAME_6PLAY;
        // Invoke calls the method by name, so the string must match CheckMusic.
        Invoke("CheckMusic", 0.6f);
    }

    /// <summary>
    /// 重连后检查音乐并恢复手牌效果
    /// </summary>
    private void CheckMusic()
    {
        if (MaJhongControllers.ResidualCards <= 20 && MaJhongControllers.ResidualCards > 0)
        {
            AudioPlayCtr.instance.UpdateBgMusic(AudioPlayCtr.EU_GAME_AUDIO.Bgm_GameHot1);
        }
        UIRoots.GetComponent<SetPanelCtr>().CheckPlayerSet();
        HandController handCTR = mapHandCTR[selfViewID];
        GameObject flashPrefab = maJonCtr.GetReConnGo(2);
        GameObject kuangFx = FxGetByID(EU_EFFECT_ID.FX_KUNAG_CARDTEMP);
        foreach (GameObject cardGO in handCTR.self13CardsKV.Values)
        {
            GameObject flash = Instantiate(flashPrefab) as GameObject;
            flash.transform.parent = cardGO.transform;
            cardGO.GetComponent<MouseListener>().SetCardFlash(flash, kuangFx, tingRef);
        }
        // A hand of 3n + 2 cards, for example 14, 11 or 8, holds the tile that must be discarded.
        if (handCTR.self13CardsKV.Count % 3 == 2 && isAllowMe)
        {
            AnalyseHuCardWithDispatchCard();
        }
    }


    /// <summary>
    /// 等待结束时间后展示结算UI并推牌
    /// </summary>
    public IEnumerator WiatShowEndUI()
    {
        yield return new WaitForSeconds(gameOverUITime);
        if (countGame % 2 > 0)
        {
            AudioPlayCtr.instance.UpdateBgMusic(AudioPlayCtr.EU_GAME_AUDIO.Bgm_GameOver1);
        }
        else
        {
            AudioPlayCtr.instance.UpdateBgMusic(AudioPlayCtr.EU_GAME_AUDIO.Bgm_GameOver2);
        }
        AudioPlayCtr.instance.musicAudio.Play();
        UIRoots.GetComponent<UITweenJieSuan>().BeingShowUI();
        PushCube.GetComponent<WashDeskCards>().PushAllCards();//推牌逻辑
        UpdateCardsGravity();
        CleanOldGameData();

        UIRoots.GetComponent<UIShowCalculate>().SetLight(true);
    }

    /// <summary>
    /// 更新卡牌的重力
    /// </summary>
    public void UpdateCardsGravity()
    {
        GameObject[] cardGOs = GameObject.FindGameObjectsWithTag("CardWall");
        foreach (GameObject go in cardGOs)
        {
            if (go.name == "CloneCard")
            {
                go.GetComponent<BoxCollider>().isTrigger = false;
                go.GetComponent<Rigidbody>().useGravity = true;
                go.GetComponent<Rigidbody>().isKinematic = false;
                go.transform.parent = destoryFactory.transform.parent;
            }
        }
        gameObject.GetComponent<MaJhongControllers>().OpenFourOpen();//展示所有的卡牌
        destoryFactory.GetComponent<DestoryAllCard>().isAllow = true;
    }

    /// <summary>
    /// The finally block quits even when freeing the kernel or the resource caches throws.
    /// </summary>
    public static void ExitGame()
    {
        try
        {
            OpenInterface.DestroyClientKernel();
            ResLoadController.cardsKV.Clear();
            ResLoadController.manKV.Clear();
            ResLoadController.womanKV.Clear();
            Resources.UnloadUnusedAssets();
        }
        catch (Exception exceptoin)
        {
            Debug.LogError("ExitApp>>>:" + exceptoin);
        }
        finally
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// 等待一定时间后做某些事情
    /// </summary>
    public void WaitTimeToDo(EU_WaitTimeKey key)
    {
        switch (key)
        {
            case EU_WaitTimeKey.key1:
                {
                    StartCoroutine(WaitAndDo(1.1f, EU_WaitTimeKey.key1));
                }
                break;
        }
    }

    IEnumerator WaitAndDo(float time, EU_WaitTimeKey key)
    {
        yield return new WaitForSeconds(time);
        if (key == EU_WaitTimeKey.key1)
        {
            foreach (HandController hct in mapHandCTR.Values)
            {
                hct.DingQue.SetActive(false);
            }
        }
        if (key == EU_WaitTimeKey.key2)
        {
            isLock = false;
        }
    }

    /// <summary>
    /// Starts a deal for the local hand. The deal counter goes up, the destroy factory is turned
    /// off and selfList is refilled. Unless a reconnect is pending, the order is shuffled first.
    /// Zero entries are padding and are skipped.
    /// </summary>
    public void GetCardList(List<byte> cards)
    {
        countGame++;
        isEndGame = false;
        destoryFactory.GetComponent<DestoryAllCard>().isAllow = false;
        HandController handCTR = mapHandCTR[selfViewID];
        handCTR.selfList.Clear();
        //打乱牌顺序
        if (!isReConnWaitProp)//重连进来的牌不乱序
        { 
            // A partial Fisher-Yates shuffle of the first 11 entries: step i swaps entry i with a
            // random entry from i to 10, since Next's upper bound is exclusive. cards must hold at
            // least 11 entries.
            System.Random r = new System.Random();
            for (int i = 0; i < 10; i++)//换牌的次数
            {
                int index = r.Next(i, 11);
                byte temp = cards[i];
                cards[i] = cards[index];
                cards[index] = temp;
            }
        }

        foreach (byte tempData in cards)//13 cardID
        {
            if (tempData > 0)
            {
                handCTR.selfList.Add(tempData);
                UpdateCardIDKV(tempData, selfViewID, true);
            }
        }
    }

    /// <summary>
    /// 为了判断定缺客户端维护牌值信息
    /// </summary>
    /// <param name="cardID"></param>
    /// <param name="viewID"></param>
    public static void UpdateCardIDKV(byte cardID, int viewID, bool isAdd)
    {
        HandController hct = mapHandCTR[viewID];
        int count = isAdd ? 1 : -1;
        if (hct.selfCardsIdKV.ContainsKey(cardID))
        {
            hct.selfCardsIdKV[cardID] = hct.selfCardsIdKV[cardID] + count;
        }
        else if (!hct.selfCardsIdKV.ContainsKey(cardID) && isAdd)
        {
            hct.selfCardsIdKV.Add(cardID, 1);
        }
    }

    //停止Logic

    private void StopPlayLogic()
    {
        selectMode = 0;
        isEndGame = true;
        isAllowMe = false;
        isWaitPengGang = false;
        isTuoGuan = false;

        UIRoots.GetComponent<UIDinQueTime>().HideThisAll();
        UIRoots.GetComponent<SetPanelCtr>().exitTuoGuan.SetActive(false);
        DinQuePanel.SetActive(false);
    }

    /// <summary>
    /// Cleans the old game data.
    /// 游戏结束 初始化数据
    /// </summary>
    public void CleanOldGameData()
    {
        huCardID = 0;
        //重置整个桌面->CLEAN TABEL CARDS
        maJonCtr.ResetDesk();
        fourWallMJKV.Clear();
        foreach (HandController hct in mapHandCTR.Values)
        {
            hct.CleanHandData();
            if (hct.playerInfo.ViewID != selfViewID)
            {
                hct.ShowReadyTime(true, 15 + gameOverUITime);
            }
        }

        gameObject.GetComponent<CardsCounter>().ResetActionTime();//恢复到非出牌时间
        isEndGame = false;
        isDestoryEnd = false;
        bossChairID = bossViewID = -1;
        HopeOutCard = null;
        huCount = 0;
    }

    /// <summary>
    /// Resets the  desk button texture.
    /// 重置桌子上的4个位置按钮
    /// </summary>
    public void ResetDeskBtnTexture()
    {
        int chairAxis = selfChairID - 2; //得到偏移
        GameObject dingQueBase = GameObject.Find("Anchor4DingQue").transform.Find("OffSet").gameObject;
        GameObject dq = UIRoots.GetComponent<SetPanelCtr>().dinQueTop;
        for (int i = 0; i < 4; i++)
        {
            HandController handNan = HandsNan[i].GetComponent<HandController>();
            HandController handNv = HandsNv[i].GetComponent<HandController>();

            // The male and female hands in slot i may sit at different positions, so the female
            // hand with the male hand's roomPos is looked up to get the pair for the same seat.
            if (handNv.roomPos != handNan.roomPos)//得到异性手
            {
                foreach (GameObject nvHand in HandsNv)
                {
                    if (nvHand.GetComponent<HandController>().roomPos == handNan.roomPos)
                    {
                        handNv = nvHand.GetComponent<HandController>();
                        break;
                    }
                }
            }
            string btnName = "pos" + (int)handNv.roomPos;
            handNv.selfPointBtn = handNan.selfPointBtn = playerPosBtn.transform.FindChild(btnName.Trim()).gameObject;
            handNv.DingQue = handNan.DingQue = dingQueBase.transform.FindChild(btnName.Trim()).gameObject;
            handNan.DingQueTip = handNv.DingQueTip = dq.transform.FindChild(btnName.Trim()).gameObject;

            // A shift of 1 or -1 wraps around the four positions. Example: selfChairID 3 gives a
            // shift of 1, and roomPos 3 becomes 4, which wraps to Post_0.
            if (chairAxis == 1 || chairAxis == -1)
            {
                int tempPos = (int)handNan.roomPos + chairAxis;
                if (tempPos < 0)
                {
                    tempPos = (int)ViewPostion.Post_3;
                }

                if (tempPos > 3)
                {
                    tempPos = (int)ViewPostion.Post_0;
                }

                string textureName = "wei" + tempPos;
                textureName.Trim();
                handNan.selfPointBtn.renderer.material.mainTexture = ResLoadController.cardsKV[textureName];
                handNv.selfPointBtn.renderer.material.mainTexture = ResLoadController.cardsKV[textureName];
            }
            else if (chairAxis == -2)
            {
                int tempPos = (int)handNan.roomPos - chairAxis;
                if (tempPos == 4)
                {
                    tempPos = (int)ViewPostion.Post_0;
                }
                if (tempPos == 5)
                {
                    tempPos = (int)ViewPostion.Post_1;
                }
                string textureName = "wei" + tempPos;
                textureName.Trim();
                handNan.selfPointBtn.renderer.material.mainTexture = ResLoadController.cardsKV[textureName];
                handNv.selfPointBtn.renderer.material.mainTexture = ResLoadController.cardsKV[textureName];
            }

            handNan.InitMyUI();
            handNv.InitMyUI();
            handNan.GetBtnTexture();
            handNv.GetBtnTexture();
        }
    }

    /// <summary>
    /// Sorts the bytes list.排序 Byte list
    /// </summary>
    public List<byte> sortByteList(List<byte> data)
    {
        int i, j, nCount = data.Count;
        byte TempValue = 0;
        for (i = nCount; i > 0; i--)
        {
            for (j = 0; j < i - 1; j++)
            {
                if (data[j] > data[j + 1])
                {
                    TempValue = data[j];
                    data[j] = data[j + 1];
                    data[j + 1] = TempValue;
                }
            }
        }
        return data;
    }

    /// <summary>
    /// Checks the card value. 检查卡值是否合法
    /// </summary>
    /// <returns><c>true</c>, if card value was checked, <c>false</c> otherwise.</returns>
    /// <param name="cardID">Card I.D.</param>
    public bool CheckCardValue(byte cardID)
    {
        if (cardID >= (int)EU_SelectModeVal.WanMin && cardID <= (int)EU_SelectModeVal.WanMax)
        {
            return true;
        }
        if (cardID >= (int)EU_SelectModeVal.TiaoMin && cardID <= (int)EU_SelectModeVal.TiaoMax)
        {
            return true;
        }
        if (cardID >= (int)EU_SelectModeVal.TongMin && cardID <= (int)EU_SelectModeVal.TongMax)
        {
            return true;
        }
        return false;
    }

    //处理清除手牌KV的方法
    private static bool RemoveZero(byte value)
    {
        if (value == 0)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Result of the latest tip analysis. It is cleared at the start of AnalyseTingCard and
    /// AnalyseHuCardWithDispatchCard and returned by the latter.
    /// </summary>
    private List<HuCardTipsItem> huTipItems;

    private UITing tingRef;
    /// <summary>
    /// Set to true by AnalyseHuCardWithDispatchCard when the hand together with its peng and gang
    /// groups spans all three suits.
    /// </summary>
    private bool isHuaZhu;

    private Dictionary<byte, byte> tingCards = new Dictionary<byte, byte>();
    private List<TagAnalyseItem> analyseItems = new List<TagAnalyseItem>();
    private List<TagKindItem> kindItems = new List<TagKindItem>();


    /// <summary>
    /// Checks the client ting.检测听牌
    /// </summary>
    public void CheckClientTing(bool isNewTing)
    {
        HandController handCTR = mapHandCTR[selfViewID];
        if (handCTR.self13CardInfoKV.Count <= 14)
        {
            int pengGangCount = handCTR.penGangCardList.Count;
            int tempAllSize = handCTR.self13CardInfoKV.Count;
            //花猪检测
            bool hasDingQueCard = false;
            SortedDictionary<byte, int> cardData = new SortedDictionary<byte, int>(); //牌id 牌量
            foreach (CardInfo cds in handCTR.self13CardInfoKV.Values)
            {
                // A card whose suit matches the missing suit makes the hand ineligible, so the
                // check returns at once. The return happens before hasDingQueCard is read.
                if ((cds.CardID & 0XF0) >> 4 == selectMode - 1)
                {
                    Debug.LogError("HuaZhu!!!>>>>>>>>>Return" + cds.CardID);
                    hasDingQueCard = true;
                    return;
                }
                if (cardData.ContainsKey(cds.CardID))
                {
                    cardData[cds.CardID]++;
                }
                else
                {
                    cardData.Add(cds.CardID, 1);
                }
            }
            if (hasDingQueCard)
            {
                return;
            }
            List<byte> jiangDatas = new List<byte>();
            List<byte> tempDatas = new List<byte>();//听牌数据ID
            foreach (byte k in cardData.Keys)
            {
                if (!jiangDatas.Contains(k) && cardData[k] < 4)
                {
                    jiangDatas.Add(k); //不能超过4
                }
                if (!jiangDatas.Contains((byte)(k - 1)) && CheckCardValue((byte)(k - 1)))
                {
                    jiangDatas.Add((byte)(k - 1));
                }
                if (!jiangDatas.Contains((byte)(k + 1)) && CheckCardValue((byte)(k + 1)))
                {
                    jiangDatas.Add((byte)(k + 1));
                }
            }

            for (int i = 0; i < jiangDatas.Count; i++)
            {
                SortedDictionary<byte, int> oldCardData = new SortedDictionary<byte, int>(cardData);
                byte jiangCard = jiangDatas[i];
                if (oldCardData.ContainsKey(jiangCard))
                {
                    oldCardData[jiangCard]++;
                }
                else
                {
                    oldCardData.Add(jiangCard, 1);
                }
                // With n hand cards plus the candidate, (n + 1 - 2) / 3 melds remain besides the
                // pair. Example: 13 cards and no pengs give (13 + 1 - 2) / 3 = 4.
                int lessKind = (tempAllSize + 1 - 2) / 3;//排除将则有3组牌
                if (lessKind + pengGangCount != 4 || tempAllSize > 14)
                {
                    Debug.LogError("Card Size Error!!!" + handCTR.playerInfo.UserName + ">>lessKind:" + lessKind + ">>action:" + pengGangCount + ">>cardCount::" + tempAllSize);
                    return;
                }
                bool isHu = TestHuCard(oldCardData, lessKind);
                if (isHu)
                {
                    tempDatas.Add(jiangCard);
                }
            }
        }
        else
        {
            Debug.LogError("Client Cards Error!!!" + handCTR.playerInfo.UserName);
        }
    }



    /// <summary>
    /// Tests if card can ting.
    /// </summary>
    /// <returns><c>true</c>, if hu card was tested, <c>false</c> otherwise.</returns>
    /// <param name="cardData">听牌的数据</param>
    /// <param name="lessKind">Less kind.最小的组牌数目</param>
    public bool TestHuCard(SortedDictionary<byte, int> cardData, int lessKind)
    {
        List<byte> jiangDatas = new List<byte>();
        foreach (byte key in cardData.Keys)
        {
            if (cardData[key] >= 2)
            {
                jiangDatas.Add(key);
            }
        }
        // Example with lessKind 2: counts {0x01:3, 0x02, 0x03, 0x04, 0x09:2}. Pair 0x01 leaves one
        // 0x01, which goes into the run 01-02-03, and no second meld is found. Pair 0x09 yields
        // the triplet 0x01 and the run 02-03-04, so the result is true with eye 0x09.
        for (int n = 0; n < jiangDatas.Count; n++) //穷举将的可能性
        {
            byte jiangCard = jiangDatas[n];
            SortedDictionary<byte, int> tempcardData = new SortedDictionary<byte, int>(cardData);
            // Two copies make the pair; a third or fourth stays for the sets.
            tempcardData[jiangCard] -= 2;
            if (tempcardData[jiangCard] < 1)
            {
                tempcardData.Remove(jiangCard);
            }
            kindItems.Clear();
            List<byte> arrCard = new List<byte>(tempcardData.Keys);
            for (int i = 0; i < arrCard.Count; i++)
            {
                byte temp = arrCard[i];
                if (tempcardData.ContainsKey(temp) && tempcardData[temp] >= 3)//刻子
                {
                    tempcardData[temp] -= 3;
                    TagKindItem item = new TagKindItem();
                    item.cbCardIndex[0] = temp;
                    item.cbCardIndex[1] = temp;
                    item.cbCardIndex[2] = temp;
                    item.cbWeaveKind = 2;
                    item.cbCenterCard = temp;
                    // kindItems is cleared for each pair tried; analyseItems keeps every win found.
                    kindItems.Add(item);
                    if (tempcardData[temp] < 1)
                    {
                        tempcardData.Remove(temp);
                    }
                }
                //检测临位

                if (tempcardData.ContainsKey(temp) && tempcardData.ContainsKey((byte)(temp + 1))
                    && tempcardData.ContainsKey((byte)(temp + 2)))
                {
                    TagKindItem item = new TagKindItem();
                    item.cbCardIndex[0] = temp;
                    item.cbCardIndex[1] = (byte)(temp + 1);
                    item.cbCardIndex[2] = (byte)(temp + 2);
                    item.cbWeaveKind = 8;
                    item.cbCenterCard = temp;
                    if (tempcardData[item.cbCardIndex[0]] > 0)
                    {
                        tempcardData[item.cbCardIndex[0]] -= 1;
                        if (tempcardData[item.cbCardIndex[0]] < 1)
                        {
                            tempcardData.Remove(item.cbCardIndex[0]);
                        }
                    }
                    if (tempcardData[item.cbCardIndex[1]] > 0)
                    {
                        tempcardData[item.cbCardIndex[1]] -= 1;
                        if (tempcardData[item.cbCardIndex[1]] < 1)
                        {
                            tempcardData.Remove(item.cbCardIndex[1]);
                        }
                    }
                    if (tempcardData[item.cbCardIndex[2]] > 0)
                    {
                        tempcardData[item.cbCardIndex[2]] -= 1;
                        if (tempcardData[item.cbCardIndex[2]] < 1)
                        {
                            tempcardData.Remove(item.cbCardIndex[2]);
                        }
                    }
                    kindItems.Add(item);
                }

                if (kindItems.Count == lessKind)
                {
                    TagAnalyseItem tempAI = new TagAnalyseItem();
                    for (byte e = 0; e < lessKind; e++)
                    {
                        tempAI.cbWeaveKind[e] = kindItems[e].cbWeaveKind;
                        tempAI.cbCenterCard[e] = kindItems[e].cbCenterCard;
                        tempAI.cbCardData.AddRange(GetWeaveCard(kindItems[e].cbWeaveKind, kindItems[e].cbCenterCard));
                        tempAI.cbCardEye = jiangCard;
                        analyseItems.Add(tempAI);
                    }
                    Debug.LogError("CardEye:::>>>" + jiangCard);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 分析听牌逻辑
    /// </summary>
    public void AnalyseTingCard()
    {
        HandController handCTR = mapHandCTR[selfViewID];
        huTipItems.Clear();
        byte[] cbCardIndex1 = new byte[27];//当前手牌

        int dingQueCount = 0;
        foreach (CardInfo item in handCTR.self13CardInfoKV.Values)
        {
            if ((item.CardID & 0XF0) >> 4 == selectMode - 1)
            {
                dingQueCount++;
                if (dingQueCount > 1)
                {
                    return;
                }
            }

            // SwitchToCardIndex gives the slot from 0 to 26, the suit index times 9 plus rank
            // minus 1.
            cbCardIndex1[SwitchToCardIndex(item.CardID)]++;
        }
        for (int i = 0; i < 27; i++)
        {
            byte cbCurrentCard = SwitchToCardData((byte)i);
            if ((cbCurrentCard & 0XF0) >> 4 == selectMode - 1)
            {
                continue;
            }
            HuCardTipsItem cardTip = new HuCardTipsItem();
            byte[] cbCardIndex = new byte[27];
            // Each try works on a copy, so cbCardIndex1 keeps the real hand between tries.
            System.Array.Copy(cbCardIndex1, cbCardIndex, cbCardIndex.Length);
            if (cbCurrentCard != 0)
            {
                cbCardIndex[SwitchToCardIndex(cbCurrentCard)]++;//手牌增加当前牌
            }
            List<TagAnalyseItem> tempItems = AnalyseCard(handCTR, cbCardIndex);
            if (tempItems != null && tempItems.Count > 0)
            {

                byte tempFS = 1;
                cardTip.bHuCards.Add(cbCurrentCard);
                cardTip.bFanShu.Add(tempFS);
                huTipItems.Add(cardTip);
            }
            else
            {
                cardTip = null;
            }
        }
        //显示听牌********
        if (huTipItems.Count > 0 && !handCTR.isHu)
        {
            for (int i = 0; i < huTipItems.Count; i++)
            {
                HuCardTipsItem item = huTipItems[i];
                foreach (CardInfo tempCi in handCTR.self13CardInfoKV.Values)
                {
                    if (item.bTargetCardID == tempCi.CardID)
                    {
                        tempCi.Card.GetComponent<MouseListener>().SetHuCardTips(item, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Analyses the chi hu card.
    /// 可以胡了
    /// </summary>
    public byte AnalyseChiHuCard(HandController hct, byte[] cbCardIndex, byte cbCurrentCard)
    {

        byte maxFanShu = 0;
        byte[] cbCardIndex2 = new byte[27];//当前手牌
        System.Array.Copy(cbCardIndex, cbCardIndex2, cbCardIndex2.Length);
        if (cbCurrentCard != 0)
        {
            cbCardIndex2[SwitchToCardIndex(cbCurrentCard)]++;//手牌增加当前牌
        }
        List<TagAnalyseItem> tempItems = AnalyseCard(hct, cbCardIndex2);
        if (tempItems != null && tempItems.Count > 0)
        {
            maxFanShu = 64;//吃胡
        }
        return maxFanShu;
    }

    /// <summary>
    /// Analyses the hu card with dispatch card.
    /// 分析发牌模式的分析Hu卡
    /// </summary>
    public List<HuCardTipsItem> AnalyseHuCardWithDispatchCard()
    {
        huTipItems.Clear();
        byte[] cbCardIndex1 = new byte[27];//当前手牌
        HandController handCTR = mapHandCTR[selfViewID];
        int count = 0;
        foreach (CardInfo item in handCTR.self13CardInfoKV.Values)
        {
            cbCardIndex1[SwitchToCardIndex(item.CardID)]++;
            if ((item.CardID & 0XF0) >> 4 == selectMode - 1)
            {
                count++;
                if (count > 1)//存在另外的花不可能胡
                {
                    return huTipItems;
                }
            }
        }
        // Only the flag is set here; the search below still runs when the hand spans all three
        // suits.
        if (IsHuaZhu(handCTR, cbCardIndex1))
        {
            isHuaZhu = true;
        }
        for (int i = 0; i < 27; i++)
        {
            if (cbCardIndex1[i] == 0)
            {
                continue;    //0数目量的牌不考虑
            }
            // Removes one tile to try it as the discard. The increment after the inner loop
            // restores it, so cbCardIndex1 is unchanged after each pass.
            cbCardIndex1[i]--;//打出1张
            byte tempTargetValue = SwitchToCardData((byte)i);
            bool isNotNull = false;
            HuCardTipsItem cardTip = new HuCardTipsItem();
            cardTip.bTargetCardID = tempTargetValue;
            for (int j = 0; j < 27; j++)
            {
                byte cbCurrentCard = SwitchToCardData((byte)j);
                if ((cbCurrentCard & 0XF0) >> 4 == selectMode - 1)//定缺花色不考虑
                {
                    continue;
                }
                byte[] cbCardIndex2 = new byte[27];//当前手牌
                System.Array.Copy(cbCardIndex1, cbCardIndex2, cbCardIndex2.Length);
                if (cbCurrentCard != 0)
                {
                    cbCardIndex2[SwitchToCardIndex(cbCurrentCard)]++;//手牌增加当前牌
                }
                // Example: a hand waiting on 0x03 or 0x06 after discarding 0x19 records an item
                // with target 0x19 and win cards 0x03 and 0x06, each with fan value 1.
                List<TagAnalyseItem> tempItems = AnalyseCard(handCTR, cbCardIndex2);
                if (tempItems != null && tempItems.Count > 0)
                {
                    byte tempFS = 1;
                    isNotNull = true;
                    cardTip.bHuCards.Add(cbCurrentCard);
                    cardTip.bFanShu.Add(tempFS);
                }
            }
            cbCardIndex1[i]++;
            if (isNotNull)
            {
                huTipItems.Add(cardTip);
            }
            else
            {
                cardTip = null;
            }
        }
        //显示听牌********
        if (huTipItems.Count > 0 && !handCTR.isHu)
        {
            for (int i = 0; i < huTipItems.Count; i++)
            {
                HuCardTipsItem item = huTipItems[i];
                foreach (CardInfo tempCi in handCTR.self13CardInfoKV.Values)
                {
                    if (item.bTargetCardID == tempCi.CardID)
                    {
                        tempCi.Card.GetComponent<MouseListener>().SetHuCardTips(item, true);
                    }
                }
            }
        }

        return huTipItems;//得到返回值
    }

    /// <summary>
    /// Analyses the card.分析牌
    /// </summary>
    /// <returns>可胡的组合，牌数不合法时为null</returns>
    /// <param name="cbCardIndex">Cb card index.</param>
    public List<TagAnalyseItem> AnalyseCard(HandController hct, byte[] cbCardIndex)
    {
        List<TagAnalyseItem> analyseItemArray = new List<TagAnalyseItem>();

        Dictionary<byte, GameObject> penGangCardList = hct.penGangCardList;
        List<byte> pengGangKeys = new List<byte>(hct.penGangCardList.Keys);
        //计算牌数总和
        int cbCardCount = GetPlayerCardCount(cbCardIndex);
        if (cbCardCount < 2 || cbCardCount > 14 || (cbCardCount - 2) % 3 != 0)
        {
            Debug.LogError(">>>>That is card count error !!!!!");
            return null;
        }
        //组合分析
        List<TagKindItem> kindItemArray = new List<TagKindItem>();
        int lessKind = (cbCardCount - 2) / 3;
        if (lessKind + hct.GetPengGangCount() != 4)
        {
            Debug.LogError(">>>>Group count error........." + lessKind + " Group  " + hct.penGangCardList.Count);
            return null;
        }
        // With no new melds needed, the hand must be exactly one pair beside four peng or gang
        // groups; the first slot holding 2 gives the eye.
        if (lessKind == 0)
        {
            if (cbCardCount != 2 || hct.penGangCardList.Count != 4)
            {
                Debug.LogError(">>>>Dan  diao  jiang ........." + cbCardCount + " Group ： " + hct.penGangCardList.Count);
                return null;
            }
            for (byte i = 0; i < 27; i++)
            {
                if (cbCardIndex[i] == 2)
                {
                    TagAnalyseItem tempAnaltyse = new TagAnalyseItem();
                    for (byte z = 0; z < penGangCardList.Count; z++)
                    {
                        byte kind = (byte)penGangCardList[pengGangKeys[z]].GetComponent<PenGangInfo>().stateKey;
                        tempAnaltyse.cbWeaveKind[z] = kind;
                        tempAnaltyse.cbCenterCard[z] = pengGangKeys[z];
                        tempAnaltyse.cbCardData.AddRange(GetWeaveCard(kind, pengGangKeys[z]));
                    }
                    tempAnaltyse.cbCardEye = SwitchToCardData(i);
                    analyseItemArray.Add(tempAnaltyse);
                    return analyseItemArray;
                }
            }
            return analyseItemArray;
        }

        if (cbCardCount >= 3)
        {
            for (byte i = 0; i < 27; i++)
            {
                // Each value held three or more times adds one triplet candidate.
                if (cbCardIndex[i] >= 3) //刻子
                {
                    TagKindItem tagKindItem = new TagKindItem();
                    tagKindItem.cbCardIndex[0] = i;
                    tagKindItem.cbCardIndex[1] = i;
                    tagKindItem.cbCardIndex[2] = i;
                    tagKindItem.cbWeaveKind = 2;
                    tagKindItem.cbCenterCard = SwitchToCardData(i);
                    kindItemArray.Add(tagKindItem);
                }
                //顺子
                if (i < 25 && (i % 9) < 7 && (cbCardIndex[i] + cbCardIndex[i + 1] + cbCardIndex[i + 2] >= 3))
                {
                    byte[] pTempData = new byte[] { cbCardIndex[i], cbCardIndex[i + 1], cbCardIndex[i + 2] };
                    int j = 0;
                    // The loop adds one run candidate per full copy of the three values. A pass
                    // where one slot is already 0 sends j below 0 and ends it. Example: counts 2,
                    // 2, 1 add one run, and counts 2, 2, 2 add two. Counts 3, 0, 0 pass the sum
                    // test but add none.
                    while (pTempData[0] + pTempData[1] + pTempData[2] >= 3)
                    {
                        for (byte pd = 0; pd < pTempData.Length; pd++)
                        {
                            if (pTempData[pd] > 0)
                            {
                                pTempData[pd]--;
                            }
                            else
                            {
                                j--;
                            }
                        }
                        if (j >= 0)
                        {
                            TagKindItem tagKindItem = new TagKindItem();
                            tagKindItem.cbCardIndex[0] = i;
                            tagKindItem.cbCardIndex[1] = (byte)(i + 1);
                            tagKindItem.cbCardIndex[2] = (byte)(i + 2);
                            tagKindItem.cbWeaveKind = 8;
                            tagKindItem.cbCenterCard = SwitchToCardData(i);
                            kindItemArray.Add(tagKindItem);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }

        // With fewer candidates than melds needed, nothing can win and the empty list is returned.
        if (kindItemArray.Count >= lessKind)
        {
            // kindIndexes holds candidate indices in strictly increasing order, so each combination is
            // visited once. It has four slots because lessKind is at most 4.
            byte[] kindIndexes = new byte[4];
            for (byte i = 0; i < kindIndexes.Length; i++)
            {
                kindIndexes[i] = i;
            }

            TagKindItem[] pKindItem = new TagKindItem[4];
            byte[] cbCardIndexTemp = new byte[27];
            //穷举组合
            while (true)
            {
                System.Array.Copy(cbCardIndex, cbCardIndexTemp, cbCardIndexTemp.Length);
                for (byte i = 0; i < lessKind; i++)
                {
                    pKindItem[i] = kindItemArray[kindIndexes[i]];
                }
                bool isGoon = true;
                //对组牌的判断检测
                for (byte i = 0; i < lessKind * 3; i++)
                {
                    byte tempCardID = pKindItem[i / 3].cbCardIndex[i % 3];
                    if (cbCardIndexTemp[tempCardID] == 0)
                    {
                        isGoon = false;
                        break;
                    }
                    cbCardIndexTemp[tempCardID]--;
                }
                if (isGoon)//检测将
                {
                    byte cbCardEye = 0;
                    // The combination wins only when exactly two tiles remain and they share one
                    // value, which becomes the eye.
                    if (GetPlayerCardCount(cbCardIndexTemp) == 2)
                    {
                        for (int p = 0; p < 27; p++)
                        {
                            if (cbCardIndexTemp[p] == 2)
                            {
                                cbCardEye = SwitchToCardData((byte)p);
                                break;
                            }
                        }
                    }
                    if (cbCardEye != 0)
                    {
                        TagAnalyseItem tempAnaltyse = new TagAnalyseItem();
                        for (int z = 0; z < penGangCardList.Count; z++)
                        {
                            byte kind = (byte)penGangCardList[pengGangKeys[z]].GetComponent<PenGangInfo>().stateKey;
                            tempAnaltyse.cbWeaveKind[z] = kind;
                            tempAnaltyse.cbCenterCard[z] = pengGangKeys[z];
                            tempAnaltyse.cbCardData.AddRange(GetWeaveCard(kind, pengGangKeys[z]));
                        }
                        for (byte z = 0; z < lessKind; z++)
                        {
                            // New melds go into the slots after the existing peng and gang groups,
                            // so the arrays hold the whole four-meld hand.
                            tempAnaltyse.cbWeaveKind[z + penGangCardList.Count] = pKindItem[z].cbWeaveKind;
                            tempAnaltyse.cbCenterCard[z + penGangCardList.Count] = pKindItem[z].cbCenterCard;
                            tempAnaltyse.cbCardData.AddRange(GetWeaveCard(pKindItem[z].cbWeaveKind, pKindItem[z].cbCenterCard));
                        }

                        tempAnaltyse.cbCardEye = cbCardEye;
                        analyseItemArray.Add(tempAnaltyse);
                    }
                }
                //修改最底层进位
                if (kindIndexes[lessKind - 1] == kindItemArray.Count - 1)
                {
                    //向前进1位
                    int i = lessKind - 1;
                    for (; i > 0; i--)
                    {
                        if (kindIndexes[i - 1] + 1 != kindIndexes[i])
                        {
                            byte newIndex = kindIndexes[i - 1];
                            for (int j = (i - 1); j < lessKind; j++)
                            {
                                // Example: with lessKind 3 and kindIndexes {0,2,4} over 5 candidates,
                                // the loop finds slot 1 can advance and sets kindIndexes to {0,3,4}.
                                kindIndexes[j] = (byte)(newIndex + j - i + 2);
                            }
                            break;
                        }
                    }
                    if (i == 0)
                    {
                        break;
                    }
                }
                else
                {
                    kindIndexes[lessKind - 1]++;
                }
            }
        }
        return analyseItemArray;
    }

    /// <summary>
    /// 索引转换为牌值
    /// </summary>
    /// <param name="cbCardIndex"></param>
    /// <returns></returns>
    private byte SwitchToCardData(byte cbCardIndex)
    {
        return (byte)(((cbCardIndex / 9) << 4) | ((cbCardIndex % 9) + 1));
    }

    /// <summary>
    /// 牌值转换为索引
    /// </summary>
    /// <param name="cbCardData"></param>
    /// <returns></returns>
    public byte SwitchToCardIndex(byte cbCardData)
    {
        return (byte)(((cbCardData & 0xf0) >> 4) * 9 + (cbCardData & 0x0f) - 1);
    }

    /// <summary>
    /// Gets the count of the player card.获得玩家卡量
    /// </summary>
    /// <returns>The player card count.</returns>
    /// <param name="cbCardIndex">Cb card index.</param>
    private byte GetPlayerCardCount(byte[] cbCardIndex)
    {
        byte cbCardCount = 0;
        for (byte i = 0; i < 27; i++)
        {
            cbCardCount += cbCardIndex[i];
        }
        return cbCardCount;
    }

    /// <summary>
    /// BU TONG HUA SE
    /// </summary>
    /// <returns><c>true</c>, if hua zhu was ised, <c>false</c> otherwise.</returns>
    /// <param name="cbCardIndex">Cb card index.</param>
    public bool IsHuaZhu(HandController hct, byte[] cbCardIndex)
    {
        byte[] suitCounts = new byte[] { 0, 0, 0 };
        foreach (byte key in hct.penGangCardList.Keys)
        {
            byte tempIndex = (byte)(key & 0XF0);
            suitCounts[tempIndex >> 4]++;
        }
        for (byte i = 0; i < 27; i++)
        {
            if (cbCardIndex[i] > 0)
            {
                byte tempIndex = (byte)(SwitchToCardData(i) & 0XF0);
                suitCounts[tempIndex >> 4]++;
                // After counting a suit, i jumps to that suit's last slot so the loop's increment
                // starts the next suit. Example: a tile at slot 3 sets i to 8, and the next check
                // is slot 9.
                i = (byte)((i / 9 + 1) * 9 - 1);//跳到下一个花色
            }
        }
        for (byte i = 0; i < suitCounts.Length; i++)
        {
            if (suitCounts[i] == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same check with mjData's suit counted as well, for a tile not yet in the counts.
    /// </summary>
    public bool IsHuaZhu(HandController hct, byte[] cbCardIndex, byte mjData)
    {
        byte[] suitCounts = new byte[] { 0, 0, 0 };
        byte tempIndex = (byte)(mjData & 0XF0);
        suitCounts[tempIndex >> 4]++;
        foreach (byte key in hct.penGangCardList.Keys)
        {
            tempIndex = (byte)(key & 0XF0);
            suitCounts[tempIndex >> 4]++;
        }
        for (byte i = 0; i < 27; i++)
        {
            if (cbCardIndex[i] > 0)
            {
                tempIndex = (byte)(SwitchToCardData(i) & 0XF0);
                suitCounts[tempIndex >> 4]++;
                i = (byte)((i / 9 + 1) * 9 - 1);
            }
        }
        for (byte i = 0; i < suitCounts.Length; i++)
        {
            if (suitCounts[i] == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Expands a meld kind and its centre card into its tiles. Kinds 8, 9 and 7 are runs built
    /// upward, downward or around the centre card, padded with 0 to four entries. Kind 2 is three
    /// copies plus 0, and kinds 4 and 3 are four copies. Other kinds give null, which the callers'
    /// AddRange throws on.
    /// </summary>
    private List<byte> GetWeaveCard(byte cbWeaveKind, byte cbCenterCard)
    {
        List<byte> cardList = new List<byte>();
        switch (cbWeaveKind)
        {
            case 8:	//上牌操作
                {
                    cardList.Add(cbCenterCard);
                    cardList.Add((byte)(cbCenterCard + 1));
                    cardList.Add((byte)(cbCenterCard + 2));
                    cardList.Add(0);
                    return cardList;
                }
            case 9:	//上牌操作
                {
                    cardList.Add(cbCenterCard);
                    cardList.Add((byte)(cbCenterCard - 1));
                    cardList.Add((byte)(cbCenterCard - 2));
                    cardList.Add(0);
                    return cardList;
                }
            case 7:	//上牌操作
                {
                    cardList.Add(cbCenterCard);
                    cardList.Add((byte)(cbCenterCard - 1));
                    cardList.Add((byte)(cbCenterCard + 1));
                    cardList.Add(0);
                    return cardList;
                }
            case 2:		//碰牌操作
                {
                    cardList.Add(cbCenterCard);
                    cardList.Add(cbCenterCard);
                    cardList.Add(cbCenterCard);
                    cardList.Add(0);
                    return cardList;
                }
            case 4:  //杠牌
                {
                    cardList.Add(cbCenterCard);
                    cardList.Add(cbCenterCard);
                    cardList.Add(cbCenterCard);
                    cardList.Add(cbCenterCard);
                    return cardList;
                }
            case 3:		//补牌操作
                {
                    cardList.Add(cbCenterCard);
                    cardList.Add(cbCenterCard);
                    cardList.Add(cbCenterCard);
                    cardList.Add(cbCenterCard);
                    return cardList;
                }
            default:
                return null;
        }
    }
}
