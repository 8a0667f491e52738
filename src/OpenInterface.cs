/*
 * Runs the client side of a four-seat mahjong table on top of a native kernel loaded through
 * P/Invoke. ClientInitKX starts the kernel and registers static delegates, and the kernel then
 * calls back for seat events, scene snapshots and game messages. Each callback marshals the raw
 * buffer into a CMD_SPARROW struct and hands it to a Sys* method, which updates GameLogic, the
 * hand controllers and the NGUI panels. While a reconnect snapshot is being rebuilt
 * (isLockReConn), incoming messages are queued in cmds, and Update replays them one per frame
 * afterwards. Outgoing choices are copied into unmanaged memory and sent through SendData.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;
using TCProtocol;
using System.Collections.Generic;
using Comast;

/// <summary>
/// 客户端初始化及主逻辑
/// </summary>
public class OpenInterface : MonoBehaviour
{
    /// <summary>
    /// Read by CheckFlashWindow to tell whether the game window currently has focus.
    /// </summary>
    [DllImport("user32")]
    protected static extern IntPtr GetActiveWindow();

    /// <summary>
    /// With bInvert true this toggles the taskbar/caption highlight once; CheckFlashWindow calls it
    /// only when the game window is not active.
    /// </summary>
    [DllImport("user32")]
    public static extern bool FlashWindow(IntPtr hWnd, bool bInvert);

    /// <summary>
    /// Awake uses this to get the game window handle by its title, with no class name.
    /// </summary>
    [DllImport("user32")]
    public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

    //======================内核接口=====================
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern void GameKernInit(IntPtr winID);

    /// <summary>
    /// 初始化kxclient
    /// </summary>
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern bool InitClientKernel(IntPtr lpszComLine);

    //关闭kxclient
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern bool DestroyClientKernel();

    // 发送准备
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern void SendReady();

    //发送无数据
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern bool SendNullData(UInt16 wSubCmdID);

    //发送消息
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern bool SendData(UInt16 wSubCmdID, IntPtr point, UInt16 wDataSize);

    //当前是否是旁观模式
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern bool IsLookonMode();

    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern bool GetExitFlags();

    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern bool IsAllowLookon(); //是否允许旁观

    //获取kxclient启动属性
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern IntPtr GetServerAttribute();

    //注册关闭游戏框架回调
    [DllImport("ClientKernel3D", EntryPoint = "SetCallCloseGameFrame", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern void CallSetCloseGameFrame(DegCloseGameFrame closeClient);

    //注册收到场景消息回调
    [DllImport("ClientKernel3D", EntryPoint = "SetCallScenebackTemp", CharSet = CharSet.Ansi)]
    public static extern void CallGameSceneNew(DegOnGameSceneNew callBack);

    //注册收到场景消息回调
    [DllImport("ClientKernel3D", EntryPoint = "SetCallSceneback", CharSet = CharSet.Ansi)]
    public static extern void CallGameScene(DegOnGameScene callBack);

    //注册收到游戏消息回调
    [DllImport("ClientKernel3D", EntryPoint = "SetCallMessageback", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern void CallMessageback(DegGameMessage callBack);
    //注册计时器回调
    [DllImport("ClientKernel3D", EntryPoint = "SetCallTimerback", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern void CallTimerback(DegCallTimer callBack);

    //注册用户进入
    [DllImport("ClientKernel3D", EntryPoint = "SetEventUserEnter", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern void CallSetEventUserEnter(DegSetEventUserEnter callBack);

    //注册用户逃跑
    [DllImport("ClientKernel3D", EntryPoint = "SetEventUserLeave", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern void CallSetEventUserLeave(DegSetEventUserLeave callBack);

    //注册用户分数改变
    [DllImport("ClientKernel3D", EntryPoint = "SetEventUserScore", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern void CallSetEventUserScore(DegSetEventUserScore callBack);

    //注册用户状态改变
    [DllImport("ClientKernel3D", EntryPoint = "SetEventUserStatus", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern void CallSetEventUserStatus(DegSetEventUserStatus callBack);

    //注册用户会员等级改变
    [DllImport("ClientKernel3D", EntryPoint = "SetEventUserMemberOrder", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern void CallSetEventUserMemberOrder(DegSetEventUserMemberOrder callBack);

    //主动获取用户信息
    [DllImport("ClientKernel3D", EntryPoint = "GetUserInfo", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern IntPtr GetUserInfoDo(UInt16 wChairID);
    //获取用户信息
    [DllImport("ClientKernel3D", EntryPoint = "GetMeUserInfo", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern IntPtr GetMeUserInfoDo(UInt16 wChairID);

    //获取自身椅子ID
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern UInt16 GetMeChairID();

    //获取昵称
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern IntPtr GetNickName(IntPtr dataPoint);
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern IntPtr GetLevelDescribe(UInt32 dwScore);
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern UInt16 GetLevelIndex(UInt32 dwScore);

    //隐身
    [DllImport("ClientKernel3D", EntryPoint = "IsHideUserInfo", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern bool GetIsCheatDesk();

    //获取允许旁观
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern bool IsAllowUserLookon();

    //设置允许旁观
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern bool AllowUserLookon(UInt32 dwUserID, bool bAllowLookon);

    //当前视角
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern UInt16 SwitchViewChairID(UInt16 wChairID);
    //当前状态
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern byte GetGameStatus();
    [DllImport("ClientKernel3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern void SetGameStatus(byte bGameStatus);
    //======================================================

    //======================Unity调用的函数=====================
    public delegate bool DegOnGameSceneNew(byte cbGameStatus, IntPtr pBuffer, UInt16 wDataSize);

    public delegate void DegOnGameScene(byte cbGameStatus, IntPtr point, UInt16 wDatasize, byte bLookonOther);

    /// <summary>
    /// The message handler returns true when it recognised and handled the sub-command, and false
    /// for unknown ones or when handling threw.
    /// </summary>
    public delegate bool DegGameMessage(CMD_SPARROW.CMD_Command cmd, IntPtr point, UInt16 wDataSize);

    public delegate void DegCloseGameFrame();

    public delegate void DegSetEventUserEnter(IntPtr point, UInt16 wChairID, bool bLookonUser);

    public delegate void DegSetEventUserLeave(IntPtr point, UInt16 wChairID, bool bLookonUser);

    public delegate void DegSetEventUserScore(IntPtr point, UInt16 wChairID, bool bLookonUser);

    public delegate void DegSetEventUserStatus(IntPtr point, UInt16 wChairID, bool bLookonUser);

    public delegate void DegSetEventUserMemberOrder(IntPtr point, UInt16 wChairID, bool bLookonUser);

    /// <summary>
    /// The timer callback type is declared and held in deg_CallTimer, but ClientInitKX never
    /// creates or registers it.
    /// </summary>
    public delegate bool DegCallTimer(UInt16 wChairID, UInt32 nElapse, UInt32 nTimerID);

    //======================Unity调用的函数=====================

    public static DegOnGameSceneNew deg_GameSceneNew;
    /// <summary>
    /// These static fields keep every registered delegate reachable, so the function pointers
    /// handed to the kernel stay valid for as long as the kernel may call them.
    /// </summary>
    public static DegOnGameScene deg_GameScene;
    public static DegGameMessage deg_GameMsg;
    public static DegCloseGameFrame deg_CloseClient;
    public static DegSetEventUserEnter deg_UserEnter;
    public static DegSetEventUserLeave deg_UserLeave;
    public static DegSetEventUserScore deg_UserScore;
    public static DegSetEventUserStatus deg_UserStatus;
    public static DegSetEventUserMemberOrder deg_MemberOrder;
    public static DegCallTimer deg_CallTimer;

    /// <summary>
    /// Set by PlayerOutCardDo to the most recent discard. SysTipAction reads its ViewID to place
    /// the claim highlight. It is null between CleanCardData and the next InitCardData.
    /// </summary>
    public static CardInfo lastOutCard;
    /// <summary>
    /// Holds the card and action mask the local player may currently claim (peng/gang/hu). It is
    /// filled by SysSendACard, SysTipOperateNotify and SysSendPlayerHu, and shares the same null
    /// window as lastOutCard.
    /// </summary>
    public static CardInfo currentMaskCard;
    /// <summary>
    /// While true, CBGameMessageDo queues messages in cmds instead of handling them, and Update
    /// stops draining the queue. It is set when a playing-state snapshot arrives.
    /// </summary>
    public static bool isLockReConn;
    /// <summary>
    /// Tracks whether the ready phase for the local seat has already been entered. It stops
    /// SysSceneFree from showing the ready UI twice, and it is cleared at game end so the next free
    /// scene shows it again.
    /// </summary>
    private static bool isReadyTime;
    private static CMD_SPARROW.CMD_S_SendCard sendCardTask;
    /// <summary>
    /// FIFO of messages deferred during reconnect. Update pops the head each frame and then
    /// re-sorts the remainder with the element type's default ordering.
    /// </summary>
    public List<CMD_SPARROW.ServerSendCMD> cmds;

    public GameObject DingQueTips;
    private GameObject readyInit;

    public static OpenInterface _instance;
    public static GameObject selfGo;
    public static SeZiCtr SeZi = null;
    public static GameObject UIRoot2D = null;

    /// <summary>
    /// Sets up the singleton references, the dice controller and the window handle before any other
    /// component can call in. cmds must exist before the first Update or the first queued message.
    /// </summary>
    private void Awake()
    {
        QualitySettings.SetQualityLevel(4);
        OpenInterface._instance = gameObject.GetComponent<OpenInterface>();
        selfGo = this.gameObject;

        SeZi = this.transform.GetComponent<SeZiCtr>();

        _GameHandlePtr = FindWindow(null, "SparrowCD");

        Application.targetFrameRate = 35;

        cmds = new List<CMD_SPARROW.ServerSendCMD>();
    }

    /// <summary>
    /// Stays true until ClientInitKX finishes, and while true Update animates the connecting
    /// indicator.
    /// </summary>
    bool isNext = true;
    /// <summary>
    /// Does two independent jobs each frame: it animates the three-dot connecting indicator, and it
    /// replays at most one queued server message.
    /// </summary>
    private void Update()
    {
        if (isNext && readyInit != null)
        {
            // Odd whole seconds of fixed time give v = 1. On the first frame of such a second all
            // three dots turn white and the red highlight moves to the next one. For example, with
            // next at 3 it becomes 4, wraps to 1, and link1 turns red.
            int second = Mathf.CeilToInt(Time.fixedTime);
            int v = second % 2;
            if (v>0 && second != linkSecond)
            {
                linkSecond = second;
                readyInit.transform.FindChild("link1").GetComponent<UISprite>().color = Color.white;
                readyInit.transform.FindChild("link2").GetComponent<UISprite>().color = Color.white;
                readyInit.transform.FindChild("link3").GetComponent<UISprite>().color = Color.white;
                next++;
                next = (next > 3) ? 1 : next;
                string linkName = "link" + next;
                readyInit.transform.FindChild(linkName).GetComponent<UISprite>().color = Color.red;
            }
        }

        // Only one message is replayed per frame, so a long backlog from a reconnect is spread
        // over many frames in queue order.
        if (cmds.Count > 0 && !isLockReConn)
        {
            // The replay goes through the same dispatcher as live messages. isLockReConn was just
            // checked false, so the entry is handled rather than re-queued.
            CBGameMessageDo(cmds[0].cm, cmds[0].point, cmds[0].wDataSize);
            Marshal.FreeHGlobal(cmds[0].point);
            cmds.RemoveAt(0);
            cmds.Sort();
        }
    }

    private int next = 0;
    private int linkSecond = 0;

    //初始化客户端
    public void ClientInitKX()
    {
        // The kernel must be initialised with a key before callbacks are registered. SetUIRootRef
        // must already have run, because the finally block dereferences readyInit.
        try
        {
            //初始化消息指针
            GameKernInit(IntPtr.Zero); //为空是不使用用户密码

            // A stored PlayerPrefs key takes precedence. Otherwise the key is read from the third
            // command-line argument, which throws (and is logged below) if fewer than three
            // arguments were given.
            if (PlayerPrefs.HasKey("KeyValue"))
            {
                // The key is passed as a null-terminated ASCII buffer, which is freed right after
                // the call returns.
                IntPtr keyValPoint = mallocIntptrByStr(PlayerPrefs.GetString("KeyValue").Trim());
                InitClientKernel(keyValPoint);
                Marshal.FreeHGlobal(keyValPoint);
            }
            else
            {
                string[] args = System.Environment.GetCommandLineArgs();
                IntPtr keyValPoint = mallocIntptrByStr(args[2].Trim());
                InitClientKernel(keyValPoint);
                Marshal.FreeHGlobal(keyValPoint);
            }

            //场景改变回调
            deg_GameSceneNew = new DegOnGameSceneNew(CBGameSceneNewDo);

            //游戏消息回调
            deg_GameMsg = new DegGameMessage(CBGameMessageDo);

            //用户到来
            deg_UserEnter = new DegSetEventUserEnter(CBUserEnterDo);

            //用户离开
            deg_UserLeave = new DegSetEventUserLeave(CBUserLeaveDo);

            //用户状态改变
            deg_UserStatus = new DegSetEventUserStatus(CBUserStatuDo);

            //用户分数改变
            deg_UserScore = new DegSetEventUserScore(CBUserScoreDo);

            // The close callback lets the kernel trigger CBCloseClientDo, which delays briefly and
            // then shuts the application down.
            deg_CloseClient = new DegCloseGameFrame(CBCloseClientDo);

            // 以下部分内部只是保存回调指针，因为只Set一次，所以代码移到初始化内部 ///
            CallGameSceneNew(deg_GameSceneNew);
            // Registration happens after all delegates are constructed. From here on the kernel
            // can call any of these handlers, including user-enter events for players already at
            // the table.
            CallMessageback(deg_GameMsg);

            CallSetEventUserEnter(deg_UserEnter);
            CallSetEventUserLeave(deg_UserLeave);
            CallSetEventUserStatus(deg_UserStatus);
            CallSetEventUserScore(deg_UserScore);

            // The timer delegate and the member-order delegate are not registered, so the kernel
            // has no managed handler for those events.
            CallSetCloseGameFrame(deg_CloseClient);
        }
        catch (Exception e)
        {
            Debug.LogError("InitKX>>>" + e);
        }
        finally
        {
            // The finally block runs whether or not initialisation threw. The connecting indicator
            // always stops and hides, and the start report is always sent.
            isNext = false;
            readyInit.SetActive(false);
            ClientReportStartOK();
        }
    }

    // Use this for initialization
    private void Start()
    {
        // This is a fallback for the case where Awake did not set the singleton. Static callbacks
        // reach the instance through _instance, so it must be non-null before the kernel fires
        // events.
        if (OpenInterface._instance == null) OpenInterface._instance = gameObject.GetComponent<OpenInterface>();
    }

    /// <summary>
    /// Caches the 2D UI root and the panels that later handlers touch. It must be called before
    /// ClientInitKX (which hides readyInit) and before any ding-que message (which shows
    /// DingQueTips).
    /// </summary>
    public void SetUIRootRef(GameObject uiRoot)
    {
        UIRoot2D = uiRoot;
        DingQueTips = uiRoot.GetComponent<SetPanelCtr>().dinQueTop.transform.FindChild("DinQueTipBg").gameObject;
        readyInit = GameObject.Find("OffSetConn");
        DingQueTips.SetActive(false);
    }

    ///初始化牌数据
    private static void InitCardData()
    {
        // Fresh CardInfo objects are created at every game start and reconnect. The discard, claim
        // and hu handlers write into these objects, so they must run only after this call.
        lastOutCard = new CardInfo();
        currentMaskCard = new CardInfo();
        GameLogic.instance.isPengGangCardVertical = false;
        GameLogic.instance.isFlyCard = false;
    }

    ///清理牌数据
    private static void CleanCardData()
    {
        // Resets the dice values and drops the per-hand card state after a game ends. It also
        // clears any queued messages so that none replay into the next hand.
        SeZi.pmax = 0;
        SeZi.pmin = 0;
        lastOutCard = null;
        currentMaskCard = null;
        OpenInterface._instance.cmds.Clear();
    }

    /// <summary>
    /// Returns an unmanaged, null-terminated copy of the string's ASCII bytes, and the caller must
    /// free it with FreeHGlobal. For example, "ab" becomes three bytes: 'a', 'b', then 0.
    /// </summary>
    private static IntPtr mallocIntptrByStr(string strData)
    {
        Byte[] byteData = Encoding.ASCII.GetBytes(strData);
        IntPtr ptStr = Marshal.AllocHGlobal(byteData.Length + 1);
        Byte[] byteData2 = new Byte[byteData.Length + 1];
        // The whole buffer is zero-filled first. After the text is copied over the first Length
        // bytes, the final byte stays 0 and terminates the string.
        Marshal.Copy(byteData2, 0, ptStr, byteData2.Length);
        Marshal.Copy(byteData, 0, ptStr, byteData.Length);
        return ptStr;
    }

    /// <summary>
    /// Returns an unmanaged buffer of length + 1 zero bytes, which the caller must free with
    /// FreeHGlobal.
    /// </summary>
    private static IntPtr mallocIntptrBySize(int length)
    {
        IntPtr ptStr = Marshal.AllocHGlobal(length + 1);
        Byte[] byteData2 = new Byte[length + 1];
        Marshal.Copy(byteData2, 0, ptStr, byteData2.Length);
        Marshal.Copy(byteData2, 0, ptStr, length);
        return ptStr;
    }

    /// <summary>
    /// Called by the kernel when the frame closes. The real shutdown runs as a coroutine on the
    /// singleton so it can wait before tearing down.
    /// </summary>
    public static void CBCloseClientDo()
    {
        _instance.StartCoroutine(CloseClient());
    }

    public static IEnumerator CloseClient()
    {
        // The 1.5 s delay comes before the kernel is destroyed. Application.Quit in the finally
        // block runs even if DestroyClientKernel throws.
        yield return new WaitForSeconds(1.5f);
        try
        {
            DestroyClientKernel();
        }
        catch (Exception e)
        {
            Debug.LogError("ExitApp>>>:" + e);
        }
        finally
        {
            Application.Quit();
        }
    }

    //用户信息改变
    public static void CBUserScoreDo(IntPtr point, UInt16 wChairID, bool bLookonUser)
    {
        // Any seat without a hand controller or desk-player entry makes the lookups throw. The
        // exception is logged and the score update is dropped.
        try
        {
            CMD_SPARROW.TagUserData pUserData = (CMD_SPARROW.TagUserData)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.TagUserData));
            int viewID = OpenInterface.SwitchViewChairID(wChairID);
            // The UI is indexed by view seat and deskPlayerKV by server chair, so both IDs are
            // needed and both must already exist from CBUserEnterDo.
            HandController hander = GameLogic.mapHandCTR[viewID];
            hander.UpdateUserScore(pUserData.lGameGold);
            GameLogic.deskPlayerKV[wChairID].LGameGold = pUserData.lGameGold;
        }
        catch (Exception e)
        {
            Debug.LogError("UserStateError>>>:" + e);
        }
    }

    //用户状态发生变化
    public static void CBUserStatuDo(IntPtr point, UInt16 wChairID, bool bLookonUser)
    {
        // Maps the kernel's user status byte onto the seat's network-state display. Only status 3
        // is treated as ready.
        try
        {
            CMD_SPARROW.TagUserData pUserData = (CMD_SPARROW.TagUserData)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.TagUserData));
            int viewID = OpenInterface.SwitchViewChairID(wChairID);
            HandController userCtr = GameLogic.mapHandCTR[viewID];
            // On status 3 the local player's own seat sets isReadyTime and hides the ready button.
            // Other listed statuses are forwarded to SetWlanState, and status 5 also hides the
            // ready countdown. Unlisted values change nothing.
            if (pUserData.cbUserStatus == 3)
            {
                if (viewID == GameLogic.selfViewID)
                { isReadyTime = true; }
                userCtr.ShowWaitCup(true);
                userCtr.isReady = true;
                userCtr.SetWlanState(3);
                if (userCtr.playerInfo.ViewID == GameLogic.selfViewID)
                {
                    UIRoot2D.GetComponent<UIGameReady>().HideBtn();
                }
            }
            else if (pUserData.cbUserStatus == 2)
            {
                userCtr.SetWlanState(2);
            }
            else if (pUserData.cbUserStatus == 5)
            {
                userCtr.SetWlanState(5);
                userCtr.ShowReadyTime(false, 0);
            }
            else if (pUserData.cbUserStatus == 4)
            {
                userCtr.SetWlanState(4);
            }
            else if (pUserData.cbUserStatus == 6)
            {
                userCtr.SetWlanState(6);
            }
            else if (pUserData.cbUserStatus == 7)
            {
                userCtr.SetWlanState(7);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("UserStateError>>>:" + e);
        }
    }

    /// <summary>
    /// The local player leaving closes the client. Another player's seat is cleared only while
    /// waiting or after a game ends, so mid-hand the seat stays on the table.
    /// </summary>
    public static void CBUserLeaveDo(IntPtr point, UInt16 wChairID, bool bLookonUser)
    {
        try
        {
            if (GameLogic.selfChairID == wChairID)
            {
                GameLogic.QuitApplication();
            }
            else if (GameLogic._gameState == GameLogic.EU_GAME_STATE.GAME_1WAIT ||
                  GameLogic._gameState == GameLogic.EU_GAME_STATE.GAME_7OVER)
            {
                // The server chair must be converted to a view seat before removal, because
                // GameLogic keeps both maps.
                int viewID = OpenInterface.SwitchViewChairID(wChairID);
                GameLogic.instance.RemoveDeskPlayer(wChairID,viewID);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("UserLeaveError>>>:" + e);
        }
    }

    /// <summary>
    /// Called once per seated user, including the local player. The first call also fixes the local
    /// chair and view IDs that later handlers compare against.
    /// </summary>
    public static void CBUserEnterDo(IntPtr point, UInt16 wChairID, bool bLookonUser)
    {
        try
        {
            //如果是第一个进入的正式用户，则把自身初始化
            if (!GameLogic.isInitSelf)
            {
                // The first callback of any kind seeds selfChairID and selfViewID from the kernel.
                // This does not depend on which chair the event is for.
                GameLogic.isInitSelf = true;
                GameLogic.selfChairID = OpenInterface.GetMeChairID();
                GameLogic.selfViewID = OpenInterface.SwitchViewChairID(GameLogic.selfChairID);
                GameLogic.instance.ResetDeskBtnTexture();
            }

            CMD_SPARROW.TagUserData pUserData = (CMD_SPARROW.TagUserData)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.TagUserData));
            // The nickname comes back from the kernel as a UTF-16 string pointer.
            string nickName = Marshal.PtrToStringUni(OpenInterface.GetNickName(point));
            UInt16 levelIndex = OpenInterface.GetLevelIndex(pUserData.dwLevelScore);
            int viewID = OpenInterface.SwitchViewChairID(wChairID);
            // A chair already on the desk is logged and ignored, so repeat enter events create no
            // second player object.
            if (GameLogic.deskPlayerKV.ContainsKey(wChairID))
            {
                Debug.LogError("Error>>>>>>>>>>Client Repeat ChairID：" + wChairID);
                return;
            }

            // On reconnect the local player may already be ready. Recording that here stops
            // SysSceneFree from showing the ready prompt again.
            if (viewID == GameLogic.selfViewID)
            {
                isReadyTime = (pUserData.cbUserStatus == 3);//用户重连时可能是准备状态
            }

            GameLogic.instance.CreateDeskPlayer(pUserData, viewID, wChairID, nickName, levelIndex);
        }
        catch (Exception e)
        {
            Debug.LogError("UserEnterError>>>:" + e);
        }
    }

    /// <summary>
    /// Reads the kernel's current record for a chair. The returned pointer is read immediately and
    /// nothing is freed here.
    /// </summary>
    public static CMD_SPARROW.TagUserData GetUserInfoByChairID(UInt16 wChairID)
    {
        IntPtr pUserInfo = OpenInterface.GetUserInfoDo(wChairID);
        return (CMD_SPARROW.TagUserData)Marshal.PtrToStructure(pUserInfo, typeof(CMD_SPARROW.TagUserData));
    }
    
    //收到游戏消息
    public static bool CBGameMessageDo(CMD_SPARROW.CMD_Command cmd, IntPtr point, UInt16 wDataSize)
    {
        // While a reconnect is being rebuilt, a copy of the payload (the kernel's buffer lasts only
        // for this call) and its size are stored in place of a parsed struct, and the call reports
        // success. Update replays the entry through this method after the lock lifts, then frees
        // the copy.
        if (isLockReConn) {
            //缓存网络消息
            CMD_SPARROW.ServerSendCMD nsCMD = new CMD_SPARROW.ServerSendCMD();
            nsCMD.cm = cmd;
            byte[] data = new byte[wDataSize];
            Marshal.Copy(point, data, 0, wDataSize);
            nsCMD.point = Marshal.AllocHGlobal(wDataSize);
            Marshal.Copy(data, 0, nsCMD.point, wDataSize);
            nsCMD.wDataSize = wDataSize;

            OpenInterface._instance.cmds.Add(nsCMD);
            return true;
        }

        // Each case marshals the buffer into the struct that matches its sub-command ID and
        // forwards it. Game start, action prompts and game end also flash the window if it is in
        // the background.
        try
        {
            switch (cmd.wSubCmdID)
            {
                case GameCMD.SUB_S_GAME_START:
                    {
                        CMD_SPARROW.CMD_S_GameStart startInfo = (CMD_SPARROW.CMD_S_GameStart)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_GameStart));
                        DeskReadyDo(startInfo);
                        CheckFlashWindow();
                        return true;
                    }
                case GameCMD.SUB_S_OUT_CARD:
                    {
                        CMD_SPARROW.CMD_S_OutCard outCard = (CMD_SPARROW.CMD_S_OutCard)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_OutCard));
                        PlayerOutCardDo(outCard);
                        return true;
                    }
                case GameCMD.SUB_S_SEND_CARD:
                    {
                        CMD_SPARROW.CMD_S_SendCard cardinfo = (CMD_SPARROW.CMD_S_SendCard)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_SendCard));
                        SysSendACard(cardinfo);
                        return true;
                    }
                case GameCMD.SUB_S_OPERATE_NOTIFY:
                    {
                        CMD_SPARROW.CMD_S_OperateNotify notify = (CMD_SPARROW.CMD_S_OperateNotify)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_OperateNotify));
                        SysTipOperateNotify(notify);
                        CheckFlashWindow();
                        return true;
                    }
                case GameCMD.SUB_S_OPERATE_RESULT:
                    {
                        CMD_SPARROW.CMD_S_OperateResult result = (CMD_SPARROW.CMD_S_OperateResult)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_OperateResult));
                        SysTipOtherOperate(result);
                        return true;
                    }
                case GameCMD.SUB_S_GAME_END:
                    {
                        CMD_SPARROW.CMD_S_GameEnd gameEnd = (CMD_SPARROW.CMD_S_GameEnd)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_GameEnd));
                        SysSendGameOver(gameEnd);
                        CheckFlashWindow();
                        return true;
                    }
                case GameCMD.SUB_S_TRUSTEE://托管
                    {
                        CMD_SPARROW.CMD_S_Trustee trustee = (CMD_SPARROW.CMD_S_Trustee)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_Trustee));
                        SysSendDeposit(trustee);
                        return true;
                    }
                case GameCMD.SUB_S_CHI_HU:
                    {
                        CMD_SPARROW.CMD_S_ChiHu chihu = (CMD_SPARROW.CMD_S_ChiHu)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_ChiHu));
                        SysSendPlayerHu(chihu);
                        return true;
                    }
                case GameCMD.SUB_S_GANG_SCORE:
                    {
                        CMD_SPARROW.CMD_S_GangScore score = (CMD_SPARROW.CMD_S_GangScore)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_GangScore));
                        SysSendGangFen(score);
                        return true;
                    }
                case GameCMD.SUB_S_OPERATE_TIPS:
                    {
                        CMD_SPARROW.CMD_S_OperateTips tip = (CMD_SPARROW.CMD_S_OperateTips)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_OperateTips));
                        SysTipAction(tip);
                        return true;
                    }
                case GameCMD.SUB_S_CHOOSEMASK:
                    {
                        CMD_SPARROW.CMD_S_ChooseMask mask = (CMD_SPARROW.CMD_S_ChooseMask)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_ChooseMask));
                        SysSendFourSelectDo(mask);
                        return true;
                    }
                // The forced-leave and forced-return sub-commands are acknowledged as handled but
                // cause no client action.
                case GameCMD.SUB_FORCE_USER_LEAVE://强链用户离开
                    {
                        return true;
                    }
                case GameCMD.SUB_FORCE_BACK_GAME_ID://强连进入房间
                    {
                        return true;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("GameMsgError>>>:" + e);
        }

        // Reached for unrecognised sub-commands and after any exception in a handler.
        return false;
    }

    //场景改变
    public static bool CBGameSceneNewDo(byte cbGameStatus, IntPtr point, UInt16 wDatasize)
    {
        // Dispatches the kernel's scene snapshot by game status. Only the free and playing
        // statuses are handled, and others return false.
        try
        {
            switch (cbGameStatus)
            {
                case (int)EU_GAME_STATUS.GS_FREE:
                    {
                        CMD_SPARROW.CMD_S_StatusFree freeMsg = (CMD_SPARROW.CMD_S_StatusFree)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_StatusFree));
                        SysSceneFree(freeMsg);
                        return true;
                    }
                case (int)EU_GAME_STATUS.GS_PLAYING:
                    {
                        // The lock is set before the snapshot is applied, so any game message
                        // arriving during the rebuild is queued rather than applied to a
                        // half-restored table.
                        isLockReConn = true;
                        Debug.LogError("DataSize:" + wDatasize);
                        CMD_SPARROW.CMD_S_StatusPlay sceneMsg = (CMD_SPARROW.CMD_S_StatusPlay)Marshal.PtrToStructure(point, typeof(CMD_SPARROW.CMD_S_StatusPlay));
                        SysTryConnectGame(sceneMsg);
                        Debug.LogError("DataSize2:" + Marshal.SizeOf(sceneMsg));
                        return true;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("SceneMsgError>>>" + e);
        }
        return false;
    }

    public static void CBGameSceneDo(byte cbGameStatus, IntPtr point, UInt16 wDatasize, byte bLookonOther)
    {

        try
        {

        }
        catch (Exception e)
        {
            Debug.LogError("SceneError>>" + e);
        }
    }

    /// <summary>
    /// Filled in Awake by window title. If no such window exists it is zero, and CheckFlashWindow
    /// then compares and flashes against that.
    /// </summary>
    public static IntPtr _GameHandlePtr;

    /// <summary>
    /// Draws attention only when the player is looking elsewhere. Nothing happens while the game
    /// window is the active one.
    /// </summary>
    public static void CheckFlashWindow()
    {
        if (GetActiveWindow() != _GameHandlePtr)
        {
            FlashWindow(_GameHandlePtr, true);
        }
    }

    /// <summary>
    /// Handles the idle-table snapshot. It either auto-readies on a hidden-info desk or shows the
    /// ready prompt once, then starts countdowns for the other seats.
    /// </summary>
    public static void SysSceneFree(CMD_SPARROW.CMD_S_StatusFree freeMsg)
    {
        // On a desk flagged by IsHideUserInfo the client sends ready automatically and skips the
        // prompt.
        if (GetIsCheatDesk())
        {
            SendReady();
            isReadyTime = true;
        }
        else if (!isReadyTime)
        {
            isReadyTime = true;
            UIRoot2D.GetComponent<UIGameReady>().WaitStart();
        }
        // nSecond is indexed by server chair 0-3. Each entry is converted to a view seat before
        // the matching controller is used.
        for (int i = 0; i < 4; i++)
        {
            int viewTime = freeMsg.nSecond[i];
            int viewID = OpenInterface.SwitchViewChairID((UInt16)i);
            // A countdown appears only for seats with time left that have a controller and are not
            // the local player. Seats already marked ready are skipped as well.
            if (viewTime > 0 && GameLogic.mapHandCTR.ContainsKey(viewID) && viewID != GameLogic.selfViewID)
            {
                HandController hander = GameLogic.mapHandCTR[viewID];
                if (!hander.isReady)
                {
                    hander.ShowReadyTime(true, viewTime);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds a hand in progress from the playing snapshot. The state is first reset to waiting
    /// and the card state re-created, then GameLogic restores the table.
    /// </summary>
    public static void SysTryConnectGame(CMD_SPARROW.CMD_S_StatusPlay sceneMsg)
    {
        // The state is first set to waiting. Setting it again and lifting the reconnect lock
        // depend on what ClientReConn does.
        GameLogic._gameState = GameLogic.EU_GAME_STATE.GAME_1WAIT;
        UIRoot2D.GetComponent<UIGameReady>().HideBtn();
        InitCardData();
        MaJhongControllers _GameController = OpenInterface._instance.gameObject.GetComponent<MaJhongControllers>();
        MaJhongControllers.ResidualCards = sceneMsg.cbLeftCardCount;
        // lSiceCount carries two dice, in the high byte and the low byte of its lower 16 bits. For
        // example, 0x0305 gives pmax 3 and pmin 5, which the swap below turns into pmax 5 and pmin
        // 3.
        SeZi.pmax = (((UInt16)sceneMsg.lSiceCount) >> 8 & 0x00FF);
        SeZi.pmin = (((UInt16)sceneMsg.lSiceCount) & 0x00FF);
        // This keeps pmax >= pmin, which is the order SetSeZiRotetion receives.
        if (SeZi.pmax < SeZi.pmin)
        {
            int temp = SeZi.pmin;
            SeZi.pmin = SeZi.pmax;
            SeZi.pmax = temp;
        }
        // Unlike DeskReadyDo, the reconnect path sets the dice pose directly, because no roll
        // animation precedes it.
        SeZi.SetSeZiRotetion(SeZi.pmax, SeZi.pmin);

        GameLogic.instance.ClientReConn(sceneMsg);
    }

    /// <summary>
    /// Records the winning card as a hu claim attributed to the provider's seat, then lets
    /// GameLogic play the win. This needs currentMaskCard from InitCardData.
    /// </summary>
    public static void SysSendPlayerHu(CMD_SPARROW.CMD_S_ChiHu chihu)
    {
        int huViewID = OpenInterface.SwitchViewChairID(chihu.wChiHuUser);
        int MaskViewID = OpenInterface.SwitchViewChairID(chihu.wProviderUser);
        currentMaskCard.CardID = chihu.cbChiHuCard;
        currentMaskCard.MaskID = GameLogic.EU_ACTION_MASK.ACTION_CHI_HU;
        currentMaskCard.ViewID = MaskViewID;
        GameLogic.instance.PlayerHuCards(chihu, huViewID, MaskViewID);
    }

    /// <summary>
    /// Ends the hand. It pauses music, splits the revealed cards into one list per player, hands
    /// them to GameLogic, then clears the per-hand data and the ready flag.
    /// </summary>
    public static void SysSendGameOver(CMD_SPARROW.CMD_S_GameEnd endMsg)
    {
        GameLogic._gameState = GameLogic.EU_GAME_STATE.GAME_7OVER;
        AudioPlayCtr.instance.musicAudio.Pause();
        Dictionary<int, List<byte>> dataDic = new Dictionary<int, List<byte>>();
        // cbCardData is read as consecutive rows of 14 bytes, one row per cbCardCount entry. All
        // 14 slots are taken whatever the count holds. For example, player 2 gets indices 28
        // through 41.
        int countRow = 14;
        int offset = 0;
        for (int i = 0; i < endMsg.cbCardCount.Length; i++)
        {
            List<byte> handCard = new List<byte>();
            for (int j = offset; j < countRow + offset; j++)
            {
                handCard.Add(endMsg.cbCardData[j]);
            }
            offset = offset + countRow;
            dataDic.Add(i, handCard);
        }
        AudioPlayCtr.instance.PlayGameOverCmd();
        GameLogic.instance.SysSendGameOver(endMsg, dataDic);
        // Cleanup runs after GameLogic has consumed lastOutCard and the card lists. It also
        // empties the message queue.
        CleanCardData();
        // Clearing this lets the next free-state snapshot show the ready prompt again.
        isReadyTime = false;

    }

    /// <summary>
    /// Passes whether cbXiaYu equals 1 to ShowGangScore as its isplayer flag, and any other value
    /// passes false.
    /// </summary>
    public static void SysSendGangFen(CMD_SPARROW.CMD_S_GangScore score)
    {
        bool isplayer = score.cbXiaYu == 1;
        GameLogic.instance.ShowGangScore(score, isplayer);
    }

    /// <summary>
    /// Only auto-play changes for the local chair are applied, and they are ignored once the game
    /// is over. The button that leaves auto-play mirrors bTrustee.
    /// </summary>
    public static void SysSendDeposit(CMD_SPARROW.CMD_S_Trustee trustee)
    {
        if (trustee.wChairID == GameLogic.selfChairID && GameLogic._gameState != GameLogic.EU_GAME_STATE.GAME_7OVER)
        {
            OpenInterface.UIRoot2D.GetComponent<SetPanelCtr>().exitTuoGuan.SetActive(trustee.bTrustee);
            GameLogic.isTuoGuan = trustee.bTrustee;
        }
    }

    /// <summary>
    /// Handles a dealt or drawn card. It records a pending claim for the local player when an
    /// action is offered, then passes a dispatch-state CardInfo to GameLogic.
    /// </summary>
    public static void SysSendACard(CMD_SPARROW.CMD_S_SendCard cardinfo)
    {
        if (cardinfo.Equals(null))
        {
            Debug.LogError(">>>>>------System Send Msg cardinfo is Null");
            return;
        }

        // The wait-for-claim flag is set for every dealt card, including those to other seats,
        // based only on whether any action mask is present.
        GameLogic.isWaitPengGang = cardinfo.cbActionMask != GameLogic.EU_ACTION_MASK.ACTION_NULL;

        int viewID = OpenInterface.SwitchViewChairID(cardinfo.wCurrentUser);
        bool isCurUserMe = (cardinfo.wCurrentUser == GameLogic.selfChairID);
        // currentMaskCard is updated only when the card goes to the local player and carries an
        // action, so the selection UI claims the right card.
        if (isCurUserMe && GameLogic.isWaitPengGang)
        {
            currentMaskCard.CardID = cardinfo.cbCardData;
            currentMaskCard.MaskID = cardinfo.cbActionMask;
            currentMaskCard.ViewID = viewID;
        }

        // bTail is passed through with the card. The card is taken from the wall's far end
        // depending on that flag, as handled by SysSendNewCard.
        CardInfo sendInfo = new CardInfo();
        sendInfo.ViewID = viewID;
        sendInfo.CardID = cardinfo.cbCardData;
        sendInfo.MaskID = cardinfo.cbActionMask;
        sendInfo.CardState = GameLogic.EU_CARD_STATE.CARD_DISPATCH;

        GameLogic.instance.SysSendNewCard(sendInfo, cardinfo.bTail);
    }

    /// <summary>
    /// Prompts the local player to claim, for example on another player's discard. The claim is
    /// recorded as the local seat's, and the peng/gang/hu choice panel is shown.
    /// </summary>
    public static void SysTipOperateNotify(CMD_SPARROW.CMD_S_OperateNotify notify)
    {
        ushort viewID = OpenInterface.SwitchViewChairID(notify.wResumeUser);

        // A notify with no action clears the wait flag without touching the UI.
        GameLogic.isWaitPengGang = (notify.cbActionMask != GameLogic.EU_ACTION_MASK.ACTION_NULL);
        if (GameLogic.isWaitPengGang)
        {
            currentMaskCard.CardID = notify.cbActionCard;
            currentMaskCard.MaskID = notify.cbActionMask;
            currentMaskCard.ViewID = GameLogic.selfViewID;
            UIRoot2D.GetComponent<UIGangPengHu>().ShowSelect(notify.cbActionMask);
        }
    }

    /// <summary>
    /// Plays another player's completed claim. A null operate code is ignored, and the view seats
    /// of both the claimant and the provider are passed on.
    /// </summary>
    public static void SysTipOtherOperate(CMD_SPARROW.CMD_S_OperateResult cmd)
    {
        if (cmd.cbOperateCode != GameLogic.EU_ACTION_MASK.ACTION_NULL)
        {
            int viewDoingID = OpenInterface.SwitchViewChairID(cmd.wOperateUser);
            int viewFromID = OpenInterface.SwitchViewChairID(cmd.wProvideUser);
            GameLogic.instance.PlayCardPengGang(cmd, viewDoingID, viewFromID);
        }
    }

    /// <summary>
    /// Records the discard as the last out card even when the card byte is 0, but only animates a
    /// discard for positive card values.
    /// </summary>
    public static void PlayerOutCardDo(CMD_SPARROW.CMD_S_OutCard outCard)
    {
        int viewID = OpenInterface.SwitchViewChairID(outCard.wOutCardUser);
        lastOutCard.CardID = outCard.cbOutCardData;
        lastOutCard.ViewID = viewID;
        lastOutCard.MaskID = GameLogic.EU_ACTION_MASK.ACTION_NULL;
        if (outCard.cbOutCardData > 0)
        {
            GameLogic.instance.PlayerOutACard(viewID, outCard.cbOutCardData);
        }
    }

    /// <summary>
    /// Starts a new hand. It resets card state, deals the local hand, marks the banker, records the
    /// players for end-game display, updates tax info, decodes the dice and shows special-user
    /// props.
    /// </summary>
    public static void DeskReadyDo(CMD_SPARROW.CMD_S_GameStart startInfo)
    {
        // This must run before any discard or claim handler writes into lastOutCard or
        // currentMaskCard.
        InitCardData();
        GameLogic._gameState = GameLogic.EU_GAME_STATE.GAME_2START;
        GameLogic.instance.GetCardList(new List<byte>(startInfo.cbCardData));
        MaJhongControllers._instance.GameReadyStart();

        int bossViewID = OpenInterface.SwitchViewChairID(startInfo.wBankerUser);
        GameLogic.instance.bossChairID = startInfo.wBankerUser;
        GameLogic.instance.bossViewID = bossViewID;
        // Each seated player loses the waiting cup and is flagged as banker or not. They are then
        // added to endGamePlayer by OutChairID for the end-of-game screen.
        foreach (DeskPlayer player in GameLogic.deskPlayerKV.Values)
        {
            GameLogic.mapHandCTR[player.ViewID].ShowWaitCup(false);
            player.IsBoss = (player.ViewID == bossViewID);
            GameLogic.endGamePlayer.Add(player.OutChairID, player);
        }
        // lGameTaxBase goes to GameLogic.UpdateUserInfo, which refreshes the seated players' info.
        GameLogic.UpdateUserInfo(startInfo.lGameTaxBase);

        // The dice are decoded the same way as on reconnect, but no rotation is set here, so the
        // roll itself is left to other code.
        SeZi.pmax = (((UInt16)startInfo.lSiceCount) >> 8 & 0x00FF);
        SeZi.pmin = (((UInt16)startInfo.lSiceCount) & 0x00FF);
        if (SeZi.pmax < SeZi.pmin)
        {
            int temp = SeZi.pmin;
            SeZi.pmin = SeZi.pmax;
            SeZi.pmax = temp;
        }
        // SpecialUserArray is indexed by server chair. Only entries with a non-zero game ID place
        // a prop on that seat's controller.
        for (ushort i = 0; i < 4; i++)
        {
            CMD_SPARROW.tagSpecialUser tagSp = startInfo.SpecialUserArray[i];
            if (tagSp.dwGameID > 0)
            {
                int viewID = OpenInterface.SwitchViewChairID(i);
                GameLogic.mapHandCTR[viewID].PutHandProp(tagSp);
            }
        }

    }


    /// <summary>
    /// Shows or clears the highlight for a claimable card. The highlight is anchored at the seat of
    /// the last discard, so lastOutCard must be set.
    /// </summary>
    public static void SysTipAction(CMD_SPARROW.CMD_S_OperateTips tip)
    {
        if (tip.bShow)
        {
            GameLogic.instance.ShowActionCard(lastOutCard.ViewID, tip.cbActionCard);
        }
        else
        {
            // A hide tip ends the claim-highlight effect through its FxState.ExitInvoke.
            ResLoadController.fxsKV[GameLogic.EU_EFFECT_ID.FX_QUAN_CARD].GetComponent<FxState>().ExitInvoke();
        }
    }

    /// <summary>
    /// Applies every seat's chosen missing suit (ding que) and switches the game to the playing
    /// state. It then enables the banker's opening action and the local out-card timer when the
    /// local player should play first.
    /// </summary>
    public static void SysSendFourSelectDo(CMD_SPARROW.CMD_S_ChooseMask mask)
    {
        // cbChooseMask is indexed by server chair. Each seat gets the sprite named "DingQue" plus
        // its value on both the seat badge and the tip.
        for (int i = 0; i < mask.cbChooseMask.Length; i++)
        {
            int viewID = OpenInterface.SwitchViewChairID((ushort)i);
            HandController hander = GameLogic.mapHandCTR[viewID];
            hander.playerInfo.SelectHuaSe = mask.cbChooseMask[i];
            string spriteName = "DingQue" + mask.cbChooseMask[i];
            hander.DingQue.GetComponent<UISprite>().spriteName = spriteName;
            hander.DingQue.SetActive(true);
            hander.DingQueTip.GetComponent<UISprite>().spriteName = spriteName;
            hander.DingQueTip.SetActive(true);
            if (GameLogic.selfChairID == i)
            {
                Debug.LogError("000Server Send DinQue>>>:" + mask.cbChooseMask[i] + "||000ClientNow:" + GameLogic.instance.selectMode);
            }
            // When the server's choice for the local seat is non-null and differs from the local
            // one, the server's value is adopted. The hand is then re-faded and re-sorted so cards
            // of that suit stand out.
            if (GameLogic.selfChairID == i && mask.cbChooseMask[i] > GameLogic.EU_ACTION_MASK.ACTION_NULL && GameLogic.instance.selectMode != mask.cbChooseMask[i])
            {
                //设置未选中牌颜色
                GameLogic.instance.selectMode = mask.cbChooseMask[i];
                HandController selfHander = GameLogic.mapHandCTR[GameLogic.selfViewID];
                foreach (GameObject one in selfHander.self13CardsKV.Values)
                {
                    byte cardData = one.GetComponent<MouseListener>().cardInfo.CardID;
                    GameLogic.instance.CheckCardToAlpha(cardData, one);
                }
                GameLogic.instance.UpdateCardPosByDQ(mask.cbChooseMask[i]);
            }

            // Only when the local player is banker are the hu chances of the dispatched hand
            // analysed right away.
            if (hander.playerInfo.IsBoss && viewID == GameLogic.selfViewID)
            {
                GameLogic.instance.AnalyseHuCardWithDispatchCard();
            }

        }

        // DingQueTips is set in SetUIRootRef, which must have run before this message arrives.
        UIRoot2D.GetComponent<SetPanelCtr>().dinQueTop.SetActive(true);
        OpenInterface._instance.DingQueTips.SetActive(true);
        GameLogic._gameState = GameLogic.EU_GAME_STATE.GAME_6PLAY;

        // The banker's opening action (for example a concealed gang or a self-drawn hu) is offered
        // only when the local player is the banker.
        if (mask.cbUserAction != GameLogic.EU_ACTION_MASK.ACTION_NULL && GameLogic.instance.bossViewID == GameLogic.selfViewID)
        {
            UIRoot2D.GetComponent<UIGangPengHu>().ShowSelect(mask.cbUserAction);
            GameLogic.isWaitPengGang = true;
        }
        GameLogic.instance.WaitTimeToDo(GameLogic.EU_WaitTimeKey.key1);

        // The local player may discard first when they are banker or already hold 14 cards, which
        // is the banker's opening hand size.
        bool isSelfOneCard = (GameLogic.mapHandCTR[GameLogic.selfViewID].selfList.Count == 14);
        bool isBossOneCard = (GameLogic.instance.bossViewID == GameLogic.selfViewID);
        // Any of the three conditions enables discarding and starts the out-card timer, and all
        // three are true for the local banker.
        if (GameLogic.instance.selfPlayerInfo.IsBoss || isSelfOneCard || isBossOneCard)
        {
            GameLogic.isAllowMe = true;
            UIRoot2D.GetComponent<UITimeSize>().SetOutCardBegin(true);
        }
        // The banker's seat is highlighted and the card-counter end time is refreshed, whoever the
        // banker is.
        GameLogic.mapHandCTR[GameLogic.instance.bossViewID].TweenBlueLight(true);
        OpenInterface._instance.transform.GetComponent<CardsCounter>().ChangeEndTime();
        UIRoot2D.GetComponent<UIDinQueTime>().HideThisAll();
    }
    #region 发送消息

    /// <summary>
    /// Tells the server the client finished starting up. ClientInitKX's finally block sends this
    /// even if kernel setup threw.
    /// </summary>
    public void ClientReportStartOK()
    {
        ClientSendDataDo((UInt16)CMD_SPARROW.EU_USER_SUB.SUB_C_START, null);
    }


    //发送网络数据
    public static bool ClientSendDataDo(UInt16 wSubCmdID, object obj)
    {
        // 如果有附加数据，封包
        if (obj != null)
        {
            //需要释放内存  一块封包内存
            Int32 dataSize = Marshal.SizeOf(obj); //获得结构体的大小
            // A non-null obj must be a marshalable struct or a formatted class. The unmanaged copy
            // lives only for the SendData call.
            IntPtr pData = Marshal.AllocHGlobal(dataSize); //分配非托管内存
            // Passing true makes StructureToPtr release any prior contents at the target first, on
            // a block fresh from AllocHGlobal.
            Marshal.StructureToPtr(obj, pData, true); //拷贝到非托管内存

            bool ret = OpenInterface.SendData(wSubCmdID, pData, (UInt16)dataSize);
            //释放非托管数据
            Marshal.FreeHGlobal(pData);

            return ret;
        }

        // 无数据，直接发送
        return OpenInterface.SendNullData(wSubCmdID);
    }


    /// <summary>
    /// Sends the local player's ding-que choice. The cards are re-faded locally first, then the
    /// choice is sent, then the hand is re-laid out.
    /// </summary>
    public static void ClientReportMySelect(byte maskID)
    {
        // selectMode is set before the server answers. SysSendFourSelectDo later overwrites it
        // only when the server's choice differs.
        GameLogic.instance.selectMode = maskID;
        HandController selfHander = GameLogic.mapHandCTR[GameLogic.selfViewID];
        foreach (GameObject one in selfHander.self13CardsKV.Values)
        {
            byte cardData = one.GetComponent<MouseListener>().cardInfo.CardID;
            GameLogic.instance.CheckCardToAlpha(cardData, one);
        }
        CMD_SPARROW.CMD_C_ChooseMask Mask = new CMD_SPARROW.CMD_C_ChooseMask();
        Mask.cbChooseMask = maskID;
        Mask.wChooseUser = GameLogic.selfChairID;
        //需要释放内存  一块封包内存
        IntPtr pData = Marshal.AllocHGlobal(Marshal.SizeOf(Mask)); //分配非托管内存
        Marshal.StructureToPtr(Mask, pData, true); //拷贝到非托管内存
        // The send result is not checked, so the local state keeps the choice even if sending
        // fails.
        OpenInterface.SendData((UInt16)CMD_SPARROW.EU_USER_SUB.SUB_C_DINGQUE, pData, (UInt16)Marshal.SizeOf(Mask));
        //释放非托管数据
        Marshal.FreeHGlobal(pData);

        // SelectHuaSe is updated before UpdateMyCardsPos, so the re-layout groups cards by the new
        // suit.
        selfHander.playerInfo.SelectHuaSe = maskID;
        selfHander.UpdateMyCardsPos();
    }

    #endregion


    //用户性别
    public static bool GetUserSex(byte currentSex)
    {
        // Returns true only for 1. Every other byte value, including 0, yields false.
        bool state = false;
        if (currentSex == 1)
        {
            state = true;
        }
        else
        {
            state = false;
        }
        return state;
    }
}
