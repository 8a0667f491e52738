/*
 * Drives one seat's animated hand and that seat's cards at a four-seat mahjong table. It lays out
 * hand cards in fixed slots, places discards in wrapping rows on the desk, builds peng and gang
 * melds, and rebuilds all of these from server data after a reconnect. While the legacy animation
 * is playing, Play* requests are queued in taskKV, and Update replays them one at a time once it
 * stops. The Evt* methods carry out the timed steps of those animations, such as placing a card,
 * spawning clones or playing a sound. Hand cards live in two maps keyed by the same group ID, and
 * meld building passes listActionPos and listActionCardGo from one step to the next. InitRefCard
 * must run before Start, because Start reads the transforms and the left hand that it assigns.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using CMD_SPARROW;

public class HandController : MonoBehaviour
{
    /// <summary>
    /// The integer value of the seat builds child names such as Card n, Point n, deng n and
    /// AnchorBorder n, and it is compared with GameLogic.selfViewID to tell the local seat from the
    /// others.
    /// </summary>
    public enum EU_RoomPos
    {
        zero0 = 0,
        one1 = 1,
        two2 = 2,
        three3 = 3,
    }

    /// <summary>
    /// Wall cards built by ReConnCreateMJWall, keyed 0, 1, 2 and on in creation order. The
    /// upper-layer clones get even keys and the lower-layer clones get odd keys.
    /// </summary>
    public Dictionary<int, GameObject> selfMJKV = new Dictionary<int, GameObject>();

    /// <summary>
    /// Hand card objects keyed by group ID. Every removal also removes the same key from
    /// self13CardInfoKV, so the two maps hold the same keys.
    /// </summary>
    public Dictionary<int, GameObject> self13CardsKV = new Dictionary<int, GameObject>();
    /// <summary>
    /// Slot index to world position for up to 14 hand slots. It is filled once by InitSelf13CardPos
    /// and then only read.
    /// </summary>
    public Dictionary<int, Vector3> self13CardsPosKV = new Dictionary<int, Vector3>();
    public Dictionary<int, CardInfo> self13CardInfoKV = new Dictionary<int, CardInfo>();

    /// <summary>
    /// Discarded cards keyed by the value outCardCount had when each card was placed, which is the
    /// number of discards already on the desk.
    /// </summary>
    public Dictionary<int, GameObject> selfOutCardsKV = new Dictionary<int, GameObject>();
    /// <summary>
    /// Reverse lookup from a desk card object to its card ID. Visible meld cards are added here
    /// too, but concealed gang cards are not.
    /// </summary>
    public Dictionary<GameObject, byte> selfOutCardIDsKV = new Dictionary<GameObject, byte>();

    /// <summary>
    /// Card ID to a running count. A reconnected peng adds 3 for its centre card, and a live gang
    /// by the local seat removes the entry.
    /// </summary>
    public Dictionary<byte, int> selfCardsIdKV = new Dictionary<byte, int>();

    /// <summary>
    /// Slot index to card for the shift done by EvtChaPaiHandDown. PlayChaPaiAnimation clears it
    /// first, because Add throws on a repeated slot.
    /// </summary>
    public Dictionary<int, GameObject> moveCardKV = new Dictionary<int, GameObject>();
    public List<byte> selfList = new List<byte>();
    /// <summary>
    /// Card ID to the rotated card of an existing meld. An entry here turns a later action on the
    /// same card into a one-card upgrade placed beside that meld.
    /// </summary>
    public Dictionary<byte, GameObject> penGangCardList = new Dictionary<byte, GameObject>();
    List<GameObject> gangCards = new List<GameObject>();

    public int lastOut13PosId = -1;     //上一个出掉手牌Pos
    /// <summary>
    /// UpdateHandPos and EvtInitOutMJ both start a new row when the discard count is a multiple of
    /// this value, so it must not be zero.
    /// </summary>
    public int aRowMaxNumber = 6;       //一行最多几张

    public GameObject handMaJon;        //手
    public GameObject handMeshR;

    public GameObject handBone;
    public GameObject hand;         //手动画

    public GameObject userBar;          //信息面板
    public GameObject userView;
    public GameObject userTime;         //准备倒计时

    public GameObject DingQue;
    public GameObject DingQueTip;

    public GameObject scoreTweenObj;

    public GameObject selfWallParent;    //自己牌墙+
    public GameObject selfWallInitGO;     //自己牌墙基本牌

    public GameObject self13CardsStart;   //13张牌的起始牌
    public GameObject self13TransParent;

    public GameObject selfPointBtn;

    public GameObject[] Rings;
    public GameObject UIRenderHand;

    /// <summary>
    /// Chooses which local axis every per-card step is applied to. The other axis is used for row
    /// changes and cross offsets.
    /// </summary>
    public bool isOffsetX = false;      //偏移坐标轴方向 true:x    false:z

    public bool isWoman;
    public float Offset13XZ;    //13张牌间距
    public bool isReady = false;      //是否准备
    public bool isHu = false;         //是否已胡牌

    public float ReConnCardsOff;  //重回牌墙偏移

    public float rightHandStartXZ;   //右手开始坐标
    public float leftHandStartXZ;    //左手开始坐标

    public float card3Off;    //3张牌累计偏移

    [HideInInspector] public Vector3 fxOffPos;

    public Vector3 huPaiOffBackPos;     //胡牌复盘偏移
    public Vector3 huPaiOffFrontPos;     //胡牌复盘偏移

    public Vector3 defaultPaiPos;       //复位坐标

    public Vector3 pengFristOffPos;   //碰牌首次偏移坐标
    public Vector3 pengMovePos;       //碰牌上浮偏移坐标

    public Vector3 huHandOffPos;    //胡牌偏移
    public Vector3 huHideOffPos;    //胡牌隐藏偏移

    public Vector3 actionRotationPos;     //动作旋转坐标

    public int selfWallTimes;
    public Vector3 selfWallOffset;  //自己牌墙偏移

    public Vector3 setZiOffset;   //设置字牌偏移

    public Vector3 self13Rotation;  //13张手牌的旋转

    public Vector3 AnGangRotaion;   //暗杠旋转角度

    /// <summary>
    /// Each card taken from the wall gets this value as its group ID, and then the value is
    /// incremented. So lastCardGroupID - 1 is always the newest card taken.
    /// </summary>
    public int lastCardGroupID = 0; //剩余牌的group

    /// <summary>
    /// Key under which the next discard is stored. It is set to selfOutCardsKV.Count just before
    /// the card is added, so keys run 0, 1, 2 and on.
    /// </summary>
    public int outCardCount = 0;
    #region 碰杠状态
    /// <summary>
    /// Counts melds laid down. GetActionCardPostion raises it only when it builds more than one
    /// slot, so a one-card upgrade does not count.
    /// </summary>
    int PengGangCount = 0;
    /// <summary>
    /// Seat that gave away the winning card, or -1. EvtCreateHuACard only uses it when it lies
    /// within View0 to View3.
    /// </summary>
    int loseHuViewID = -1;      //赢牌视图

    int loseActionViewID = -1;
    byte pengGangCardID;        //碰杠牌
    GameLogic.EU_EFFECT_ID pengGangKey;
    Quaternion pengGangRotation;
    #endregion
    string defaultTexture;
    #region 变换坐标
    /// <summary>
    /// Resting local position of the hand, captured in InitRefCard. The discard, meld and insert
    /// positions are all measured from it.
    /// </summary>
    Vector3 oldHandPos;
    /// <summary>
    /// Copy of newHandPos taken before each discard step, so ReBackChuPaiPos can undo one step.
    /// </summary>
    Vector3 beforeHnadPos = Vector3.zero;

    Vector3 newHandPos;        //移动手的位置
    Vector3 newHuHandPos;        //移动手的位置
    /// <summary>
    /// Copy of newMJPos taken before each discard step, so ReBackChuPaiPos can undo one step.
    /// </summary>
    Vector3 BeforeCardPos = Vector3.zero;
    Vector3 newMJPos;
    Vector3 oldMJPos;

    Vector3 newPengHandPos;
    Vector3 oldPengCardPos;
    Vector3 newPengCardPos; //每次移动位置  
    #endregion
    byte myHuCardID = 0;
    public Vector3 mjChaPaiOff;    //手的插牌偏移
    #region 复盘打出的牌
    GameObject currentOutCard;
    public Vector3 mjOffset;    //牌偏移
    public Vector3 handOffset;  //手偏移
    int handCardLayer;   //手牌层
    #endregion

    Texture2D mainTexture;
    Texture2D normalMap;

    GameObject selfDeskLight;
    public bool isLight;

    public Vector3 huCardsDownHide;
    public Vector3 huCardsHide2Show;

    public Vector3 unHuCardsStandShow;

    public Vector3 liPaiRotation;
    GameObject startOutCard;
    GameObject startOutPeng;
    GameObject Point;

    GameObject LeftHand;//2个手 复盘的时候操作时候需要左右开弓

    #region  吃牌
    GameObject tempChaCard;
    int randPosID;


    #endregion


    #region 缓存动作数据
    bool isLightFlash;
    bool isCheckAction;
    bool isBeforeLeftCard;
    bool isBeforeAction;
    bool isResetCardRotation;
    /// <summary>
    /// Target slots for the meld being built. Its entries line up by index with listActionCardGo,
    /// and both lists are cleared at the end of MoveActionCardPostion.
    /// </summary>
    List<Vector3> listActionPos;
    List<GameObject> listActionCardGo;
    int beforeActionCardSize;
    Vector3 newChaPaiHandPos;
    Vector3 oldChaPaiHandPos;
    Vector3 lastAddPos = Vector3.zero;
    Vector3 lastAddPosOld = Vector3.zero;
    /// <summary>
    /// Actions requested while an animation was playing, replayed in order from the head by
    /// EvtCheckTaskKV.
    /// </summary>
    List<ActionTask> taskKV = new List<ActionTask>();
    #endregion
    [HideInInspector]
    public DeskPlayer playerInfo;
    public EU_RoomPos roomPos;

    GameLogic gameLogicRef;

    /// <summary>
    /// Resting transform of the hand card parent, captured in Start and restored by CleanHandData.
    /// </summary>
    Vector3 my13PointOldPos;
    Quaternion my13PointOldRota;


    #region Init

    // Use this for initialization
    void Start()
    {
        // Needs LeftHand from InitRefCard. It also sets isCheckAction, so Update starts looking at
        // the task queue.
        EvtHandHide();

        handMaJon.SetActive(false);

        // The dice clip runs on layer 1 and the card clips on layer 2. WrapMode.Once makes
        // animation.isPlaying turn false at the end of a clip, and Update relies on that to drain
        // the queue.
        animation["@AnNiu"].layer = 1;
        animation["@AnNiu"].wrapMode = WrapMode.Once;
        animation["@AnNiu"].speed = 1.3f;

        animation["@ChuPai"].layer = 2;
        animation["@ChuPai"].wrapMode = WrapMode.Once;
        animation["@ChuPai"].speed = 1.3f;

        animation["@DiuPai"].layer = 2;
        animation["@DiuPai"].wrapMode = WrapMode.Once;
        animation["@DiuPai"].speed = 1.3f;

        animation["@LiPai"].layer = 2;
        animation["@LiPai"].wrapMode = WrapMode.Once;
        // The woman's hand plays the tidy-up clip faster than the man's hand, at 1.6 against 1.3.
        animation["@LiPai"].speed = isWoman ? 1.6f : 1.3f;

        animation["@HuCard"].layer = 2;
        animation["@HuCard"].wrapMode = WrapMode.Once;
        animation["@HuCard"].speed = 1.3f;

        animation["@PengPai"].layer = 2;
        animation["@PengPai"].wrapMode = WrapMode.Once;
        animation["@PengPai"].speed = 1.3f;

        animation["@ChaPai"].layer = 2;
        animation["@ChaPai"].wrapMode = WrapMode.Once;
        animation["@ChaPai"].speed = 1.8f;

        animation["@ChaPai2"].layer = 2;
        animation["@ChaPai2"].wrapMode = WrapMode.Once;
        animation["@ChaPai2"].speed = 1.7f;

        // These lists are created here, so the meld methods must not run before Start.
        listActionPos = new List<Vector3>();
        listActionCardGo = new List<GameObject>();
        isCheckAction = false;
        loseHuViewID = -1;

        my13PointOldPos = self13TransParent.transform.localPosition;
        my13PointOldRota = self13TransParent.transform.localRotation;

        // Reads self13CardsStart, which InitRefCard assigns.
        InitSelf13CardPos();

    }

    /// <summary>
    /// Clones the right hand into a left hand by setting the x scale to -1. The clone keeps the
    /// right hand's pose and is then moved to leftHandStartXZ on the stepping axis.
    /// </summary>
    void InitCloneHand(GameObject cloneHand)
    {
        // Only the seat at position 2 keeps the source hand as UIRenderHand.
        if (roomPos == EU_RoomPos.two2)     //对家手部渲染
        {
            UIRenderHand = cloneHand;
        }
        LeftHand = Instantiate(cloneHand) as GameObject;
        LeftHand.name = LeftHand.name.Replace("(Clone)", "L");
        LeftHand.transform.localPosition = hand.transform.localPosition;
        LeftHand.transform.localEulerAngles = hand.transform.localEulerAngles;
        LeftHand.transform.localScale = new Vector3(-1, 1, 1);
        LeftHand.SetActive(false);

        Vector3 p1 = LeftHand.transform.localPosition;
        if (isOffsetX)
        {
            p1.x = leftHandStartXZ;
        }
        else
        {
            p1.z = leftHandStartXZ;
        }
        LeftHand.transform.localPosition = p1;
    }

    // Update is called once per frame
    void Update()
    {
        // The hand mesh and bones are shown only while a clip is playing, and hidden as soon as it
        // stops.
        if (!animation.isPlaying && handMeshR.activeSelf)
        {
            handMeshR.SetActive(false);
            handBone.SetActive(false);
        }
        else if (animation.isPlaying)
        {
            handMeshR.SetActive(true);
            handBone.SetActive(true);
        }

        // When a clip has finished and tasks are waiting, one task is replayed. isCheckAction is
        // cleared first, so a replay that queues again sets it back to true.
        if (isCheckAction && !animation.isPlaying)     //检测手牌动画状态
        {
            if (taskKV.Count > 0)
            {
                isCheckAction = false;
                EvtCheckTaskKV();
            }
        }
    }

    /// <summary>
    /// 蓝光效果  isLightNow  true 渲染 false 隐藏
    /// </summary>
    public void TweenBlueLight(bool isLightNow)
    {
        // isLightFlash is only cleared by a new object, so the ping-pong alpha tween starts at
        // most once while this hand exists.
        if (isLightNow)
        {
            selfDeskLight.SetActive(true);
            if (!isLightFlash)
            {
                isLightFlash = true;
                LeanTween.alpha(selfDeskLight, 0.2f, 0.6f).setLoopPingPong();
            }
            // outBorder is assigned lazily in ShowWaitCup, so that method must have run first.
            outBorder.color = Color.red;
        }
        else
        {
            selfDeskLight.SetActive(false);
            outBorder.color = Color.yellow;
        }
    }

    public void PutHandProp(tagSpecialUser userProp)
    {
        try
        {
            // Finds the ring mount in Rings by a name built from the constant 2, removes its
            // children and attaches the loaded prop with zero local transform. The loop stops only
            // once a prop has loaded.
            if (userProp.cbRingStyle > 0)	//戒指 匹配 2 女手骨骼ID
            {
                string key = ("BoneR_" + 2 + "_jie").Trim();

                foreach (GameObject go in Rings)
                {
                    if (go.name == key)
                    {
                        foreach (Transform tra in go.transform)
                        {
                            Destroy(tra.gameObject);
                        }

                        GameObject tempGo = ResLoadController.GetHandProps(1, userProp.cbRingStyle, playerInfo.UserSex) as GameObject;
                        if (tempGo)
                        {
                            tempGo.transform.parent = go.transform;
                            tempGo.transform.localEulerAngles = Vector3.zero;
                            tempGo.transform.localPosition = Vector3.zero;
                            // On the woman's hand the ring is scaled to 0.85.
                            tempGo.transform.localScale = isWoman ? new Vector3(0.85f, 0.85f, 0.85f) : Vector3.one;
                            tempGo.SetActive(true);
                            break;
                        }
                    }
                }
            }

            // Tattoo: the texture replaces material slot 2 when UserSex is 2, or slot 0 when
            // UserSex is 1. The edited array is then assigned back to the renderer.
            if (userProp.cbWenShenStyle > 0)
            {
                Material WenShenMat = ResLoadController.GetHandProps(2, userProp.cbWenShenStyle, playerInfo.UserSex) as Material;
                Material[] res = handMeshR.renderer.materials;
                for (int i = 0; i < res.Length; i++)
                {
                    Material mat = res[i];
                    if (playerInfo.UserSex == 2 && i == 2 && WenShenMat)
                    {
                        Debug.LogError("WenShen:" + mat.name);
                        mat.mainTexture = WenShenMat.mainTexture;
                        break;
                    }
                    if (playerInfo.UserSex == 1 && i == 0 && WenShenMat)
                    {
                        Debug.LogError("WenShen:" + mat.name);
                        mat.mainTexture = WenShenMat.mainTexture;
                        break;
                    }
                }
                handMeshR.renderer.materials = res;
            }

            // Nails: only when UserSex is 2, where material slot 3 takes both the texture and the
            // colour of the loaded material.
            if (userProp.cbZhiJiaStyle > 0)
            {
                Material ZhiJiaMat = ResLoadController.GetHandProps(3, userProp.cbZhiJiaStyle, playerInfo.UserSex) as Material;
                Material[] res = handMeshR.renderer.materials;
                for (int i = 0; i < res.Length; i++)
                {
                    Material mat = res[i];
                    Debug.LogError("ZJ:" + mat.name);
                    if (playerInfo.UserSex == 2 && i == 3 && ZhiJiaMat)
                    {
                        Debug.LogError("ZhiJia:" + mat.name);
                        mat.mainTexture = ZhiJiaMat.mainTexture;
                        mat.color = ZhiJiaMat.color;
                        break;
                    }
                }
                handMeshR.renderer.materials = res;
            }
        }
        catch (Exception ex)
        {
            // Any failure, including a missing prop or playerInfo, is only logged, so a partly
            // applied look is possible.
            Debug.LogError(ex);
        }
    }

    public void InitMyUI()
    {
        try
        {
            // The UI root for this seat is found by name. If it is missing, the next line throws,
            // and the catch logs the error.
            string key = "AnchorBorder" + ((int)roomPos);
            GameObject AnchorBorder = GameObject.Find(key.Trim());
            userBar = AnchorBorder.transform.FindChild("Bar").gameObject;
            userView = AnchorBorder.transform.FindChild("View").gameObject;
            scoreTweenObj = AnchorBorder.transform.FindChild("Score").gameObject;
            userTime = AnchorBorder.transform.FindChild("Time").gameObject;
            // The info bar is shown only for the local seat.
            if ((int)roomPos != GameLogic.selfViewID)
            {
                userBar.SetActive(false);
            }
            DingQue.SetActive(false);
            DingQueTip.SetActive(false);
            userTime.SetActive(false);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    Transform outCardsTrans;
    Transform pengCardsBaseTrans;
    UISprite outBorder;		//当前出牌边框
    GameObject outBorderGo;		//当前出牌边框
    /// <summary>
    /// In each container, child Card n is the template card for this seat and child Point n is the
    /// parent that clones are placed under.
    /// </summary>
    public void InitRefCard(GameObject wallCards, GameObject outCards, GameObject self13Cards, GameObject pengCards, GameObject fourLights, GameObject cloneHand)
    {
        int viewID = (int)roomPos;

        string viewIDStr = viewID + "";

        string key1 = ("Card" + viewIDStr).Trim();
        string key2 = ("Point" + viewIDStr).Trim();

        selfWallInitGO = wallCards.transform.FindChild(key1).gameObject;
        selfWallParent = wallCards.transform.FindChild(key2).gameObject;

        startOutCard = outCards.transform.FindChild(key1).gameObject;
        outCardsTrans = outCards.transform.FindChild(key2);

        self13CardsStart = self13Cards.transform.FindChild(key1).gameObject;
        self13TransParent = self13Cards.transform.FindChild(key2).gameObject;

        startOutPeng = pengCards.transform.FindChild(key1).gameObject;

        selfDeskLight = fourLights.transform.FindChild(("deng" + viewIDStr).Trim()).gameObject;

        pengCardsBaseTrans = pengCards.transform;

        Point = GameObject.Find("FlyPointTemp");
        // All the hand cursors start at the resting position.
        beforeHnadPos = newPengHandPos = newHandPos = oldHandPos = hand.transform.localPosition;

        // Hand position for inserting a drawn card, offset by mjChaPaiOff. UpdatePengHandPosHor
        // moves it back as melds are added.
        newChaPaiHandPos = oldChaPaiHandPos = oldHandPos + mjChaPaiOff;

        // World position where the first meld starts.
        oldPengCardPos = startOutPeng.transform.position;
        selfDeskLight.SetActive(false);

        gameLogicRef = GameObject.Find("InitGameInfo").GetComponent<GameLogic>();
        // Must run after hand is assigned, because the clone copies its local transform.
        InitCloneHand(cloneHand);
    }
    #endregion

    #region 麻将牌提取/设置样式等相关 Get//Set

    /// <summary>
    /// 初始化13张牌坐标
    /// </summary>
    public void InitSelf13CardPos()
    {
        // Each of the 14 slots is one Offset13XZ further along the stepping axis, and slot 13 gets
        // an extra half step to set it apart. With a start of 0 and a step of 1, slot 0 is 1, slot
        // 12 is 13 and slot 13 is 14.5.
        Vector3 tempPos = self13CardsStart.transform.position;
        for (int i = 0; i < 14; i++)
        {
            if (isOffsetX)
            {
                tempPos.x += Offset13XZ;
                if ((i + 1) == 14)
                {
                    tempPos.x += Offset13XZ / 2;
                }
            }
            else
            {
                tempPos.z += Offset13XZ;
                if ((i + 1) == 14)
                {
                    tempPos.z += Offset13XZ / 2;
                }
            }

            // The ContainsKey guard makes repeat calls change nothing. lastAddPos and
            // lastAddPosOld end up holding slot 13, which CleanHandData later restores.
            if (!self13CardsPosKV.ContainsKey(i))
            {
                self13CardsPosKV.Add(i, tempPos);
                lastAddPosOld = lastAddPos = tempPos;
            }
        }
    }

    public void ShowWaitCup(bool isWait)
    {
        // Caches the border sprite on the first call. TweenBlueLight depends on this cache.
        if (!outBorder)
        {
            outBorderGo = userBar.transform.FindChild("Border").gameObject;
            outBorder = outBorderGo.GetComponent<UISprite>();
        }

        // Random.Range with int arguments excludes the maximum, so the sprite is cup1 or cup2.
        string cupNum = "cup" + UnityEngine.Random.Range(1, 3);
        scoreTweenObj.transform.FindChild("wait").GetComponent<UISprite>().spriteName = cupNum.Trim();
        scoreTweenObj.transform.FindChild("wait").gameObject.SetActive(isWait);
        if (isWait)
        {
            ShowReadyTime(false, 0);
        }
    }

    /// <summary>
    /// Picks the sprite named on followed by the state byte.
    /// </summary>
    public void SetWlanState(byte state)
    {
        string key = "on" + state;
        userBar.transform.FindChild("WLanSte").GetComponent<UISprite>().spriteName = key.Trim();
    }

    /// <summary>
    /// 更新分数
    /// </summary>
    /// <param name="scoreNum"></param>
    public void UpdateUserScore(long scoreNum)
    {
        userBar.transform.FindChild("GoldScore").GetComponent<UILabel>().text = scoreNum.ToString();
        userView.transform.FindChild("GoldScore").GetComponent<UILabel>().text = scoreNum.ToString();
    }

    public void UpdateHuHandPos()
    {
        // The stepping-axis coordinate is set outright rather than added to the rest position. For
        // example, 2 melds with handOffset.x of 0.3 put the hand at x 0.6.
        newHuHandPos = oldHandPos;
        if (isOffsetX)
        {
            newHuHandPos.x = PengGangCount * handOffset.x;
        }
        else
        {
            newHuHandPos.z = PengGangCount * handOffset.z;
        }
        hand.transform.localPosition = newHuHandPos;
    }

    public bool ReBackChuPaiPos()
    {
        // Undoes one discard placement: the card and hand cursors go back one step and the entry
        // under outCardCount leaves the map. The card object itself is left in place.
        Point.SetActive(false);
        newMJPos = BeforeCardPos;
        newHandPos = beforeHnadPos;

        if (selfOutCardsKV.ContainsKey(outCardCount))
        {
            selfOutCardsKV.Remove(outCardCount);
        }
        return true;
    }

    /// <summary>
    /// 获取最后出牌
    /// </summary>
    public GameObject GetCurentOutCard()
    {
        // Unity's overloaded bool check makes a destroyed card return null as well.
        if (currentOutCard)
        {
            return currentOutCard;
        }
        return null;
    }

    public int GetPengGangCount()
    {
        return PengGangCount;
    }

    public Vector3 GetLastAddPos()
    {
        return lastAddPos;
    }
    #endregion

    #region 手的相关动画

    #region Animation

    /// <summary>
    /// 摇色子
    /// </summary>
    public void PlaySaiZiAnimation()
    {
        EvtHandShow();
        animation.CrossFade("@AnNiu");
        Debug.LogError("PlaySaiZiAnimation");
    }
    /// <summary>
    /// 胡牌
    /// </summary>
    public bool PlayHuACardAnimation(int winViewID, int loseViewID, byte cardID, bool isZiMo)
    {
        // Stored before the queue check, so queued and immediate calls both leave it set.
        loseHuViewID = loseViewID;      //等待打出牌的ID
        // Busy: queued as type 3. The effect and wik type record whether it was self-drawn, and
        // EvtCheckTaskKV works that out again from WinView == LoseView.
        if (animation.isPlaying)
        {
            ActionTask info = new ActionTask();
            info.ActionType = 3;
            info.TaskID = (byte)taskKV.Count;
            info.CardID = cardID;
            info.WinView = winViewID;
            info.LoseView = loseViewID;
            info.Effid = isZiMo ? GameLogic.EU_EFFECT_ID.FX_HU_ZIMO_ID : GameLogic.EU_EFFECT_ID.FX_HU_DIAN_ID;
            info.WikType = isZiMo ? (byte)EU_WIK_TYPE.wIK_ZI_MO : (byte)EU_WIK_TYPE.wIK_CHI_HU;
            taskKV.Add(info);
            isCheckAction = true;
            return true;
        }
        PlayPengGangHuUIFx(GameLogic.EU_EFFECT_ID.FX_HU_DIAN_ID);
        UpdateHuHandPos();

        // The winning card's texture goes onto the card held in the hand. myHuCardID is read later
        // by EvtCreateHuACard and UpdateCardsGOTexture.
        GetMaterialTexture(cardID);
        handMaJon.renderer.material.mainTexture = mainTexture;
        handMaJon.renderer.material.SetTexture("_BumpMap", normalMap);

        EvtHandShow();
        myHuCardID = cardID;
        animation.CrossFade("@HuCard");

        AudioPlayCtr.instance.PlayHuCard2Desk();
        return true;
    }

    /// <summary>
    /// 渲染吃牌状态
    /// </summary>
    public bool PlayChaPaiAnimation()
    {
        // No insert animation for the local seat or after the game ends. None is played either
        // when the card just discarded is the newest card taken, since there is nothing left to
        // insert.
        if (playerInfo.ViewID == GameLogic.selfViewID || GameLogic.isEndGame || (currentOutCard != null && currentOutCard.GetComponent<MouseListener>().GroupID == (lastCardGroupID - 1)))
        {
            return true;
        }

        // With fewer than 3 hand cards or fewer than 4 cards left on the desk, the slots are only
        // laid out again.
        if (self13CardsKV.Count < 3 || MaJhongControllers.deskAllCards < 4)      //吃牌前提条件
        {
            UpdateMyCardsPos();
            return true;
        }

        // The roll is 0 to 9 plus the hand size. For example, 10 cards and a roll of 5 give 15,
        // which is divisible by 3, so the short @ChaPai2 path is taken.
        int tempRand = UnityEngine.Random.Range(0, 10) + self13CardsKV.Count;
        moveCardKV.Clear();

        // The short path is also forced right after a meld (isBeforeAction), with fewer than 5
        // cards, or when the newest card is not in the hand.
        if (tempRand % 3 == 0 || isBeforeAction || self13CardsKV.Count < 5 || !self13CardsKV.ContainsKey(lastCardGroupID - 1))
        {
            isBeforeAction = false;
            hand.transform.localPosition = newChaPaiHandPos;

            if (isOffsetX)
            {
                // The insert hand is pulled back one mjOffset for each meld.
                hand.transform.localPosition = new Vector3(newChaPaiHandPos.x - mjOffset.x * PengGangCount, newChaPaiHandPos.y, newChaPaiHandPos.z);
            }
            else
            {
                hand.transform.localPosition = new Vector3(newChaPaiHandPos.x, newChaPaiHandPos.y, newChaPaiHandPos.z - mjOffset.z * PengGangCount);
            }
            animation.CrossFade("@ChaPai2");
        }
        else if (self13CardsKV.ContainsKey(lastCardGroupID - 1))
        {
            tempChaCard = self13CardsKV[lastCardGroupID - 1];

            // The target slot runs from 0 to Count - 4. With 10 cards that is slots 0 to 6.
            randPosID = UnityEngine.Random.Range(0, self13CardInfoKV.Count - 3);

            hand.transform.localPosition = newChaPaiHandPos;

            animation.CrossFade("@ChaPai");

            // After 1.3 seconds, WaitTimeToDo puts the newest card into the chosen slot and checks
            // the slot IDs.
            StartCoroutine(WaitTimeToDo(2, 1.3f, randPosID));   //路线3
        }
        else
        {
            Debug.LogError("UpdateMyCardsPos error");
            UpdateMyCardsPos();
        }
        return true;
    }

    /// <summary>
    /// 打出牌播放动画
    /// </summary>
    /// <param name="cardGo"></param>
    /// <param name="viewID"></param>
    /// <param name="cardID"></param>
    /// <returns></returns>
    public bool PlayChuPaiAnimation(GameObject cardGo, int viewID, byte cardID)
    {
        // Cleared on every call. Only the @LiPai branch sets it again, and EvtLipaiRotation and
        // EvtInitOutMJ read it.
        isResetCardRotation = false;
        currentOutCard = cardGo;

        // The card is marked as on the desk even when the request is only queued.
        cardGo.GetComponent<MouseListener>().cardInfo.CardState = GameLogic.EU_CARD_STATE.CS_DESK;
        if (animation.isPlaying)
        {
            ActionTask info = new ActionTask();
            info.TargetCard = cardGo;
            info.ActionType = 1;
            info.TaskID = (byte)taskKV.Count;
            info.CardID = cardID;
            info.WinView = viewID;
            info.LoseView = viewID;
            info.Effid = GameLogic.EU_EFFECT_ID.FX_EFFECT_NULL;
            info.WikType = GameLogic.MaJhongWik.WIK_NULL;
            taskKV.Add(info);
            isCheckAction = true;
            return true;
        }
        // Slot freed by the discard. UpdateMyCardsPosByID and EvtChaPaiHandDown use it to shift
        // the neighbouring cards.
        lastOut13PosId = cardGo.GetComponent<MouseListener>().GetUsePosID();
        GetMaterialTexture(cardID);

        SetGoMaterialTexture(cardID, cardGo);

        // Runs before the card is added to selfOutCardsKV, so the row test sees the count of
        // earlier discards.
        UpdateHandPos();      //手部id
        EvtHandShow();
        self13CardsKV.Remove(cardGo.GetComponent<MouseListener>().GroupID);
        self13CardInfoKV.Remove(cardGo.GetComponent<MouseListener>().GroupID);

        // The roll is 1, 2 or 3. The first two discards always use @ChuPai; otherwise 1 gives
        // @ChuPai, 2 gives @DiuPai and 3 gives @LiPai with a rotation reset.
        int tempRand = UnityEngine.Random.Range(1, 4);
        if (tempRand == 1 || outCardCount < 2)    //11张//只弃
        {
            animation.CrossFade("@ChuPai", 0.1f);
        }
        else if (tempRand == 2)      //13张//前两张做动画弃
        {
            animation.CrossFade("@DiuPai", 0.1f);
        }
        else       //支持自己
        {
            isResetCardRotation = true;
            animation.CrossFade("@LiPai", 0.1f);
        }

        // Count before this card is added, which is the key EvtInitOutMJ stores it under. With 5
        // discards already down, this card is stored at key 5.
        outCardCount = selfOutCardsKV.Count;
        currentOutCard.GetComponent<MouseListener>().cardInfo.OutGroupID =outCardCount;
        // Hidden here. EvtInitOutMJ shows it again at its desk position.
        cardGo.SetActive(false);

        AudioClip clip = ResLoadController.GetCardAudioClip(cardID, playerInfo.IsMan, GameLogic.MaJhongWik.WIK_NULL);		//播放出牌声音
        if (clip)
        {
            AudioPlayCtr.instance.PlayAudioByClip(clip, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Wall);
        }

        if (playerInfo.ViewID == GameLogic.selfViewID)       //13张牌更新
        {
            UpdateMyCardsPos();
        }
        return true;
    }

    /// <summary>
    /// 碰杠播放动画
    /// </summary>
    /// <param name="cardID">卡牌ID</param>
    /// <param name="mask">动作掩码 mask |= WIK_PENG 碰牌  mask |= WIK_GANG 杠牌</param>
    /// <param name="loseViewID">失去点视图ID</param>
    /// <param name="effectID">特效ID</param>
    /// <returns></returns>
    public bool PlayPengGangAnimation(byte cardID, byte mask, int loseViewID, GameLogic.EU_EFFECT_ID effectID)
    {
        // Busy: queued as type 2 with the mask and the effect ID.
        if (animation.isPlaying)
        {
            ActionTask info = new ActionTask();
            info.ActionType = 2;
            info.TaskID = (byte)taskKV.Count;
            info.CardID = cardID;
            info.WinView = playerInfo.ViewID;
            info.LoseView = loseViewID;
            info.Effid = effectID;
            info.WikType = mask;
            taskKV.Add(info);
            isCheckAction = true;
            return true;
        }

        AudioClip clip = ResLoadController.GetCardAudioClip(cardID, playerInfo.IsMan, mask);   //播放吃碰出牌声音
        if (clip)
        {
            AudioPlayCtr.instance.PlayAudioByClip(clip, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Wall);
        }
        PlayPengGangHuUIFx(effectID);
        // For a peng or an exposed gang, the giving seat's latest discard gets the card effect.
        // That discard is found under the giving seat's own outCardCount.
        if ((effectID == GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID) || (effectID == GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID))
        {
            HandController loseHand = GameLogic.mapHandCTR[loseViewID];
            if (loseHand.selfOutCardsKV.ContainsKey(loseHand.outCardCount))
            {
                PlayPengGangHuEffect(false, loseHand.selfOutCardsKV[loseHand.outCardCount], false);
            }
        }

        // The integer value of the effect ID is passed as the card count, both here and to
        // GetActionCards.
        UpdatePengHandPosHor(cardID, (int)effectID);

        // Stored for the Evt callbacks of the peng clip. isBeforeAction makes the next insert
        // animation take the short path.
        pengGangCardID = cardID;
        pengGangKey = effectID;
        loseActionViewID = loseViewID;
        isBeforeAction = true;

        // Order matters. Positions are built first, which also raises PengGangCount; then the hand
        // cards are taken; then InitPengCardToPos reads both lists by the same index.
        GetActionCardPostion(GameLogic.instance.isPengGangCardVertical, cardID);

        EvtHandShow();
        GetActionCards((int)pengGangKey, pengGangCardID, loseViewID);

        GameObject fx = gameLogicRef.FxGetByID((effectID == GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID) ? GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID : GameLogic.EU_EFFECT_ID.FX_GANG_EFCT_ID);

        InitPengCardToPos(cardID, fx);

        // The @PengPai clip starts after 0.8 seconds.
        StartCoroutine(WaitTimeToDo(1, 0.8f));

        // Card bookkeeping for the local seat only: a peng updates the shared ID table, and a gang
        // drops the ID from selfCardsIdKV.
        if (mask == GameLogic.MaJhongWik.WIK_PENG && playerInfo.ViewID == GameLogic.selfViewID)
        {
            GameLogic.UpdateCardIDKV(cardID, GameLogic.selfViewID, true);
        }
        if (mask == GameLogic.MaJhongWik.WIK_GANG && playerInfo.ViewID == GameLogic.selfViewID)
        {
            selfCardsIdKV.Remove(cardID);
        }
        return true;
    }

    /// <summary>
    /// Key 1 starts the peng clip. Key 2 puts tempChaCard into slot value and then checks that
    /// every slot is still filled.
    /// </summary>
    IEnumerator WaitTimeToDo(byte key, float time, int value = -1)
    {
        yield return new WaitForSeconds(time);
        if(key == 1)
        {
            animation.CrossFade("@PengPai");
        }
        if(key == 2)
        {
            if(tempChaCard)
            {
                if(value >= 0)
                {
                    tempChaCard.GetComponent<MouseListener>().SetUsePosID(value);
                    tempChaCard.transform.position = self13CardsPosKV[value];
                    tempChaCard.SetActive(true);
                    CheckCardsPosID(randPosID);
                }
            }
        }
    }

    /// <summary>
    /// 检查纪录牌值是否与实际牌值匹配
    /// </summary>
    public void CheckCardsPosID(int randID)
    {
        // Slots 0 to Count - 1 should each belong to some card. At the first empty slot, a full
        // layout is done and the check stops.
        for (int i = 0; i < self13CardInfoKV.Count; i++)
        {
            CardInfo temp = GetCardInfoByPosID(i);
            if (temp == null)
            {
                UpdateMyCardsPos();
                Debug.LogError("Check posID Error:" + i);
                break;
            }
        }
    }

    /// <summary>
    /// 出牌后状态倒计时
    /// </summary>
    public void ReadyShowActionName(byte mask, bool isShow)
    {
        // Shows the sprite named Action followed by the mask, growing it to a fixed size over 0.4
        // seconds. In every other case it shrinks to zero in 0.03 seconds.
        if (isShow && mask > GameLogic.MaJhongWik.WIK_NULL)
        {
            if (userBar.transform.FindChild("Action"))
            {
                string key = "Action" + mask;
                GameObject ActionGo = userBar.transform.FindChild("Action").gameObject;
                ActionGo.SetActive(true);
                ActionGo.GetComponent<UISprite>().spriteName = key.Trim();
                iTween.ScaleTo(ActionGo, new Vector3(158f, 84f, 1), 0.4f);
            }
        }
        else if (userBar.transform.FindChild("Action"))
        {
            GameObject ActionGo = userBar.transform.FindChild("Action").gameObject;
            iTween.ScaleTo(ActionGo, new Vector3(0.0f, 0.0f, 1), 0.03f);
        }
    }

    /// <summary>
    /// 获取当前主手纹理
    /// </summary>
    /// <param name="cardID">牌值ID</param>
    void GetMaterialTexture(byte cardID)
    {
        // Texture keys are colar plus the card ID, and the normal map adds _NRM. The results are
        // kept in mainTexture and normalMap for other methods. If a key is missing, whatever was
        // already assigned stays in place.
        string key = "colar" + cardID;
        try
        {
            mainTexture = ResLoadController.cardsKV[key];
            handMaJon.renderer.material.mainTexture = mainTexture;

            key += "_NRM";
            normalMap = ResLoadController.cardsKV[key];
            handMaJon.renderer.material.SetTexture("_BumpMap", normalMap);
        }
        catch (KeyNotFoundException ex)
        {
            Debug.LogError("Error>>>>>not find cardID texture:" + cardID, this.gameObject);
            Debug.LogError("Error>>>>>:" + ex.Message);
        }
    }
    /// <summary>
    /// 设置某GO 纹理
    /// </summary>
    /// <param name="cardID">牌值ID</param>
    void SetGoMaterialTexture(byte cardID, GameObject card)
    {
        string key = "colar" + cardID;
        key.Trim();
        try
        {
            // Also overwrites the shared normalMap field, which EvtCreateHuACard later reuses.
            card.renderer.material.mainTexture = ResLoadController.cardsKV[key];
            key += "_NRM";
            normalMap = ResLoadController.cardsKV[key];
            card.renderer.material.SetTexture("_BumpMap", normalMap);
        }
        catch (KeyNotFoundException ex)
        {
            Debug.LogError("Error>>>>>not find cardID texture:" + cardID, this.gameObject);
            Debug.LogError("Error>>>>>:" + ex.Message);
        }
    }

    public void CheckCardRotation()
    {
        // If the hand cards are not at the face-down angle and the game is not over, they are
        // rotated there again.
        if (self13TransParent.transform.eulerAngles != huCardsDownHide)
        {
            Debug.LogError(playerInfo.OutChairID + ":Reset The Rotation!");
            if (GameLogic._gameState != GameLogic.EU_GAME_STATE.GAME_7OVER)
            {
                HuRotateDownHide();
            }
        }
        else
        {
            Debug.LogError(playerInfo.OutChairID + ":Reset is Ok!");
        }
    }

    public void GameOverShowCard()
    {
        // A 0.01 second tween, which amounts to an immediate stand-up.
        LeanTween.rotate(self13TransParent, unHuCardsStandShow, 0.01f);
    }

    /// <summary>
    /// 游戏结束翻牌动画
    /// </summary>
    public void GameOverCardAllShow()
    {
        // Stops the current clip so the end-of-round clips start from the resting position.
        if (animation.isPlaying)
        {
            animation.Stop();
        }
        hand.transform.localPosition = oldHandPos;
        Set2HandPostion();
        // The left hand helps only when 4 or more cards remain.
        bool _isShow = self13CardsKV.Count >= 4;
        LeftHand.SetActive(_isShow);
        handMaJon.SetActive(false);

        if (isWoman)
        {
            LeftHand.transform.FindChild("Nshou_R").gameObject.SetActive(_isShow);
        }
        else
        {
            LeftHand.transform.FindChild("Nanshou_R").gameObject.SetActive(_isShow);
        }

        // A winning seat plays @HuLiangGaiPai; the others play @HuLiangPai.
        if (isHu)
        {
            animation.CrossFade("@HuLiangGaiPai");
            if (_isShow)
            {
                LeftHand.animation.CrossFade("@HuLiangGaiPai");
            }
        }
        else
        {
            animation.CrossFade("@HuLiangPai");
            if (_isShow)
            {
                LeftHand.animation.CrossFade("@HuLiangPai");
            }
        }
    }
    /// <summary>
    /// 设置2手的坐标 左右开工
    /// </summary>
    public void Set2HandPostion()
    {
        // Starts from the left hand's position, so only the stepping axis is changed below.
        hand.transform.localPosition = LeftHand.transform.localPosition;

        int _size = self13CardsKV.Count;
        // The right hand moves back one card3Off for every full three cards, using integer
        // division. For example, 8 cards with card3Off 0.2 give rightHandStartXZ - 0.4.
        if (_size > 2)		//3张牌调整
        {
            Vector3 temp3Hand = hand.transform.localPosition;
            if (isOffsetX)
            {
                temp3Hand.x = rightHandStartXZ - (_size / 3) * card3Off;
            }
            else
            {
                temp3Hand.z = rightHandStartXZ - (_size / 3) * card3Off;
            }
            hand.transform.localPosition = temp3Hand;
        }
        else
        {
            Vector3 temp11Hand = hand.transform.localPosition;
            if (isOffsetX)
            {
                temp11Hand.x = rightHandStartXZ;
            }
            else
            {
                temp11Hand.z = rightHandStartXZ;
            }
            hand.transform.localPosition = temp11Hand;
        }
    }

    /// <summary>
    /// 根据参数确定被操作牌旋转、位置偏移
    /// </summary>
    /// <param name="loseViewID"></param>
    /// <param name="cardGO"></param>
    /// <param name="posID"></param>
    public void ActionSetCardRotaion(int loseViewID, GameObject cardGO, int posID)
    {
        bool tIsRote = false;

        // Meld slots are 0, 1 and 2. For an exposed gang the last slot becomes 3.
        bool isLastSlot = posID == 2;
        bool isFirstSlot = posID == 0;
        bool isSecondSlot = posID == 1;

        if (pengGangKey == GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID)
        {
            isLastSlot = false;
            isLastSlot = posID == 3;
        }

        Quaternion _rot = GameLogic.mapHandCTR[GameLogic.selfViewID].startOutCard.transform.rotation;

        if (loseViewID >= (int)GameLogic.EU_ViewID.View0 && loseViewID <= (int)GameLogic.EU_ViewID.View3)			//确定吃牌旋转位置
        {
            //下家旋转
            if (((loseViewID - playerInfo.ViewID == 1) || (playerInfo.ViewID - loseViewID == 3)) && isLastSlot)
            {
                loseViewID = playerInfo.ViewID - 1;
                if (loseViewID < (int)GameLogic.EU_ViewID.View0)
                {
                    loseViewID = (int)GameLogic.EU_ViewID.View3;
                }
                _rot = GameLogic.mapHandCTR[loseViewID].startOutCard.transform.rotation;
                cardGO.transform.rotation = _rot;
                cardGO.GetComponent<MouseListener>().isActionRotationCard = true;
                tIsRote = true;
                // Makes the next meld start a further third of a card away, to leave room for this
                // turned card.
                isBeforeLeftCard = true;
            }
            //上家旋转
            else if (((playerInfo.ViewID - loseViewID == 1) || (playerInfo.ViewID - loseViewID == -3)) && isFirstSlot)
            {
                loseViewID = playerInfo.ViewID + 1;
                if (loseViewID > (int)GameLogic.EU_ViewID.View3)
                {
                    loseViewID = (int)GameLogic.EU_ViewID.View0;
                }
                _rot = GameLogic.mapHandCTR[loseViewID].startOutCard.transform.rotation;
                cardGO.transform.rotation = _rot;
                cardGO.GetComponent<MouseListener>().isActionRotationCard = true;
                tIsRote = true;
            }
            //ZJ旋转
            else if ((Mathf.Abs(loseViewID - playerInfo.ViewID) == 2 || loseViewID == GameLogic.selfViewID) && isSecondSlot)
            {
                if (pengGangKey == GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID && Mathf.Abs(loseViewID - playerInfo.ViewID) == 2)
                {
                    loseViewID = playerInfo.ViewID == (int)GameLogic.EU_ViewID.View0 ? (int)GameLogic.EU_ViewID.View3 : playerInfo.ViewID - 1;
                    _rot = GameLogic.mapHandCTR[loseViewID].startOutCard.transform.rotation;
                    cardGO.transform.rotation = _rot;
                    tIsRote = true;
                    cardGO.GetComponent<MouseListener>().isActionRotationCard = true;
                }
                else if (pengGangKey == GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID || pengGangKey == GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID)
                {
                    cardGO.GetComponent<MouseListener>().isActionRotationCard = posID == 1;
                    tIsRote = false;
                }
            }

            // A turned card is shifted by actionRotationPos, and its target becomes that shifted
            // spot raised by pengMovePos.
            if (tIsRote)
            {
                Vector3 posBack = cardGO.transform.position;
                posBack = posBack + actionRotationPos;
                cardGO.transform.position = posBack;
                listActionPos[posID] = posBack + pengMovePos;
            }

            if (tIsRote)
            {
                // When the turned card is first or middle, each later slot moves on by twice
                // actionRotationPos to make room. A turned slot 0 in a four-slot meld pushes slots
                // 1 to 3.
                if (isSecondSlot || isFirstSlot)
                {
                    for (int cg = posID + 1; cg < listActionPos.Count; cg++)
                    {
                        Vector3 v = listActionPos[cg];

                        if (isOffsetX)
                        {
                            v.x += actionRotationPos.x * 2f;
                        }
                        else
                        {
                            v.z += actionRotationPos.z * 2f;
                        }

                        listActionPos[cg] = v;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获取尚未移动位置及数量
    /// </summary>
    /// <param name="CardVertical"></param>
    /// <param name="cardID"></param>
    public void GetActionCardPostion(bool CardVertical, byte cardID)
    {
        listActionPos.Clear();
        // The first meld starts from the saved start position.
        if (PengGangCount == 0)
        {
            newPengCardPos = oldPengCardPos;
        }

        // Upgrading an existing meld: one slot beside its turned card, offset by 0.7 mjOffset on
        // the cross axis. With a single slot, PengGangCount is not raised.
        if (penGangCardList.ContainsKey(cardID))
        {
            Vector3 v = penGangCardList[cardID].transform.position;
            if (isOffsetX)
            {
                v.z -= (mjOffset.z / 2) * 1.4f;
            }
            else
            {
                v.x -= (mjOffset.x / 2) * 1.4f;
            }

            listActionPos.Add(v);
        }
        else
        {
            // New slots are built only for the horizontal layout. In the vertical case the list
            // stays empty.
            if (!CardVertical)
            {
                // A later meld starts 1.05 mjOffset beyond newPengCardPos, which the previous meld
                // left at its last card, and the cross axis goes back to the start.
                if (isOffsetX && PengGangCount > 0)
                {
                    newPengCardPos.x -= mjOffset.x * 1.05f;
                    newPengCardPos.z = oldPengCardPos.z;
                }
                else if (!isOffsetX && PengGangCount > 0)
                {
                    newPengCardPos.z -= mjOffset.z * 1.05f;
                    newPengCardPos.x = oldPengCardPos.x;
                }

                if (isBeforeLeftCard)   //决策点 对面吃牌
                {
                    if (isOffsetX)
                    {
                        newPengCardPos.x -= mjOffset.x / 3;
                    }
                    else
                    {
                        newPengCardPos.z -= mjOffset.z / 3;
                    }
                    isBeforeLeftCard = false;
                }

                // Four slots are always built. A peng fills the first three.
                if (isOffsetX)
                {
                    listActionPos.Add(newPengCardPos);
                    listActionPos.Add(newPengCardPos - new Vector3(mjOffset.x, 0.0f, 0.0f));
                    listActionPos.Add(newPengCardPos - new Vector3(mjOffset.x * 2, 0.0f, 0.0f));
                    listActionPos.Add(newPengCardPos - new Vector3(mjOffset.x * 3, 0.0f, 0.0f));
                }
                else
                {
                    listActionPos.Add(newPengCardPos);
                    listActionPos.Add(newPengCardPos - new Vector3(0.0f, 0.0f, mjOffset.z));
                    listActionPos.Add(newPengCardPos - new Vector3(0.0f, 0.0f, mjOffset.z * 2));
                    listActionPos.Add(newPengCardPos - new Vector3(0.0f, 0.0f, mjOffset.z * 3));
                }
            }
        }

        if (listActionPos.Count > 1)
        {
            PengGangCount++;
        }
    }

    /// <summary>
    /// 寻找操作牌  只找一张 剩下的 克隆
    /// </summary>
    /// <param name="destoryNum">毁灭数量</param>
    /// <param name="cardID">牌ID</param>
    /// <param name="loseView">输牌视图ID</param>
    public void GetActionCards(int destoryNum, byte cardID, int loseView)
    {
        // An upgrade takes only one hand card.
        if (penGangCardList.ContainsKey(cardID))
        {
            destoryNum = 1;
        }
        listActionCardGo.Clear();
        try
        {
            // Local seat: takes up to destoryNum cards whose ID matches, hiding each card and
            // stopping its flash.
            if (playerInfo.ViewID == GameLogic.selfViewID)
            {
                foreach (CardInfo info in self13CardInfoKV.Values)
                {
                    if (info.CardID == cardID)
                    {
                        listActionCardGo.Add(self13CardsKV[info.GroupID]);
                        self13CardsKV[info.GroupID].SetActive(false);
                        self13CardsKV[info.GroupID].GetComponent<MouseListener>().SetCardFlashState(false);
                        if (listActionCardGo.Count == destoryNum)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Other seats: any cards will do, except the newest card taken. They are
                // retextured to the meld card.
                int beforeGroupID = lastCardGroupID - 1;
                foreach (int groupID in self13CardInfoKV.Keys)
                {
                    if (groupID == beforeGroupID)
                    {
                        continue;
                    }
                    listActionCardGo.Add(self13CardsKV[groupID]);
                    self13CardsKV[groupID].SetActive(false);
                    SetGoMaterialTexture(cardID, self13CardsKV[groupID]);
                    if (listActionCardGo.Count == destoryNum)
                    {
                        break;
                    }
                }
            }

            // Cards leave both hand maps only after the loop above, because a Dictionary cannot
            // change while it is being enumerated.
            foreach (GameObject go in listActionCardGo)
            {
                int groupID = go.GetComponent<MouseListener>().GroupID;
                if (self13CardInfoKV.ContainsKey(groupID) || self13CardsKV.ContainsKey(groupID))
                {
                    self13CardInfoKV.Remove(groupID);
                    self13CardsKV.Remove(groupID);
                }
            }

            // When two cards were asked for, or three were asked for and more than one was found,
            // a clone of the first card with the meld texture is added as one more meld card.
            if (destoryNum == 2 || ((destoryNum == 3) && (listActionCardGo.Count > 1)))
            {
                GameObject temp = Instantiate(listActionCardGo[0]) as GameObject;
                temp.name = "CloneCard";
                temp.tag = selfWallInitGO.tag;
                listActionCardGo.Add(temp);
                SetGoMaterialTexture(cardID, temp);

                if (listActionCardGo.Count > 1)
                {
                    beforeActionCardSize = listActionCardGo.Count;
                }
            }

            // A meld of exactly two cards or two slots is logged as a count error.
            if ((listActionCardGo.Count == 2) || (listActionPos.Count == 2))
            {
                Debug.LogError("----------->>>1程序碰牌数量异常!!!!!!" + listActionCardGo.Count + "//" + listActionPos.Count);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    public void InitPengCardToPos(byte cardID, GameObject fx)
    {
        int index = 0;
        try
        {
            // Each meld card moves under the meld parent, joins the desk layer and stops reacting
            // to the mouse.
            for (index = 0; index < listActionCardGo.Count; index++)
            {
                GameObject go = listActionCardGo[index];
                go.GetComponent<MouseListener>().CardID = cardID;

                if (startOutPeng)
                {
                    string viewIDStr = ((int)roomPos) + "";
                    string key1 = ("Card" + viewIDStr).Trim();
                    startOutPeng = pengCardsBaseTrans.FindChild(key1).gameObject;
                }

                go.transform.parent = pengCardsBaseTrans;
                go.layer = startOutPeng.layer;
                go.transform.FindChild("xia").gameObject.layer = startOutPeng.layer;
                go.GetComponent<MouseListener>().SetCardIsMouse(false);
                // Four cards given by the own seat use the concealed-gang angle. A single upgrade
                // card copies the turned meld card, whose record is then marked as an exposed
                // gang.
                if (listActionCardGo.Count == 4 && loseActionViewID == playerInfo.ViewID)
                {
                    go.transform.eulerAngles = AnGangRotaion;
                }
                else if (listActionCardGo.Count == 1 && penGangCardList.ContainsKey(cardID))
                {
                    go.transform.rotation = penGangCardList[cardID].transform.rotation;
                    penGangCardList[cardID].GetComponent<PenGangInfo>().stateKey = GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID;
                }
                else
                {

                    go.transform.eulerAngles = startOutPeng.transform.eulerAngles;
                }

                // The card appears pengMovePos below its target, either at once or over 0.1
                // seconds. MoveActionCardPostion later moves it up to the target itself.
                Vector3 tempV = listActionPos[index] - pengMovePos;

                if (!GameLogic.instance.isFlyCard)
                {
                    go.transform.position = tempV;
                }
                else if (GameLogic.instance.isFlyCard)
                {
                    LeanTween.move(go, tempV, 0.1f);
                }
                // newPengCardPos follows the latest slot, so the next meld continues from there,
                // and each slot gets its angle.
                if (listActionCardGo.Count > 1)
                {
                    newPengCardPos = listActionPos[index];
                    ActionSetCardRotaion(loseActionViewID, go, index);
                }
                go.renderer.material.color = gameLogicRef.defaultMat.color;
                go.SetActive(true);

                // The effect is parented to card 0 and then to card 1, so it ends up on card 1
                // whenever there are at least two cards.
                if (index == 1 || index == 0)
                {
                    fx.transform.parent = go.transform;
                    fx.transform.localPosition = Vector3.zero;
                }
            }

            fx.SetActive(true);
            AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Handopenhigh02, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
            UpdateMyCardsPos();
        }
        catch (Exception ex)
        {
            Debug.LogError("FindError listActionCardGo:>>" + listActionCardGo.Count);
            Debug.LogError(ex);
        }
    }

    /// <summary>
    /// 操作移动牌坐标
    /// </summary>
    /// <param name="destoryNum">多少张</param>
    /// <param name="cardID">牌ID</param>
    /// <param name="loseView">输牌视图ID</param>
    public bool MoveActionCardPostion(int destoryNum, byte cardID, int loseView, bool isReConn)
    {
        int index = 0;
        try
        {
            if ((listActionCardGo.Count == 2) || (listActionPos.Count == 2))
            {
                Debug.LogError("----------->>>2程序碰牌数量异常!!!!!!" + listActionCardGo.Count + "//" + listActionPos.Count);
            }

            for (index = 0; index < listActionCardGo.Count; index++)
            {
                GameObject go = listActionCardGo[index];
                go.transform.parent = pengCardsBaseTrans;
                go.GetComponent<MouseListener>().SetCardIsMouse(false);
                go.SetActive(true);
                // Reconnect: each card is put at its slot at once with the meld angle. The live
                // path tweens it there in 0.2 seconds.
                if (isReConn)
                {
                    Vector3 p1 = listActionPos[index];
                    go.transform.position = p1;
                    newPengCardPos = p1;
                    go.transform.rotation = startOutPeng.transform.rotation;
                    ActionSetCardRotaion(loseView, go, index);
                }
                else
                {
                    LeanTween.move(go, listActionPos[index], 0.2f);
                }

                // The first turned card of a new meld is recorded with a PenGangInfo, including
                // the meld hand position that an upgrade later returns to.
                if (!penGangCardList.ContainsKey(cardID) && go.GetComponent<MouseListener>().isActionRotationCard)
                {
                    go.AddComponent<PenGangInfo>();
                    go.GetComponent<PenGangInfo>().InitValue(pengGangCardID, go.transform.position, playerInfo.ViewID, pengGangKey, newPengHandPos);
                    penGangCardList.Add(cardID, go);
                }

                Debug.LogError("Action>>>>" + penGangCardList.Count + "//" + (self13CardInfoKV.Count - 2) / 3);


                // Concealed gang cards go face down and are kept in gangCards for ShowAnGangCards.
                // The middle two stay face up when the giver is the local seat.
                if (pengGangKey == GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID)
                {
                    gangCards.Add(go);
                    go.transform.eulerAngles = AnGangRotaion;

                    if (index == 1 || index == 2)
                    {
                        if (loseView == GameLogic.selfViewID)
                        {
                            go.transform.eulerAngles = startOutPeng.transform.eulerAngles;
                        }
                    }
                }
                else
                {
                    // Dictionary.Add throws on a card already recorded, and the catch then ends
                    // the loop. The two lists are still cleared below.
                    go.GetComponent<MouseListener>().isColor = true;
                    selfOutCardIDsKV.Add(go, cardID);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
        listActionPos.Clear();
        listActionCardGo.Clear();
        return true;
    }

    /// <summary>
    /// 更新mjct Pos by id
    /// </summary>
    public void UpdateMyCardsPosByID()
    {
        // Closes the gap a discard left: each card in slots lastOut13PosId + 1 up to Count moves
        // one slot down. With 10 cards and slot 3 emptied, slots 4 to 10 become 3 to 9.
        int self13Count = self13CardsKV.Count;
        int key = lastOut13PosId + 1;
        int _key = 0;
        for (int i = key; i <= self13Count; i++)
        {
            CardInfo TempGoInfo = GetCardInfoByPosID(i);
            _key = i - 1;
            if (TempGoInfo != null && self13CardsPosKV.ContainsKey(_key))
            {
                Vector3 _pos = self13CardsPosKV[_key];
                LeanTween.move(TempGoInfo.Card, _pos, 0.1f);
                TempGoInfo.Card.GetComponent<MouseListener>().SetUsePosID(_key);
            }
            else
            {
                // Any missing card falls back to a full layout.
                UpdateMyCardsPos();
                return;
            }
        }

        // Below 11 cards, the drop spot for the next card is slot Count + 1 pulled back half a
        // step. For example, 7 cards give slot 8 minus half of Offset13XZ.
        lastAddPos = self13Count < 11 ? self13CardsPosKV[self13Count + 1] : lastAddPos;
        if (self13CardsKV.Count < 11 && self13CardInfoKV.Count > 1)
        {
            if (isOffsetX)
            {
                lastAddPos.x -= Offset13XZ / 2;
            }
            else
            {
                lastAddPos.z -= Offset13XZ / 2;
            }
        }
    }

    /// <summary>
    /// 根据list Info 更新MjPos and group id 
    /// </summary>
    public void UpdateMyCardsPos()
    {
        // With no hand cards there is nothing to lay out.
        if (self13CardInfoKV.Count < 1)
        {
            return;
        }

        try
        {
            Vector3 _mjPos = Vector3.zero;
            CardInfo tempInfo;
            List<CardInfo> tempList = new List<CardInfo>(self13CardInfoKV.Values);       //13张排序算法
            int cardAllSize = tempList.Count;

            // Only the local player's own seat is sorted. The swap moves larger IDs to the right,
            // so the order is ascending by card ID.
            if (playerInfo.OutChairID == GameLogic.selfChairID && (GameLogic.selfViewID == playerInfo.ViewID))
            {
                for (int i = cardAllSize; i > 0; i--)    //从大到小排序
                {
                    for (int j = 0; j < i - 1; j++)
                    {
                        CardInfo tempI = tempList[j];
                        CardInfo tempI1 = tempList[j + 1];
                        if (tempI.CardID > tempI1.CardID)
                        {
                            tempInfo = tempList[j];
                            tempList[j] = tempList[j + 1];
                            tempList[j + 1] = tempInfo;
                        }
                    }
                }
            }

            //定缺确定牌
            if (playerInfo.OutChairID == GameLogic.selfChairID && (GameLogic.selfViewID == playerInfo.ViewID) && playerInfo.SelectHuaSe != 0)
            {
                List<CardInfo> tempHasCards = new List<CardInfo>();
                List<CardInfo> tempOldList = new List<CardInfo>();
                for (int i = 0; i < tempList.Count; i++)			//获取缺牌组与非缺牌组
                {
                    byte tempCardID = tempList[i].CardID;
                    if (GameLogic.instance.selectMode.Equals(1))
                    {
                        if (tempCardID >= (int)GameLogic.EU_SelectModeVal.WanMin && tempCardID <= (int)GameLogic.EU_SelectModeVal.WanMax)
                        {
                            tempHasCards.Add(tempList[i]);
                        }
                        else
                        {
                            tempOldList.Add(tempList[i]);
                        }
                    }
                    else if (GameLogic.instance.selectMode.Equals(2))
                    {
                        if (tempCardID >= (int)GameLogic.EU_SelectModeVal.TiaoMin && tempCardID <= (int)GameLogic.EU_SelectModeVal.TiaoMax)
                        {
                            tempHasCards.Add(tempList[i]);
                        }
                        else
                        {
                            tempOldList.Add(tempList[i]);
                        }
                    }
                    else if (GameLogic.instance.selectMode.Equals(3))
                    {
                        if (tempCardID >= (int)GameLogic.EU_SelectModeVal.TongMin && tempCardID <= (int)GameLogic.EU_SelectModeVal.TongMax)
                        {
                            tempHasCards.Add(tempList[i]);
                        }
                        else
                        {
                            tempOldList.Add(tempList[i]);
                        }
                    }
                }

                for (int i = 0; i < tempHasCards.Count; i++)  //将缺牌放在前面
                {
                    tempOldList.Add(tempHasCards[i]);
                }
                tempList = tempOldList;
            }

            // Slots are given out in list order. A card missing from self13CardsKV is logged and
            // does not use up a slot.
            int posID = 0;
            foreach (CardInfo info in tempList)
            {
                if (self13CardsKV.ContainsKey(info.GroupID))
                {
                    _mjPos = self13CardsPosKV[posID];
                    GameObject cardGo = self13CardsKV[info.GroupID];
                    LeanTween.move(cardGo, _mjPos, 0.15f);
                    cardGo.GetComponent<MouseListener>().oldMJPos = _mjPos;
                    cardGo.GetComponent<MouseListener>().SetUsePosID(posID);
                    posID++;
                }
                else
                {
                    Debug.LogError("loseGroupID:" + info.GroupID);
                }
            }

            // Below 11 cards, the drop spot is the slot after the last one used, pulled back half
            // a step.
            lastAddPos = cardAllSize < 11 ? self13CardsPosKV[posID + 1] : lastAddPos;

            if (self13CardsKV.Count < 11 && self13CardInfoKV.Count > 1)
            {
                if (isOffsetX)
                {
                    lastAddPos.x -= Offset13XZ / 2;
                }
                else
                {
                    lastAddPos.z -= Offset13XZ / 2;
                }
            }

            #region GC处理
            tempList.Clear();
            #endregion
        }
        catch (Exception ex)
        {
            Debug.LogError("GMC Client Exception:" + ex);
        }
    }

    /// <summary>
    /// 获取出牌按键纹理
    /// </summary>
    public void GetBtnTexture()
    {
        try
        {
            // Only the texture name is stored. SetBtnZhuangTexture and EvtSaiZi load that name
            // with r appended, and CleanHandData loads the stored name itself.
            defaultTexture = selfPointBtn.renderer.material.mainTexture.name;
        }
        catch (Exception ex)
        {
            Debug.LogError("HandCtr:" + ex);
        }
    }

    /// <summary>
    /// 设置出牌按键纹理
    /// </summary>
    public void SetBtnZhuangTexture()
    {
        try
        {
            string key1 = defaultTexture + "r";
            selfPointBtn.renderer.material.mainTexture = ResLoadController.cardsKV[key1.Trim()];
        }
        catch (Exception ex)
        {
            Debug.LogError("HandCtr:" + ex);
        }
    }

    #region 碰杠胡播放特效

    /// <summary>
    /// ui碰杠胡GUI
    /// </summary>
    /// <param name="effid"></param>
    public void PlayPengGangHuUIFx(GameLogic.EU_EFFECT_ID effid)
    {
        GameObject fxObj = null;
        // Either win effect maps to the hu banner, either gang effect to the gang banner and the
        // peng effect to the peng banner. Any other ID shows nothing.
        if ((effid == GameLogic.EU_EFFECT_ID.FX_HU_DIAN_ID) || (effid == GameLogic.EU_EFFECT_ID.FX_HU_ZIMO_ID))
        {
            fxObj = gameLogicRef.FxGetByID(GameLogic.EU_EFFECT_ID.ACTION_HU);
        }
        else if ((effid == GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID) || (effid == GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID))
        {
            fxObj = gameLogicRef.FxGetByID(GameLogic.EU_EFFECT_ID.ACTION_GANG);
        }
        else if (effid == GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID)
        {
            fxObj = gameLogicRef.FxGetByID(GameLogic.EU_EFFECT_ID.ACTION_PENG);
        }

        if (fxObj)
        {
            fxObj.transform.localPosition = fxOffPos;
            fxObj.SetActive(true);
        }
    }

    /// <summary>
    /// 播放碰杠胡特效
    /// </summary>
    /// <param name="isHu"></param>
    /// <param name="cardGO"></param>
    public void PlayPengGangHuEffect(bool isHu, GameObject cardGO, bool isBig)
    {
        cardGO.GetComponent<MouseListener>().isColor = false;
        if (cardGO != null)
        {
            GameObject fxObj;
            // For a win, isBig picks the large or small card effect. Peng and gang always use the
            // large one.
            if (isHu)
            {
                fxObj = gameLogicRef.FxGetByID(isBig ? GameLogic.EU_EFFECT_ID.FX_OUT_CARD : GameLogic.EU_EFFECT_ID.FX_OUT_CARD_SMALL);
            }
            else
            {
                fxObj = gameLogicRef.FxGetByID(GameLogic.EU_EFFECT_ID.FX_OUT_CARD);
            }

            if (fxObj)
            {
                fxObj.transform.parent = cardGO.transform;
                fxObj.transform.localPosition = Vector3.zero;
                fxObj.SetActive(true);
                AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Eff_Ron01, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
            }
        }
    }
    #endregion

    #region 碰杠手部坐标变换
    /// <summary>
    /// 横版碰杠手部坐标变更
    /// </summary>
    /// <param name="cardID">吃牌id</param>
    /// <param name="destoryNum">吃牌数量/动作</param>
    void UpdatePengHandPosHor(byte cardID, int destoryNum)
    {
        // The first meld puts the hand at rest plus pengFristOffPos. An upgrade returns it to the
        // stored meld hand position. Any other meld steps it three handOffset further.
        if (PengGangCount == 0)
        {
            newPengHandPos = oldHandPos + pengFristOffPos;
            hand.transform.localPosition = newPengHandPos;
        }
        else if (PengGangCount > 0)
        {
            if (penGangCardList.ContainsKey(cardID))
            {
                GameObject go = penGangCardList[cardID];
                hand.transform.localPosition = go.GetComponent<PenGangInfo>().handPos;
            }
            else
            {
                // On the x axis the step uses handOffset.z subtracted, and on the z axis it uses
                // handOffset.x added.
                if (isOffsetX)
                {
                    newPengHandPos.x -= handOffset.z * 3;
                }
                else
                {
                    newPengHandPos.z += handOffset.x * 3;
                }

                hand.transform.localPosition = newPengHandPos;
            }
        }

        // For other seats' new melds, the insert position moves back mjOffset times destoryNum.
        // For example, 3 with mjOffset.x 0.1 moves it 0.3.
        if (!penGangCardList.ContainsKey(cardID))		//初始化碰牌
        {
            if (destoryNum > 1 && playerInfo.ViewID != GameLogic.selfViewID)		//初始化吃牌
            {
                if (isOffsetX)
                {
                    newChaPaiHandPos.x -= mjOffset.x * destoryNum;
                }
                else
                {
                    newChaPaiHandPos.z -= mjOffset.z * destoryNum;
                }
            }
        }
    }

    /// <summary>
    /// 竖版碰杠手部坐标变更
    /// </summary>
    void UpdatePengHandPosVer()
    {
        // Vertical layout: the first meld starts at rest plus pengFristOffPos, and each later one
        // adds one handOffset on the cross axis.
        if (PengGangCount == 0)
        {
            newPengHandPos = oldHandPos + pengFristOffPos;
        }
        else if (PengGangCount > 0)
        {
            if (isOffsetX)
            {
                newPengHandPos.z += handOffset.z;
            }
            else
            {
                newPengHandPos.x += handOffset.x;
            }
        }
        hand.transform.localPosition = newPengHandPos;
    }
    #endregion
    #region 出牌手部坐标变换
    /// <summary>
    /// 出牌更新手位置
    /// </summary>
    void UpdateHandPos()
    {
        // Saved so ReBackChuPaiPos can undo one step.
        beforeHnadPos = newHandPos;

        // The count is taken before this card is added. With 6 per row, counts 1 to 5 step along,
        // 6 starts a new row with the stepping axis back at rest and the cross axis moved, 7 to 11
        // step, and 12 wraps again. With a count of 0 the hand does not move.
        if (selfOutCardsKV.Count > 0 && (selfOutCardsKV.Count % aRowMaxNumber != 0))
        {
            if (isOffsetX)
            {
                newHandPos = newHandPos + new Vector3(handOffset.x, 0.0f, 0.0f);
            }
            else
            {
                newHandPos = newHandPos + new Vector3(0.0f, 0.0f, handOffset.z);
            }
        }
        else if (selfOutCardsKV.Count > 0 && (selfOutCardsKV.Count % aRowMaxNumber == 0)) //换行啦
        {
            if (isOffsetX)
            {
                newHandPos = new Vector3(oldHandPos.x, oldHandPos.y, newHandPos.z - handOffset.z);
            }
            else
            {
                newHandPos = new Vector3(newHandPos.x - handOffset.x, oldHandPos.y, oldHandPos.z);
            }
        }

        hand.transform.localPosition = newHandPos;
    }
    #endregion


    #endregion
    /// <summary>
    /// 旋转停止
    /// </summary>
    public void EvtLipaiRotation()
    {
        // Only after the @LiPai choice is the discard turned back to the template's angle.
        if (isResetCardRotation)
        {
            LeanTween.rotateLocal(currentOutCard, startOutCard.transform.localEulerAngles, 0.2f);
        }
    }

    /// <summary>
    /// 手部位置向左偏移
    /// </summary>
    public void EvtPushCard2Left()
    {
        // The hand slides two card widths back while the remaining cards close the gap.
        float handXZ = 0;
        if (isOffsetX)
        {
            handXZ = hand.transform.localPosition.x - mjOffset.x * 2;
            LeanTween.moveLocalX(hand, handXZ, 0.25f);
        }
        else
        {
            handXZ = hand.transform.localPosition.z - mjOffset.z * 2;
            LeanTween.moveLocalZ(hand, handXZ, 0.25f);
        }
        UpdateMyCardsPosByID();
    }

    /// <summary>
    /// 吃牌修改手位置
    /// </summary>
    public void EvtChaPaiHandMove()
    {
        // Steps from the end of the hand to the chosen slot, counting the melds. For example, 9
        // cards, slot 3 and 1 meld give 8 steps and a 0.24 second move of about 7.5 card widths.
        int cardSteps = self13CardsKV.Count + 1 - randPosID + PengGangCount;			//路线2

        float handXZ = 0;

        float timeDis = 0.03f * cardSteps;
        if (isOffsetX)
        {
            handXZ = hand.transform.localPosition.x - mjOffset.x * cardSteps + mjOffset.x / 1.9f;
            LeanTween.moveLocalX(hand, handXZ, timeDis);		//路线1
        }
        else
        {
            handXZ = hand.transform.localPosition.z - mjOffset.z * cardSteps + mjOffset.z / 1.9f;
            LeanTween.moveLocalZ(hand, handXZ, timeDis);
        }
    }

    /// <summary>
    /// 从下往上吃
    /// </summary>
    public void EvtChaPaiHandDown()
    {
        try
        {
            // If the chosen slot is the one just freed, nothing needs shifting.
            if (lastOut13PosId == randPosID)
            {
                return;
            }

            int lostID = 0;
            int newID = 0;
            // The freed slot is to the right: slots randPosID to lastOut - 1 move up by one. For
            // example, freed slot 7 and target 3 move 6, 5, 4 and 3 to 7, 6, 5 and 4.
            if (lastOut13PosId > randPosID)
            {
                lostID = lastOut13PosId - 1;
                for (int i = lostID; i >= randPosID; i--)
                {
                    CardInfo tempInfo = GetCardInfoByPosID(i);
                    newID = i + 1;
                    if (tempInfo != null && self13CardsPosKV.ContainsKey(newID))
                    {
                        Vector3 _pos = self13CardsPosKV[newID];
                        LeanTween.move(tempInfo.Card, _pos, 0.1f);
                        moveCardKV.Add(newID, tempInfo.Card);
                    }
                    else
                    {
                        Debug.LogError("RandPos:" + randPosID + "/lastOut:" + lastOut13PosId);
                        Debug.LogError("i+1=" + newID);
                    }
                }
            }
            else
            {
                // The freed slot is to the left: slots lastOut + 1 to randPosID move down by one,
                // leaving randPosID free.
                lostID = lastOut13PosId + 1;
                for (int i = lostID; i <= randPosID; i++)
                {
                    CardInfo tempInfo = GetCardInfoByPosID(i);
                    newID = i - 1;
                    if (tempInfo != null && self13CardsPosKV.ContainsKey(newID))
                    {
                        Vector3 _pos = self13CardsPosKV[newID];
                        LeanTween.move(tempInfo.Card, _pos, 0.1f);
                        moveCardKV.Add(newID, tempInfo.Card);
                    }
                    else
                    {
                        Debug.LogError("RandPos:" + randPosID + "/lastOut:" + lastOut13PosId);
                        Debug.LogError("i-1=" + newID);
                    }
                }
            }

            // The inserted card takes randPosID, a key neither loop wrote. Slot IDs are assigned
            // only after all moves, so the lookups inside the loops still see the old IDs.
            moveCardKV.Add(randPosID, tempChaCard);
            foreach (int key in moveCardKV.Keys)
            {
                moveCardKV[key].GetComponent<MouseListener>().SetUsePosID(key);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    /// <summary>
    /// 吃牌动画
    /// </summary>
    public void EvtChaPaiCardDown()
    {
        // The drawn card is dropped into its chosen slot and the held copy is hidden.
        tempChaCard.transform.position = self13CardsPosKV[randPosID];
        handMaJon.SetActive(false);
        tempChaCard.SetActive(true);

        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Handselect, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
    }

    /// <summary>
    /// 抓到牌
    /// </summary>
    public void EvtChaPaiCardGet()
    {
        // The hand takes the drawn card's texture and holds it while the real card is hidden.
        handMaJon.renderer.material.mainTexture = tempChaCard.renderer.material.mainTexture;
        tempChaCard.SetActive(false);
        handMaJon.SetActive(true);
        tempChaCard.transform.position = self13CardsPosKV[randPosID];
    }

    /// <summary>
    /// 隐藏本次动作显示文本
    /// </summary>
    public void EvtHideActionName()
    {
        // Only after a peng does GameLogic open the seat's discard.
        if (pengGangKey == GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID)
        {
            gameLogicRef.OpenMyOutCard(playerInfo.ViewID);
        }
    }

    public void EvtCheckTaskKV()
    {
        if (taskKV.Count > 0)
        {
            // Only the head task is replayed on each call. A replay that finds a clip still
            // playing queues itself again at the tail.
            ActionTask info = taskKV[0];
            if (((info.WikType == GameLogic.MaJhongWik.WIK_GANG) || (info.WikType == GameLogic.MaJhongWik.WIK_PENG)) && (info.ActionType == 2))
            {
                PlayPengGangAnimation(info.CardID, info.WikType, info.LoseView, info.Effid);
                taskKV.Remove(info);
            }
            else if ((info.ActionType == 1) && (info.WikType == GameLogic.MaJhongWik.WIK_NULL) && (info.Effid == GameLogic.EU_EFFECT_ID.FX_EFFECT_NULL))
            {
                PlayChuPaiAnimation(info.TargetCard, info.WinView, info.CardID);
                taskKV.Remove(info);
            }
            else if (info.ActionType == 3)
            {
                if ((info.Effid == GameLogic.EU_EFFECT_ID.FX_HU_ZIMO_ID) || (info.Effid == GameLogic.EU_EFFECT_ID.FX_HU_DIAN_ID))
                {
                    // A self-drawn win is one where winner and giver are the same seat.
                    bool isZiMo = (info.WinView == info.LoseView);
                    PlayHuACardAnimation(info.WinView, info.LoseView, info.CardID, isZiMo);
                    taskKV.Remove(info);
                }
            }
        }
        else
        {
            isCheckAction = false;
        }
    }

    #region 阔牌动画
    /// <summary>
    /// 生成胡牌牌
    /// </summary>
    public void EvtCreateHuACard()
    {
        try
        {
            // Also sets normalMap, which is reused below.
            GetMaterialTexture(myHuCardID);
            GameObject tmp = Instantiate(startOutCard) as GameObject;
            tmp.layer = startOutCard.layer;
            tmp.transform.FindChild("xia").gameObject.layer = startOutCard.layer;
            handMaJon.SetActive(false);

            //胡牌也会有位置偏移 为了效果
            if (isOffsetX)
            {
                lastAddPos.z += huHandOffPos.z / 2;
            }

            // For a giver beside this seat, the card copies another seat's discard angle. Wrap
            // example: own 0 with giver 3 uses seat 1, and own 3 with giver 0 uses seat 2.
            if ((loseHuViewID >= (int)GameLogic.EU_ViewID.View0) && (loseHuViewID <= (int)GameLogic.EU_ViewID.View3) && (Mathf.Abs(loseHuViewID - playerInfo.ViewID) != 2))//确定点炮牌的坐标问题
            {
                if (loseHuViewID > playerInfo.ViewID)
                {
                    int tempID = playerInfo.ViewID - 1;
                    if (tempID < (int)GameLogic.EU_ViewID.View0)
                    {
                        tempID = (int)GameLogic.EU_ViewID.View3;
                        if ((loseHuViewID - playerInfo.ViewID) == 3)
                        {
                            tempID = (int)GameLogic.EU_ViewID.View1;
                        }
                    }
                    tmp.transform.rotation = GameLogic.mapHandCTR[tempID].startOutCard.transform.rotation;
                }
                else if (loseHuViewID < playerInfo.ViewID)
                {
                    int tempID = playerInfo.ViewID + 1;
                    if (tempID > (int)GameLogic.EU_ViewID.View3)
                    {
                        tempID = (int)GameLogic.EU_ViewID.View0;
                        if ((playerInfo.ViewID - loseHuViewID) == 3)
                        {
                            tempID = (int)GameLogic.EU_ViewID.View2;
                        }
                    }
                    tmp.transform.rotation = GameLogic.mapHandCTR[tempID].startOutCard.transform.rotation;
                }
            }

            tmp.transform.position = lastAddPos;
            string key = "colar" + myHuCardID;
            tmp.renderer.material.mainTexture = ResLoadController.cardsKV[key.Trim()];
            tmp.renderer.material.SetTexture("_BumpMap", normalMap);
            // Gravity lets the winning card fall onto the desk.
            tmp.GetComponent<Rigidbody>().useGravity = true;		//开启重力
            tmp.SetActive(true);

            tmp.name = "CloneCard";
            tmp.tag = selfWallInitGO.tag;

            GameObject fx = gameLogicRef.FxGetByID(GameLogic.EU_EFFECT_ID.FX_HU_CARD);
            if (fx)
            {
                fx.transform.parent = tmp.transform;
                fx.transform.localPosition = Vector3.zero;
                fx.SetActive(true);
            }
            Debug.LogError("CreateHuCard:" + this.gameObject.name + "//" + tmp.name);
            // The reveal starts 0.6 seconds after the winning card appears.
            Invoke("EvtPlayPushCardsDown", 0.6f);
        }
        catch (Exception ex)
        {
            Debug.LogError("Exception:" + ex);
        }
    }

    /// <summary>
    ///  +200放倒手部 推向左边的动作
    /// </summary>
    public void EvtPlayPushCardsDown()
    {
        bool isShow = self13CardsKV.Count >= 4;
        hand.transform.localPosition = oldHandPos;
        handMaJon.SetActive(false);
        LeftHand.SetActive(isShow);
        Set2HandPostion();

        if (isWoman)
        {
            LeftHand.transform.FindChild("Nshou_R").gameObject.SetActive(isShow);
        }
        else
        {
            LeftHand.transform.FindChild("Nanshou_R").gameObject.SetActive(isShow);
        }

        // The local seat always reveals. Other seats reveal at the end or once more than two
        // players have won, and otherwise play the face-down clip.
        if (GameLogic.selfViewID == playerInfo.ViewID)
        {
            animation.CrossFade("@HuLiangPai");
            if (isShow)
            {
                LeftHand.animation.CrossFade("@HuLiangPai");
            }
        }
        else
        {
            if (GameLogic.isEndGame || GameLogic.huCount > 2)
            {
                animation.CrossFade("@HuLiangPai");
                if (isShow)
                {
                    LeftHand.animation.CrossFade("@HuLiangPai");
                }
            }
            else
            {
                animation.CrossFade("@HuGaiPai");
                if (isShow)
                {
                    LeftHand.animation.CrossFade("@HuGaiPai");
                }
            }
        }
    }
    #endregion

    #region 碰杠
    /// <summary>
    /// 移动碰杠手部
    /// </summary>
    void EvtMovePengGangCard()
    {
        MoveActionCardPostion((int)pengGangKey, pengGangCardID, loseActionViewID, false);
    }

    /// <summary>
    /// 复制碰到牌
    /// </summary>
    void EvtCreate2Side()
    {
        // pengGangRotation starts from the held card's current angle.
        GetMaterialTexture(pengGangCardID);		//左右开工
        pengGangRotation = handMaJon.transform.rotation;

        // An upgrade only retextures the held card and spawns no side copies.
        if (penGangCardList.ContainsKey(pengGangCardID))
        {
            GetMaterialTexture(pengGangCardID);
            handMaJon.renderer.material.mainTexture = mainTexture;
            handMaJon.renderer.material.SetTexture("_BumpMap", normalMap);
            return;
        }

        // Another seat's concealed gang shows its copies at the face-down angle.
        if (playerInfo.ViewID != GameLogic.selfViewID && (pengGangKey == GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID))
        {
            pengGangRotation.eulerAngles = AnGangRotaion;
        }

        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Handopenyakuman03, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);

        handMaJon.renderer.material.mainTexture = mainTexture;
        handMaJon.renderer.material.SetTexture("_BumpMap", normalMap);

        Transform tra = handMaJon.transform;
        Vector3 _newMJPos1 = Vector3.zero;
        Vector3 _newMJPos2 = Vector3.zero;

        // Two copies sit one mjOffset on each side of the held card.
        if (isOffsetX)
        {
            _newMJPos1 = tra.position + new Vector3(mjOffset.x, 0.0f, 0.0f);
            _newMJPos2 = tra.position - new Vector3(mjOffset.x, 0.0f, 0.0f);
        }
        else
        {
            _newMJPos1 = tra.position + new Vector3(0.0f, 0.0f, mjOffset.z);
            _newMJPos2 = tra.position - new Vector3(0.0f, 0.0f, mjOffset.z);
        }

        // Copies are parented to the held card so they follow the hand. The position is set again
        // after parenting.
        GameObject clone1 = Instantiate(handMaJon, _newMJPos1, pengGangRotation) as GameObject;
        clone1.transform.parent = handMaJon.transform;
        clone1.transform.localScale = tra.localScale;
        clone1.transform.position = _newMJPos1;
        clone1.name = "cloneMJ";

        GameObject clone2 = Instantiate(clone1, _newMJPos2, pengGangRotation) as GameObject;
        clone2.transform.parent = handMaJon.transform;
        clone2.transform.localScale = tra.localScale;
        clone2.transform.position = _newMJPos2;
        clone2.name = "cloneMJ";

        handMaJon.SetActive(true);
        clone1.SetActive(true);
        clone2.SetActive(true);

        // A gang adds a fourth copy 0.1 above. The local seat's concealed gang also switches to
        // the face-down angle first.
        if (pengGangKey == GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID || pengGangKey == GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID)
        {
            if (pengGangKey == GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID && playerInfo.ViewID == GameLogic.selfViewID)
            {
                pengGangRotation.eulerAngles = AnGangRotaion;
            }

            GameObject clone3 = Instantiate(clone2, tra.position + new Vector3(0.0f, 0.1f, 0.0f), pengGangRotation) as GameObject;
            clone3.transform.parent = handMaJon.transform;
            clone3.transform.localScale = tra.localScale;
            clone3.name = "cloneMJ";
            clone3.SetActive(true);
            // All copies are destroyed after 0.3 seconds.
            Destroy(clone3, 0.3f);
        }
        Destroy(clone1, 0.3f);
        Destroy(clone2, 0.3f);
    }

    /// <summary>
    /// 摇色子
    /// </summary>
    void EvtSaiZi()
    {
        SeZiCtr._instance.BeingRotation();
        try
        {
            string zhuang = defaultTexture + "r";
            selfPointBtn.renderer.material.mainTexture = ResLoadController.cardsKV[zhuang.Trim()];
        }
        catch (Exception ex)
        {
            Debug.LogError("HandCtr:" + ex);
        }
        Debug.LogError("EvtSaiZi");
    }

    /// <summary>
    /// 音效
    /// </summary>
    void EvtPutMaJonToDesk()
    {
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Ndrop01, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
    }

    /// <summary>
    /// 显示麻将
    /// </summary>
    void EvtShowMJ()
    {
        handMeshR.SetActive(true);
        handMaJon.SetActive(true);
    }
    #endregion

    #region 出牌
    void EvtInitOutMJ()
    {
        try
        {
            // Uses the same row rule as UpdateHandPos with mjOffset. oldMJPos keeps the row start,
            // and the first discard is placed at the template position.
            BeforeCardPos = newMJPos;

            if (selfOutCardsKV.Count > 0 && (selfOutCardsKV.Count % aRowMaxNumber != 0))
            {
                if (isOffsetX)
                {
                    newMJPos = new Vector3(newMJPos.x + mjOffset.x, oldMJPos.y, newMJPos.z);
                }
                else
                {
                    newMJPos = new Vector3(newMJPos.x, oldMJPos.y, newMJPos.z + mjOffset.z);
                }
            }
            else if (selfOutCardsKV.Count > 0 && (selfOutCardsKV.Count % aRowMaxNumber == 0)) //换行啦
            {
                if (isOffsetX)
                {
                    newMJPos = new Vector3(oldMJPos.x, oldMJPos.y, newMJPos.z + mjOffset.z);
                }
                else
                {
                    newMJPos = new Vector3(newMJPos.x + mjOffset.x, oldMJPos.y, oldMJPos.z);
                }
            }

            if (selfOutCardsKV.Count == 0)
            {
                BeforeCardPos = newMJPos = oldMJPos = startOutCard.transform.position;
            }

            currentOutCard.transform.position = newMJPos;
            currentOutCard.GetComponent<MouseListener>().oldMJPos = newMJPos;
            currentOutCard.renderer.material.color = startOutCard.renderer.material.color;
            currentOutCard.transform.parent = outCardsTrans;
            currentOutCard.tag = selfWallInitGO.tag;

            // The int range gives a yaw of -2 to 2 degrees. After @LiPai it is halved and added to
            // liPaiRotation.
            float angelRand = UnityEngine.Random.Range(-2, 3);
            Vector3 angelRot = isResetCardRotation == true ? liPaiRotation + new Vector3(0, angelRand / 2, 0) : new Vector3(0, angelRand, 0);
            Quaternion _rot = startOutCard.transform.rotation;
            _rot.eulerAngles += angelRot;
            currentOutCard.transform.rotation = _rot;
            currentOutCard.layer = startOutCard.layer;
            currentOutCard.transform.FindChild("xia").gameObject.layer = startOutCard.layer;
            handMaJon.SetActive(false);
            currentOutCard.SetActive(true);
            currentOutCard.GetComponent<Rigidbody>().useGravity = true;

            //出牌的小箭头
            if (Point)
            {
                Point.transform.parent = outCardsTrans;
                Vector3 pos = currentOutCard.transform.localPosition + new Vector3(0.0f, 0.2f, 0.0f);
                Point.transform.localPosition = pos;
                Point.transform.GetComponent<PointEvt>().BeginRotation();
                Point.SetActive(true);
            }
            // Add throws if the key is already taken, and the catch only logs it.
            selfOutCardsKV.Add(outCardCount, currentOutCard);
            selfOutCardIDsKV.Add(currentOutCard, currentOutCard.GetComponent<MouseListener>().CardID);
            currentOutCard.GetComponent<Rigidbody>().isKinematic = false;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }
    #endregion

    #region 常规手部变换动作
    /// <summary>
    /// 隐藏手部
    /// </summary>
    void EvtHandHide()
    {
        handMeshR.SetActive(false);
        handBone.SetActive(false);
        handMaJon.SetActive(false);
        LeftHand.SetActive(false);
        // Lets Update resume draining queued tasks.
        isCheckAction = true;
    }

    /// <summary>
    /// 显示手部
    /// </summary>
    void EvtHandShow()
    {
        handMeshR.SetActive(true);
        handBone.SetActive(true);
    }

    /// <summary>
    /// 手部位置变更
    /// </summary>
    void EvtHandRePos()
    {
        hand.transform.localPosition = oldHandPos;
    }
    #endregion

    #region 胡之后的牌翻牌手部变换动作

    /// <summary>
    /// 胡恢复我的手位置
    /// </summary>
    void EvtHuGaiPaiOffPos()
    {
        // At the end of the round, or once more than two players have won, the cards stand up.
        // Otherwise they go back to rest and tip to the face-down angle.
        if (GameLogic.isEndGame || (GameLogic.huCount > 2))
        {
            LeanTween.rotate(self13TransParent, unHuCardsStandShow, 0.15f);		//游戏结束让2手站立
        }
        else
        {
            LeanTween.moveLocal(self13TransParent, defaultPaiPos, 0.2f);
            LeanTween.rotate(self13TransParent, huCardsDownHide, 0.2f);        //显示半张牌
        }
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Handopenhigh02, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
    }

    void EvtHuLiangGaiPaiOffPos1()
    {
        LeanTween.rotate(self13TransParent, Vector3.zero, 0.2f);
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Handopenhigh02, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
    }

    void EvtHuLiangGaiPaiOffPos2()
    {
        LeanTween.moveLocal(self13TransParent, defaultPaiPos, 0.1f);
        LeanTween.rotate(self13TransParent, unHuCardsStandShow, 0.2f);
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Handopenhigh02, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
    }

    void EvtHuLiangPaiOffPos()
    {
        LeanTween.moveLocal(self13TransParent, defaultPaiPos, 0.15f);
    }

    void EvtHuLiangPaiRotatePos()
    {
        LeanTween.moveLocal(self13TransParent, huPaiOffFrontPos, 0.15f);
        LeanTween.rotate(self13TransParent, unHuCardsStandShow, 0.15f);
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Handopenhigh02, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
    }

    public void UpdateCardsGOTexture(List<byte> cards)
    {
        try
        {
            // The caller's list is changed in place: zeros are removed, then one copy of the
            // winning card is removed after a win, then the rest is sorted.
            cards.RemoveAll(RemoveZero);        //删除0
            if (isHu && (myHuCardID >= 1) && cards.Contains(myHuCardID))
            {
                cards.Remove(myHuCardID);       //删除胡牌牌
            }

            cards.Sort();
            // Slot i gets the i-th smallest ID. If the list has fewer IDs than slots, indexing
            // throws and the catch keeps the textures already set.
            for (int i = 0; i < self13CardInfoKV.Count; i++)
            {
                CardInfo info = GetCardInfoByPosID(i);
                if (info != null)
                {
                    GameObject go = info.Card;
                    byte cardID = cards[i];
                    string key = "colar" + cardID;
                    go.renderer.material.mainTexture = ResLoadController.cardsKV[key];
                    key += "_NRM";
                    normalMap = ResLoadController.cardsKV[key];
                    go.renderer.material.SetTexture("_BumpMap", normalMap);
                    go.tag = selfWallInitGO.tag;
                }
                else
                {
                    Debug.LogError("GetPosCardError:::" + i);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    public void UpdateCardsLayer()
    {
        // Moves hand cards to the desk layer, blocks mouse input and resets their colour.
        foreach (GameObject go in self13CardsKV.Values)
        {
            go.tag = selfWallInitGO.tag;
            go.GetComponent<MouseListener>().SetCardIsMouse(false);
            go.layer = startOutCard.layer;
            go.transform.FindChild("xia").gameObject.layer = startOutCard.layer;
            go.renderer.material.color = gameLogicRef.defaultMat.color;
        }
    }

    /// <summary>
    /// 释放牌基类
    /// </summary>
    public void FreeMyCards()
    {
        // Detaches hand cards from their parent, so they no longer move with it.
        foreach (GameObject go in self13CardsKV.Values)
        {
            go.transform.parent = null;
        }
    }



    public void HuRotateDownHide()
    {
        // The same end-of-round rule as EvtHuGaiPaiOffPos, without the move.
        if (GameLogic.isEndGame || (GameLogic.huCount > 2))
        {
            LeanTween.rotate(self13TransParent, unHuCardsStandShow, 0.2f);		//游戏结束让2手站立
        }
        else
        {
            LeanTween.rotate(self13TransParent, huCardsDownHide, 0.2f);
        }
    }

    public void HuRotateHideShow()
    {
        LeanTween.rotate(self13TransParent, huCardsHide2Show, 0.4f);
    }

    public void HuRotateStandShow()
    {
        // A winner at the end of the round shows the half-hidden angle; everyone else stands up.
        if ((GameLogic.isEndGame || (GameLogic.huCount > 2)) && isHu)
        {
            LeanTween.rotate(self13TransParent, huCardsHide2Show, 0.4f);
        }
        else
        {
            LeanTween.rotate(self13TransParent, unHuCardsStandShow, 0.2f);
        }
    }

    #endregion

    #region 复盘控制相关
    public GameObject GetActionCardGO(byte cardID)
    {
        // Returns the latest discard only when its ID matches, otherwise null.
        if (currentOutCard.GetComponent<MouseListener>().CardID == cardID)
        {
            return currentOutCard;
        }
        return null;
    }

    /// <summary>
    /// 重连碰牌杠牌坎牌
    /// </summary>
    /// <param name="items"></param>
    public void ReConnInitPenGangCards(List<CMD_WeaveItem> items, byte huCardID, int viewID, int providerHuView, int curentPlayer)
    {
        // Each seat's controller takes only its own melds.
        if (viewID != playerInfo.ViewID)
        {
            return;
        }
        int handCardsInWeaves = 0;
        int cardsInWeave = 0;
        foreach (CMD_WeaveItem info in items)
        {
            // Entries with no centre card or an empty kind are skipped.
            if (info.cbCenterCard < 1 || info.cbWeaveKind == GameLogic.MaJhongWik.WIK_NULL)	//空数据过滤
            {
                continue;
            }

            // A gang with no public card is concealed and one with a public card is exposed. Both
            // take 4 wall cards, and each meld counts 3 against the 13-card hand.
            if ((info.cbPublicCard < 1) && (info.cbWeaveKind == GameLogic.MaJhongWik.WIK_GANG))   //偷杠
            {
                handCardsInWeaves += 3;
                cardsInWeave = 4;
                pengGangKey = GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID;
            }
            else if ((info.cbPublicCard > 0) && (info.cbWeaveKind == GameLogic.MaJhongWik.WIK_GANG))    //明面杠
            {
                handCardsInWeaves += 3;
                cardsInWeave = 4;
                pengGangKey = GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID;
            }
            else if (info.cbWeaveKind == GameLogic.MaJhongWik.WIK_PENG)																	//碰
            {
                handCardsInWeaves += 3;
                cardsInWeave = 3;
                pengGangKey = GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID;
                if (selfCardsIdKV.ContainsKey(info.cbCenterCard))
                {
                    selfCardsIdKV[info.cbCenterCard] = 3 + selfCardsIdKV[info.cbCenterCard];
                }
                else
                {
                    selfCardsIdKV.Add(info.cbCenterCard, 3);
                }
            }

            // Uses the same pipeline as the live path: hand position, then slots, then wall cards
            // placed at once as meld cards.
            UpdatePengHandPosHor(info.cbCenterCard, cardsInWeave);
            pengGangCardID = info.cbCenterCard;
            loseActionViewID = OpenInterface.SwitchViewChairID(info.wProvideUser);
            GetActionCardPostion(GameLogic.instance.isPengGangCardVertical, info.cbCenterCard);

            for (int i = 0; i < cardsInWeave; i++)
            {
                // Wall cards are consumed in order from NextDestoryCardID, and each one gets a new
                // group ID.
                GameObject _temp = GameLogic.instance.fourWallMJKV[MaJhongControllers.NextDestoryCardID];
                _temp.GetComponent<MouseListener>().GroupID = lastCardGroupID;
                SetGoMaterialTexture(info.cbCenterCard, _temp);
                _temp.renderer.material.color = gameLogicRef.defaultMat.color;
                listActionCardGo.Add(_temp);
                MaJhongControllers.ResidualCards--;
                MaJhongControllers.NextDestoryCardID++;
                lastCardGroupID++;
            }

            MoveActionCardPostion(cardsInWeave, info.cbCenterCard, loseActionViewID, true);
        }

        // Hand size is 13 minus 3 per meld, plus 1 for a winning card, plus 1 for the current
        // player who has not won. For example, 2 melds as the current player give 8.
        int _cardSize = (13 - handCardsInWeaves);
        if (isHu)
        {
            loseHuViewID = providerHuView;
            myHuCardID = huCardID;
            _cardSize++;
        }

        if (curentPlayer == playerInfo.ViewID && !isHu)
        {
            _cardSize++;
        }

        // The local seat uses the real count of selfList instead.
        if (playerInfo.ViewID == GameLogic.selfViewID && viewID == GameLogic.selfViewID)
        {
            _cardSize = selfList.Count;		//根据数量确认
            ReConnCreate13Cards(true, _cardSize, huCardID);
        }
        else
        {
            ReConnCreate13Cards(false, _cardSize, huCardID);
        }
    }

    /// <summary>
    /// 重连出牌
    /// </summary>
    /// <param name="cards"></param>
    public void ReConnInitOutCard(List<byte> cards)
    {
        foreach (byte bID in cards)
        {
            // Moves the hand cursor in step, so the live discards after this continue in the right
            // place.
            UpdateHandPos();
            outCardCount = selfOutCardsKV.Count;
            currentOutCard = GameLogic.instance.fourWallMJKV[MaJhongControllers.NextDestoryCardID];
            currentOutCard.name = "CloneCard";
            CardInfo _tempInfo = new CardInfo();
            _tempInfo.CardState = GameLogic.EU_CARD_STATE.CS_DESK;
            _tempInfo.GroupID = lastCardGroupID;
            _tempInfo.ViewID = (int)roomPos;
            _tempInfo.Card = currentOutCard;
            _tempInfo.CardID = bID;
            _tempInfo.PostionID = -1;
            currentOutCard.GetComponent<MouseListener>().SetCardInfo(_tempInfo, newMJPos, false);

            BeforeCardPos = newMJPos;

            // The same row rule as EvtInitOutMJ, except that discards lie at the template angle
            // with no jitter and no pointer.
            if (selfOutCardsKV.Count > 0 && (selfOutCardsKV.Count % aRowMaxNumber != 0))
            {
                if (isOffsetX)
                {
                    newMJPos = new Vector3(newMJPos.x + mjOffset.x, oldMJPos.y, newMJPos.z);
                }
                else
                {
                    newMJPos = new Vector3(newMJPos.x, oldMJPos.y, newMJPos.z + mjOffset.z);
                }
            }
            else if (selfOutCardsKV.Count > 0 && (selfOutCardsKV.Count % aRowMaxNumber == 0)) //换行啦
            {
                if (isOffsetX)
                {
                    newMJPos = new Vector3(oldMJPos.x, oldMJPos.y, newMJPos.z + mjOffset.z);
                }
                else
                {
                    newMJPos = new Vector3(newMJPos.x + mjOffset.x, oldMJPos.y, oldMJPos.z);
                }
            }

            if (selfOutCardsKV.Count == 0)
            {
                BeforeCardPos = newMJPos = oldMJPos = startOutCard.transform.position;
            }

            currentOutCard.transform.position = newMJPos;
            currentOutCard.transform.parent = outCardsTrans;
            currentOutCard.tag = selfWallInitGO.tag;
            currentOutCard.transform.rotation = startOutCard.transform.rotation;
            currentOutCard.SetActive(true);
            currentOutCard.GetComponent<Rigidbody>().useGravity = true;
            selfOutCardsKV.Add(outCardCount, currentOutCard);
            selfOutCardIDsKV.Add(currentOutCard, bID);

            // Each discard uses up one wall card and one group ID.
            lastCardGroupID++;
            MaJhongControllers.NextDestoryCardID++;
            MaJhongControllers.ResidualCards--;
        }
    }

    /// <summary>
    /// 创建牌墙
    /// </summary>
    public void ReConnCreateMJWall()
    {
        // Builds selfWallTimes stacks of two. The upper card is raised by selfWallOffset.y, the
        // lower one is offset by ReConnCardsOff on the cross axis, and each stack steps
        // selfWallOffset along the main axis.
        Vector3 _newInit = Vector3.zero;
        Vector3 _newMJPos1 = selfWallInitGO.transform.position;
        if (isOffsetX)
        {
            _newMJPos1.x += selfWallOffset.x;
            _newMJPos1.z += ReConnCardsOff;
        }
        else
        {
            _newMJPos1.z += selfWallOffset.z;
            _newMJPos1.x += ReConnCardsOff;
        }
        _newInit = _newMJPos1;

        _newInit.y += selfWallOffset.y;
        for (int i = 0; i < selfWallTimes; i++)
        {
            GameObject clone1 = Instantiate(selfWallInitGO, _newInit, selfWallInitGO.transform.rotation) as GameObject;
            clone1.transform.parent = selfWallParent.transform;
            clone1.SetActive(true);

            GameObject clone2 = Instantiate(selfWallInitGO, _newMJPos1, selfWallInitGO.transform.rotation) as GameObject;
            clone2.transform.parent = selfWallParent.transform;
            clone2.SetActive(true);

            int currentAllMJSize = selfMJKV.Count;

            clone1.name = "CloneCard";
            clone1.tag = selfWallInitGO.tag;
            selfMJKV.Add(currentAllMJSize, clone1);
            clone2.name = "CloneCard";
            clone2.tag = selfWallInitGO.tag;
            selfMJKV.Add(selfMJKV.Count, clone2);
            if (isOffsetX)
            {
                _newInit.x = clone1.transform.position.x + selfWallOffset.x;
                _newMJPos1.x = clone2.transform.position.x + selfWallOffset.x;
            }
            else
            {
                _newInit.z = clone1.transform.position.z + selfWallOffset.z;
                _newMJPos1.z = clone2.transform.position.z + selfWallOffset.z;
            }

            if (!clone2.GetComponent<MouseListener>())
            {
                clone2.AddComponent<MouseListener>();
            }
            if (!clone1.GetComponent<MouseListener>())
            {
                clone1.AddComponent<MouseListener>();
            }

            // Every clone gets a MouseListener and a fresh card info.
            clone1.GetComponent<MouseListener>().InitCardInfo();
            clone2.GetComponent<MouseListener>().InitCardInfo();
        }
        Vector3 poTemp = selfWallParent.transform.localPosition;
        poTemp.y = 0.56f;
        selfWallParent.transform.localPosition = poTemp;
    }

    /// <summary>
    /// 重连创建13张牌
    /// </summary>
    /// <param name="cardLength"></param>
    public void ReConnCreate13Cards(bool isSelf, int cardLength, byte huCardID)
    {
        GameObject huCardGO = null;
        try
        {
            for (int i = 0; i < cardLength; i++)
            {
                // Slot i holds card i. Asking for more than 14 throws, and the finally block below
                // still runs.
                Vector3 _self13Temp = self13CardsPosKV[i];
                GameObject GOCard = GameLogic.instance.fourWallMJKV[MaJhongControllers.NextDestoryCardID];
                GOCard.transform.parent = self13TransParent.transform;
                GOCard.layer = self13CardsStart.layer;
                GOCard.transform.FindChild("xia").gameObject.layer = self13CardsStart.layer;
                GOCard.name = "CloneCard";
                GOCard.tag = selfWallInitGO.tag;


                CardInfo tempCard = new CardInfo();
                tempCard.CardState = GameLogic.EU_CARD_STATE.CS_13_CARD;
                tempCard.GroupID = lastCardGroupID;
                tempCard.ViewID = (int)roomPos;
                tempCard.Card = GOCard;
                tempCard.CardPos = _self13Temp;
                tempCard.PostionID = i;
                GOCard.GetComponent<MouseListener>().SetCardInfo(tempCard, _self13Temp, false);

                // The first card carries the winning card's texture and, for other seats, is the
                // winning card.
                if ((huCardID > 0) && (i == 0))
                {
                    huCardGO = GOCard;
                    SetGoMaterialTexture(huCardID, GOCard);
                }

                // Local seat: the real ID comes from selfList. Cards are clickable only when no
                // winning card is given, and the card whose ID matches the winning card becomes
                // the winning card.
                if (GameLogic.selfViewID == playerInfo.ViewID)
                {
                    tempCard.CardID = selfList[i];
                    GOCard.GetComponent<MouseListener>().SetCardIsMouse(!(huCardID >= 1));
                    GOCard.GetComponent<MouseListener>().SetCardInfo(tempCard, _self13Temp, true);
                    GOCard.renderer.material.color = gameLogicRef.my13CardMat.color;

                    GameLogic.instance.CheckCardToAlpha(tempCard.CardID, GOCard);
                    if (tempCard.CardID == huCardID)
                    {
                        huCardGO = GOCard;
                    }
                }

                // The guard keeps a repeated group ID from throwing.
                if (!self13CardInfoKV.ContainsKey(lastCardGroupID) && !self13CardsKV.ContainsKey(lastCardGroupID))
                {
                    self13CardInfoKV.Add(lastCardGroupID, tempCard);
                    self13CardsKV.Add(lastCardGroupID, GOCard);
                }

                GOCard.SetActive(true);
                GOCard.transform.position = _self13Temp;
                GOCard.transform.eulerAngles = self13Rotation;
                lastCardGroupID++;
                MaJhongControllers.NextDestoryCardID++;
                MaJhongControllers.ResidualCards--;
            }
            // The finally block still runs after this return.
            return;
        }
        catch (Exception ex)
        {
            Debug.LogError(GetType().Name + "Create 13 cards Error:" + ex);
        }
        finally
        {
            // Below 13 cards, the drop spot is slot cardLength + 1. For example, 12 cards use slot
            // 13.
            if (cardLength < 13)
            {
                lastAddPos = self13CardsPosKV[cardLength + 1];
            }

            // After a win, the local seat's cards are revealed and other seats' cards are tipped
            // down, and then the winning card is moved out of the hand.
            if ((isHu) && (GameLogic.selfViewID == playerInfo.ViewID) && (huCardID > 0))
            {
                UpdateCardsLayer();
                LeanTween.rotate(self13TransParent, huCardsHide2Show, 0.01f);
                ReconnEvtCreateHuACard(huCardGO);
            }
            else if (isHu && (GameLogic.selfViewID != playerInfo.ViewID) && (huCardID > 0))		//下家////对家
            {
                LeanTween.rotate(self13TransParent, huCardsDownHide, 0.01f);
                ReconnEvtCreateHuACard(huCardGO);
            }
        }
    }

    public void ReconnEvtCreateHuACard(GameObject tagetCard)
    {
        // The winning card leaves both hand maps, drops at the drop spot under gravity, and the
        // remaining cards close up.
        tagetCard.transform.parent = outCardsTrans;
        tagetCard.transform.eulerAngles = startOutCard.transform.eulerAngles;
        self13CardInfoKV.Remove(tagetCard.GetComponent<MouseListener>().GroupID);
        self13CardsKV.Remove(tagetCard.GetComponent<MouseListener>().GroupID);
        handMaJon.SetActive(false);
        tagetCard.transform.position = lastAddPos;
        tagetCard.GetComponent<Rigidbody>().useGravity = true;
        tagetCard.SetActive(true);

        UpdateMyCardsPos();
    }

    /// <summary>
    /// 激活牌重力效果
    /// </summary>
    public void ActiveCardsGravity()
    {
        // Lets hand cards fall and collide freely.
        foreach (GameObject go in self13CardsKV.Values)
        {
            if (go.GetComponent<Rigidbody>() != null)
            {
                go.GetComponent<Rigidbody>().useGravity = true;
                go.GetComponent<Rigidbody>().isKinematic = false;
            }
            if (go.GetComponent<BoxCollider>() != null)
            {
                go.GetComponent<BoxCollider>().isTrigger = false;
            }
        }
    }

    /// <summary>
    /// 清数据
    /// </summary>
    public void CleanHandData()
    {
        // Resets the per-round state. The layout fields set in the inspector are left as they are.
        selfMJKV.Clear();
        self13CardInfoKV.Clear();
        self13CardsKV.Clear();
        selfCardsIdKV.Clear();
        selfOutCardsKV.Clear();
        selfOutCardIDsKV.Clear();
        penGangCardList.Clear();
        gangCards.Clear();

        selfList.Clear();
        taskKV.Clear();

        PengGangCount = 0;

        myHuCardID = 0; outCardCount = 0;
        lastCardGroupID = 0;
        loseActionViewID = -1;
        pengGangCardID = 0;
        beforeActionCardSize = 0;
        lastOut13PosId = -1;

        playerInfo.SelectHuaSe = 0;
        playerInfo.IsBoss = false;
        // The local transform is restored first, then the world Euler angles are zeroed. The last
        // assignment decides the rotation.
        self13TransParent.transform.localPosition = my13PointOldPos;
        self13TransParent.transform.localRotation = my13PointOldRota;
        self13TransParent.transform.localEulerAngles = Vector3.zero;
        self13TransParent.transform.eulerAngles = Vector3.zero;
        pengGangKey = GameLogic.EU_EFFECT_ID.FX_EFFECT_NULL;

        isBeforeAction = false;
        isBeforeLeftCard = false;
        isHu = false;
        isReady = false;
        isLight = false; isCheckAction = false;

        DingQue.SetActive(false);
        DingQueTip.SetActive(false);
        selfDeskLight.SetActive(false);
        LeanTween.alpha(selfDeskLight, 1f, 0.01f);

        newChaPaiHandPos = oldChaPaiHandPos = oldHandPos + mjChaPaiOff;

        hand.transform.localPosition = oldHandPos;
        newHandPos = oldHandPos;
        newPengHandPos = oldHandPos;
        newPengCardPos = oldPengCardPos;		//移除手位置
        EvtHandHide();

        // Needs GetBtnTexture to have stored the default name first.
        selfPointBtn.renderer.material.mainTexture = ResLoadController.cardsKV[defaultTexture];
        Point.SetActive(false);
        Point.transform.position = new Vector3(0.0f, 1.3f, 0.0f);
        // Goes back to slot 13, as saved by InitSelf13CardPos.
        lastAddPos = lastAddPosOld;
        newMJPos = oldMJPos;
    }

    public void ShowAnGangCards()
    {
        foreach (GameObject go in gangCards)
        {
            // Turns each concealed gang card to the meld angle, with the collider set as a trigger
            // while the rotation is applied.
            go.GetComponent<BoxCollider>().isTrigger = true;
            go.transform.rotation = startOutPeng.transform.rotation;
            go.GetComponent<BoxCollider>().isTrigger = false;
        }
    }
    #endregion

    public void ShowReadyTime(bool state, int time)
    {
        userTime.SetActive(state);
        // ShowTime gets the same flag and time.
        userTime.GetComponent<ShowTime>().beginTime(state, time);
    }

    public void SetStartCardBG(string key)
    {
        // Changes the shared material, so every card that uses it changes too.
        startOutCard.transform.FindChild("xia").renderer.sharedMaterial.mainTexture = ResLoadController.desksKV[key];
    }

    /// <summary>
    /// info by posid
    /// </summary>
    /// <param name="posID"></param>
    /// <returns></returns>
    public CardInfo GetCardInfoByPosID(int posID)
    {
        // A linear scan over the hand. The key string collects each position seen, so the log
        // shows what was there when no match is found.
        string key = playerInfo.UserName + "::posID>>";
        foreach (CardInfo info in self13CardInfoKV.Values)
        {
            key += info.PostionID + "--";
            if (info.PostionID == posID)
            {
                return info;
            }
        }
        Debug.LogError("Get PosID Null::" + posID + ">>nowPos::" + key);
        return null;
    }

    /// <summary>
    /// Predicate for RemoveAll that drops zero IDs.
    /// </summary>
    static bool RemoveZero(byte _byte)
    {
        if (_byte == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// list byte 排序
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public List<byte> sortByteList(List<byte> data)
    {
        // Sorts the given list in place in ascending order and returns that same list.
        int length = data.Count;
        byte t = 0;
        for (int i = length; i > 0; i--)    //从大到小
        {
            for (int j = 0; j < i - 1; j++)
            {
                if (data[j] > data[j + 1])
                {
                    t = data[j];
                    data[j] = data[j + 1];
                    data[j + 1] = t;
                }
            }
        }
        return data;
    }

    /// <summary>
    /// 获取开始位置
    /// </summary>
    /// <param name="cardSize">牌大小</param>
    /// <param name="posSize">位置大小</param>
    /// <returns></returns>
    public int GetStartPos(int cardSize, int posSize)
    {
        // With 12 or more cards it returns 0. Otherwise the spare slot count, lowered by one when
        // it leaves 1 over 3, is divided by 3. For example, 14 slots and 7 cards give 7, then 6,
        // then 2.
        if (cardSize >= 12)	 //14张
        {
            return 0;
        }

        int tempAdd = posSize - cardSize;
        if ((tempAdd % 3) == 1)
        {
            tempAdd--;	//缩减1位
        }
        return tempAdd / 3;
    }

    #endregion
}
