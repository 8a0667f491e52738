/*
 * Builds and animates the mahjong table: it clones the card walls, orders them into one draw
 * sequence, deals the opening hands and moves single drawn cards into a hand. SetPrefabRef and
 * then SetUIRef must run first, because they fill the scene references every later step reads.
 * GameReadyStart starts a timed chain of coroutines and Invokes: the wall drops, cards are cloned
 * per HandController, the walls slide and rise, and InitGameState finally sets the game state.
 * CreateFour13Card then calls SortAllDeskCard to fill gameLogicOBJ.fourWallMJKV and deals from it
 * in PlayerTakeCards. The static counters and _instance are shared with other classes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 麻将 Controllers
/// </summary>
public class MaJhongControllers : MonoBehaviour
{
    private Transform fourOpenParent;
    //X 轴间距
    public float XSpace = 0f;
    //Y 轴间距
    public float YSpace = 0f;
    //发牌时的下降高度
    public float deskDownY = 0;
    //牌墙的移动偏移量。离中心点的距离
    public float ZMoveMJWall = 0;

    //牌墙
    private GameObject wallBar;
    //四牌Animation
    private GameObject fourOpen;
    //下落前的初始点
    private Vector3 startPos;
    //下落后的终点
    private Vector3 downPos;
    //资源预加载脚本
    private ResLoadController resLoad;
    //搓牌桌
    private GameObject deskPlane;
    //定位计算牌
    private GameObject southPoint;
    /// <summary>
    /// Like southPoint, found by child name in SetPrefabRef; PushMaJhongWallMove slides each one
    /// and reparents it under wallBar.
    /// </summary>
    private GameObject northPoint;
    private GameObject eastPoint;
    private GameObject westPoint;
    /// <summary>
    /// Taken from the UI root in SetUIRef; GameReadyStart needs it to be set.
    /// </summary>
    private UIShowCalculate showCalculate;

    public PhysicMaterial deskPhyMat;
    public Vector3 southRotion;
    public Vector3 eastRotion;
    public Vector3 westRotion;
    public Vector3 northRotion;

    //相机最终啥样
    public Vector3 cameraDefaultPos;

    //UI背景
    public GameObject UIRoots;
    //相机
    public GameObject mainCamera;
    //桌子
    public GameObject desk;
    //四牌的死点
    private GameObject southRotatePot;
    /// <summary>
    /// Filled in SetPrefabRef; SetUIRef hangs the group3 children under them, so OpenFourOpen and
    /// CloseFourOpen tilt those children with them.
    /// </summary>
    private GameObject northRotatePot;
    private GameObject westRotatePot;
    private GameObject eastRotatePot;
    //洗牌的马达
    private GameObject washCardRota;
    //自己摆牌时的蓝光亮起
    private GameObject flashMyCard;
    //断线重连时，自己的手牌挂一个框框
    private GameObject fxCardKuang;
    //游戏脚本
    private GameLogic gameLogicOBJ;
    /// <summary>
    /// Taken from the UI root in SetUIRef and handed to every flash set up for the local player's
    /// cards.
    /// </summary>
    private UITing tingUIRef;
    //剩余的牌数
    public static int ResidualCards;
    //下个摸牌的ID
    public static int NextDestoryCardID;
    //最末尾摸牌的ID
    public int NextDestoryEndCardID;

    /// <summary>
    /// 最初5轮的发牌数据
    /// </summary>
    public int fristSendTotal = 53;
    /// <summary>
    /// 全部牌
    /// </summary>
    public static int deskAllCards = 108;

    public int defaultTimes = 13;

    private float audiotime = -1f;

    /// <summary>
    /// Set in Awake; CreateFour13Card reads fristSendTotal through it.
    /// </summary>
    public static MaJhongControllers _instance;

    void Awake()
    {
        // GetComponent of this same type returns the first such component on this GameObject,
        // which is this one when there is only one; a later Awake on another object overwrites the
        // static.
        _instance = this.gameObject.GetComponent<MaJhongControllers>();
        resLoad = this.gameObject.GetComponent<ResLoadController>();
    }
    // Use this for initialization
    void Start()
    {
        // gameLogicOBJ is only set here, so anything that uses it (SortAllDeskCard, the dealing
        // coroutines, GetReConnGo(1)) has to run after Start.
        gameLogicOBJ = this.gameObject.GetComponent<GameLogic>();
        // Replaces whatever camera was assigned in the inspector, and needs AudioPlayCtr.instance
        // to exist by the time Start runs.
        mainCamera = AudioPlayCtr.instance.GetCamera(true);
    }

    /// <summary>
    /// Returns a cached object by id: 1 gives the frame effect taken from GameLogic, 2 gives the
    /// object named "FlashMe". Each is fetched again only when missing, and any other id returns
    /// null.
    /// </summary>
    public GameObject GetReConnGo(int id)
    {
        if (id == 1)
        {
            // Unity overrides the null test for its objects, so both an unset reference and a
            // destroyed one trigger a fresh fetch.
            if (!fxCardKuang || fxCardKuang.Equals(null))
            {
                fxCardKuang = gameLogicOBJ.FxGetByID(GameLogic.EU_EFFECT_ID.FX_KUNAG_CARDTEMP);
            }
            return fxCardKuang;
        }
        else if (id == 2)
        {
            // As above: a null reference or a destroyed object.
            if (!flashMyCard || flashMyCard.Equals(null))
            {
                // GameObject.Find only sees active objects, so this can still return null.
                flashMyCard = GameObject.Find("FlashMe");
            }
            return flashMyCard;
        }

        return null;
    }

    //从DeskResLoad.cs loadOK()后 获取和赋值desk里的物件
    public void SetPrefabRef(GameObject fourWall, GameObject fourOpenBase, GameObject table, GameObject flashMe)
    {
        // Must run before SetUIRef, which reads desk and the four rotate pots set here.
        desk = table;

        // Point2/Pos2 map to south, Point0/Pos0 to north, Point1/Pos1 to east and Point3/Pos3 to
        // west; if a child is missing, FindChild returns null and the .gameObject access throws.
        southPoint = fourWall.transform.FindChild("Point2").gameObject;
        northPoint = fourWall.transform.FindChild("Point0").gameObject;
        eastPoint = fourWall.transform.FindChild("Point1").gameObject;
        westPoint = fourWall.transform.FindChild("Point3").gameObject;
        southRotatePot = fourOpenBase.transform.FindChild("Pos2").gameObject;
        northRotatePot = fourOpenBase.transform.FindChild("Pos0").gameObject;
        eastRotatePot = fourOpenBase.transform.FindChild("Pos1").gameObject;
        westRotatePot = fourOpenBase.transform.FindChild("Pos3").gameObject;
        washCardRota = table.transform.FindChild("zhuozi_podu").gameObject;
        fourOpenParent = fourOpenBase.transform;
        flashMyCard = flashMe;
    }
    //赋值UI返回值
    //重置牌墙
    public void SetUIRef(GameObject ui)
    {
        UIRoots = ui;
        // Depends on desk having been set by SetPrefabRef.
        wallBar = desk.transform.FindChild("group4").gameObject;
        fourOpen = desk.transform.FindChild("group3").gameObject;
        deskPlane = desk.transform.FindChild("mian").gameObject;

        // Example: a wall at y 1.0 with deskDownY 0.3 gives downPos y 0.7; both positions are
        // fixed here, so later changes to deskDownY have no effect until SetUIRef runs again.
        startPos = wallBar.transform.position;
        downPos = startPos - new Vector3(0, deskDownY, 0);
        // Moving these children under the rotate pots means they leave group3, so this step works
        // once per loaded desk; on a second call FindChild no longer finds them there.
        fourOpen.transform.FindChild("pos2").parent = southRotatePot.transform;
        fourOpen.transform.FindChild("pos0").parent = northRotatePot.transform;
        fourOpen.transform.FindChild("pos1").parent = eastRotatePot.transform;
        fourOpen.transform.FindChild("pos3").parent = westRotatePot.transform;
        showCalculate = ui.GetComponent<UIShowCalculate>();
        tingUIRef = ui.GetComponent<UITing>();

    }
    //开始游戏牌桌下落
    public void GameReadyStart()
    {
        // The start sound plays now and the game music takes over 3.5 s later, while the desk
        // sequence runs alongside.
        AudioPlayCtr.instance.StopBgmAudio();
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Bgm_GameStart1, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
        StartCoroutine(waitToPlayBgm(3.5f));
        showCalculate.Show4PInfo(true);
        // Timing of the chain: the wall drops at 3 s, cards are cloned at 3.5 s, the wall rises at
        // 4.0 s and InitGameState runs at about 4.5 s.
        StartCoroutine(PushMaJhongDeskDown());
    }

    IEnumerator waitToPlayBgm(float time)
    {
        yield return new WaitForSeconds(time);
        AudioPlayCtr.instance.UpdateBgMusic(AudioPlayCtr.EU_GAME_AUDIO.Bgm_Game1);
    }

    IEnumerator CreatePublicWall()
    {
        yield return new WaitForSeconds(0.5f);
        foreach (HandController hct in GameLogic.mapHandCTR.Values)
        {
            // Clearing restarts each hand's wall keys at 0 so CreateMJs numbers them 0, 1, 2…; it
            // does not destroy the previous card objects.
            hct.selfMJKV.Clear();
            CreateMJs(hct.selfMJKV, hct.selfWallParent, hct.selfWallInitGO, hct.selfWallOffset, hct.selfWallTimes, hct.isOffsetX);
        }
        // As a trigger the desk plane stops blocking the newly cloned cards; InitGameState makes
        // it solid again.
        deskPlane.GetComponent<MeshCollider>().isTrigger = true;
        //墙面移动
        PushMaJhongWallMove();
    }

    /// <summary>
    /// 牌墙移动
    /// </summary>
    private void PushMaJhongWallMove()
    {
        // North and south shift along Z and east and west along X, each pair in opposite
        // directions by ZMoveMJWall, over 0.2 s.
        Vector3 NorthPointPos = northPoint.transform.position + new Vector3(0, 0, -ZMoveMJWall);
        Vector3 southPointPos = southPoint.transform.position + new Vector3(0, 0, ZMoveMJWall);
        Vector3 westPointPos = westPoint.transform.position + new Vector3(ZMoveMJWall, 0, 0);
        Vector3 eastPointPos = eastPoint.transform.position + new Vector3(-ZMoveMJWall, 0, 0);
        LeanTween.move(northPoint, NorthPointPos, 0.2f);
        LeanTween.move(eastPoint, eastPointPos, 0.2f);
        LeanTween.move(westPoint, westPointPos, 0.2f);
        LeanTween.move(southPoint, southPointPos, 0.2f);
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Ready02, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
        // Parenting the points under wallBar makes the coming wallBar rise carry all four walls
        // with it.
        southPoint.transform.parent = wallBar.transform;
        eastPoint.transform.parent = wallBar.transform;
        westPoint.transform.parent = wallBar.transform;
        northPoint.transform.parent = wallBar.transform;
        StartCoroutine(PushMaJhongDeskUp());
    }

    /// <summary>
    /// 创建牌墙：开局
    /// 创建的麻将加入 list-map kv对 中
    /// </summary>
    /// <param name="map"></param>
    /// <param name="baseWall"></param>
    /// <param name="instanceGo"></param>
    /// <param name="offset"></param>
    /// <param name="times"></param>
    /// <param name="isOffSetX"></param>
    /// <returns></returns>
    private bool CreateMJs(Dictionary<int, GameObject> map, GameObject baseWall, GameObject instanceGo, Vector3 offset, int times, bool isOffSetX)
    {
        // Builds times columns of two stacked cards. The first column sits one offset step from
        // the template along X or Z, and the top card sits offset.y above the bottom one.
        Vector3 topPos = Vector3.zero;
        Vector3 bottomPos = instanceGo.transform.position;
        // PlayerPrefs returns 0 when "cardUI" is unset, so the key is then "back0"; a key missing
        // from desksKV makes the indexer throw.
        string backTexName = "back" + PlayerPrefs.GetInt("cardUI");
        if (isOffSetX)
        {
            bottomPos.x += offset.x;
        }
        else
        {
            bottomPos.z += offset.z;
        }
        topPos = bottomPos;
        topPos.y += offset.y;
        for (int i = 0; i < times; i++)
        {         
            // Random.Range with int arguments excludes the maximum, so f runs from -0.012 to
            // 0.010. It is added on even columns and subtracted on odd ones, and the cross-axis
            // coordinate is never reset, so the jitter builds up from column to column.
            float f = 0.002f * Random.Range(-6, 6);
            if (i % 2 == 0)
            {
                if (isOffSetX)
                {
                    topPos.z += f;
                    bottomPos.z += f;
                }
                else
                {
                    topPos.x += f;
                    bottomPos.x += f;
                }
            }
            else if (i % 2 == 1)
            {
                if (isOffSetX)
                {
                    topPos.z -= f;
                    bottomPos.z -= f;
                }
                else
                {
                    topPos.x -= f;
                    bottomPos.x -= f;
                }
            }


            GameObject c = Instantiate(instanceGo, topPos, instanceGo.transform.rotation) as GameObject;
            c.transform.parent = baseWall.transform;
            c.SetActive(true);
            //下背面
            c.transform.FindChild("xia").renderer.material.mainTexture = ResLoadController.desksKV[backTexName.Trim()];
            GameObject c1 = Instantiate(instanceGo, bottomPos, instanceGo.transform.rotation) as GameObject;
            c1.transform.parent = baseWall.transform;
            c1.SetActive(true);
            c1.transform.FindChild("xia").renderer.material.mainTexture = ResLoadController.desksKV[backTexName.Trim()];
            
            // Keys follow map.Count, so on an empty map column i gets key 2i for the top card and
            // 2i+1 for the bottom one, e.g. column 1 gets keys 2 and 3.
            int index = map.Count;
            c.name = "CloneCard";
            c.tag = instanceGo.tag;
            map.Add(index, c);
            
            c1.name = "CloneCard";
            c1.tag = instanceGo.tag;
            map.Add(map.Count, c1);

            if (isOffSetX)
            {   
                // The next column position is read back from the card just placed plus one offset
                // step along the row axis.
                topPos.x = c.transform.position.x + offset.x;
                bottomPos.x = c1.transform.position.x + offset.x;
            }
            else
            {
                topPos.z = c.transform.position.z + offset.z;
                bottomPos.z = c1.transform.position.z + offset.z;
            }
            // A MouseListener is added only if the clone lacks one, so InitCardInfo below always
            // finds a component.
            if (!c1.GetComponent<MouseListener>())
            {
                c1.AddComponent<MouseListener>();
            }

            if (!c.GetComponent<MouseListener>())
            {
                c.AddComponent<MouseListener>();
            }
            //初始化信息
            c.GetComponent<MouseListener>().InitCardInfo();
            c1.GetComponent<MouseListener>().InitCardInfo();
        }
        // Always returns true.
        return true;
    }

    /// <summary>
    /// 牌墙下落
    /// </summary>
    IEnumerator PushMaJhongDeskDown()
    {
        yield return new WaitForSeconds(3);
        // Lowers the whole wall to downPos over 0.3 s and then starts building the cards.
        LeanTween.move(wallBar, downPos, 0.3f).setEase(LeanTweenType.easeInOutQuart);
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Ready01, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
        StartCoroutine(CreatePublicWall());
    }


    /// <summary>
    /// 牌墙上移
    /// </summary>
    /// <returns></returns>
    IEnumerator PushMaJhongDeskUp()
    {
        yield return new WaitForSeconds(0.5f);
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Ready03, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
        // Raises the wall back to the startPos recorded in SetUIRef over 0.2 s, and InitGameState
        // follows 0.5 s later.
        LeanTween.move(wallBar, startPos, 0.2f).setEase(LeanTweenType.easeInOutQuart);
        Invoke("InitGameState", 0.5f);
    }

    /// <summary>
    /// Ends the start-up chain: the desk plane becomes solid again, the state becomes
    /// GAME_3DESK_OK, and PressStartBtn is called.
    /// </summary>
    private void InitGameState()
    {
        deskPlane.GetComponent<MeshCollider>().isTrigger = false;
        GameLogic._gameState = GameLogic.EU_GAME_STATE.GAME_3DESK_OK;
        GameLogic.instance.PressStartBtn();
        Debug.LogError("InitGameState");

    }
    /// <summary>
    /// 打开摇色子 ，拿搓牌  动画
    /// </summary>
    ///  
    public void CreateFour13Card()
    {
        // The camera glides to cameraDefaultPos in local space over 0.4 s.
        LeanTween.moveLocal(mainCamera, cameraDefaultPos, 0.4f);
        //给牌排序---run方法里排序
        SortAllDeskCard();
        // SortAllDeskCard has just reset deskAllCards to 108, so with the default 53 this gives 55
        // cards left after the opening deal.
        ResidualCards = deskAllCards - _instance.fristSendTotal;
        StartCoroutine(PlayerTakeCards());      
    }

    //开局摸的牌
    public IEnumerator PlayerTakeCards()
    {

        // Dealing runs 17 rounds: rounds 0–11 hand out 4 cards and rounds 12–16 hand out 1, for
        // 12×4+5 = 53 cards, which matches the default fristSendTotal.
        int size = 4;
        //复用变量
        NextDestoryCardID = 0;

        // Dealing starts at the banker's seat. The seat advances each time NextDestoryCardID is a
        // multiple of size, so after 48 cards it is back at the banker, who gets 12 + 2 = 14 cards
        // while the others get 13.
        int startView = GameLogic.instance.bossViewID;

        HandController hct = GameLogic.mapHandCTR[startView];
        Vector3 euler = hct.self13CardsStart.transform.eulerAngles;
        float waitTime1 = 0.2f;
        float waitTime2 = 0.5f;
        for (int j = 0; j < 17; j++)
        {
            if (j >= 12)
            {
                size = 1;
            }
            deskAllCards -= size;
            for (int i = 0; i < size; i++)
            {
                // lastCardGroupID picks the slot; it only advances when the card is recorded
                // further down, so a rejected card leaves the slot free for the next one.
                Vector3 targetPos = hct.self13CardsPosKV[hct.lastCardGroupID];

                // Cards are taken from fourWallMJKV in key order from 0, so SortAllDeskCard must
                // have filled it first.
                GameObject nowCard = gameLogicOBJ.fourWallMJKV[NextDestoryCardID];
                nowCard.transform.parent = hct.self13TransParent.transform;
                nowCard.name = "CloneCard";
                nowCard.tag = hct.selfWallInitGO.tag;

                //数据
                CardInfo cdi = new CardInfo();
                cdi.CardState = GameLogic.EU_CARD_STATE.CS_13_CARD;
                cdi.GroupID = hct.lastCardGroupID;
                cdi.ViewID = (int)hct.roomPos;
                cdi.Card = nowCard;
                cdi.CardPos = targetPos;
                cdi.PostionID = hct.lastCardGroupID;
                nowCard.GetComponent<MouseListener>().eulerAng = hct.self13Rotation;
                //免得翻开时搓牌的动画使用错误
                nowCard.GetComponent<MouseListener>().SetCardInfo(cdi, targetPos, false);
                //看见自己，自己存牌的UI初始化
                if (hct.playerInfo.ViewID == GameLogic.selfViewID && hct.playerInfo.OutChairID == GameLogic.selfChairID)
                {
                    nowCard.layer = hct.self13CardsStart.layer;
                    //把孙物体的层级设置为和父节点一样的层级
                    nowCard.transform.FindChild("xia").gameObject.layer = hct.self13CardsStart.layer;
                    
                    // The ID comes from selfList at the same slot; Convert.ToByte throws
                    // OverflowException for values outside 0–255.
                    cdi.CardID = System.Convert.ToByte(hct.selfList[hct.lastCardGroupID]);
                    nowCard.GetComponent<MouseListener>().SetCardInfo(cdi,targetPos, true);                
                    //摸牌一定要压色。
                    nowCard.renderer.material.color = gameLogicOBJ.my13CardMat.color;

                    GameObject flash = Instantiate(flashMyCard) as GameObject;
                    flash.transform.parent = nowCard.transform;
                    nowCard.GetComponent<MouseListener>().SetCardFlash(flash, GetReConnGo(1), tingUIRef);
                    
                }
                // If either dictionary already holds this slot, the card is not recorded and the
                // slot does not advance.
                if (!hct.self13CardInfoKV.ContainsKey(hct.lastCardGroupID) && !hct.self13CardsKV.ContainsKey(hct.lastCardGroupID))
                {
                    hct.self13CardInfoKV.Add(hct.lastCardGroupID, cdi);
                    hct.self13CardsKV.Add(hct.lastCardGroupID, nowCard);
                    hct.lastCardGroupID++;
                }
                // In fly mode each card glides over 0.2 s with waits of 0.2 s and 0.5 s. Otherwise
                // it is placed directly, and the waits drop to 0 and 0.06 s for the rest of the
                // deal.
                if (GameLogic.instance.isFlyCard)
                { 
                    LeanTween.move(nowCard, targetPos, 0.2f);
                    nowCard.transform.eulerAngles = euler;// 洗牌机发牌旋转角度调整
                }
                else
                {                
                    nowCard.transform.position = targetPos;
                    nowCard.transform.eulerAngles = euler;// 洗牌机发牌旋转角度调整
                    //当前组---下一组
                    waitTime1 = 0.0f;
                    waitTime2 = 0.06f; 
                }

                // Round j is passed so that ShowMJ can react to round 12.
                StartCoroutine(ShowMJ(nowCard, waitTime1, hct.self13Rotation, j));
                NextDestoryCardID++;
                //当前牌摸完，摸下家的牌
                if (NextDestoryCardID % size == 0)
                {
                    startView += 1;
                    if (startView >= 4)
                    {
                        startView = 0;
                    }

                    hct = GameLogic.mapHandCTR[startView];
                    euler = hct.self13CardsStart.transform.eulerAngles;
                }
            }       
            // Per-round pause: 17 rounds take about 8.5 s in fly mode and about 1 s otherwise.
            yield return new WaitForSeconds(waitTime2);                
        }
    }
    //添加麻将的纹理
    private void SetCardTextureByID(byte cardID, GameObject go)
    {
        try
        {

            // Example: cardID 17 looks up "colar17" and then "colar17_NRM". Only the first key is
            // checked, so a missing normal map throws inside the try and is logged by the catch.
            string tempTexName = "colar" + cardID.ToString().Trim();
            tempTexName.Trim();
            if (ResLoadController.cardsKV.ContainsKey(tempTexName))
            {
                go.renderer.material.mainTexture = ResLoadController.cardsKV[tempTexName];
       
                tempTexName += "_NRM";
                tempTexName.Trim();
                Texture2D normal = ResLoadController.cardsKV[tempTexName];
                go.renderer.material.SetTexture("_BumpMap", normal);
            }
            else
            {
                Debug.LogError("Error>>>>>Not Find Error:" + cardID);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

    }

    //把牌放下来
    IEnumerator ShowMJ(GameObject g, float time,Vector3 rotation,int round)
    {
        // The rotation into the hand takes 0.2 s in fly mode and 0.4 s otherwise.
        float time2 = GameLogic.instance.isFlyCard ? 0.2f : 0.4f;
        yield return new WaitForSeconds(time);
        g.SetActive(true);
        g.renderer.enabled = true;
        LeanTween.rotate(g, rotation, time2);
        //播放音效
        if (GameLogic.instance.isFlyCard) {
            AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Handopenhigh02, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
        }       
        // Round 12 deals a single card, so this fires once per deal, opening the selection UI a
        // second later.
        if (round == 12)
        {
            Invoke("ShowSelectMode", 1f);
            //随带 减掉 添满 补牌处的牌墙
            gameLogicOBJ.SetCenterBoLi(false);
        }
    }
    //显示定缺的界面
    void ShowSelectMode () {

        // Starts the UIDinQueTime flow and lays out the local player's hand again.
        UIRoots.GetComponent<UIDinQueTime>().StartDinQue();
        GameLogic.mapHandCTR[GameLogic.selfViewID].UpdateMyCardsPos();
    }
    //整理排序
    public void SortAllDeskCard()
    {

        // Rebuilds fourWallMJKV as one draw order of at most 108 cards, starting from a seat
        // chosen by the dice.
        gameLogicOBJ.fourWallMJKV.Clear();
        SeZiCtr _sezictr = gameLogicOBJ.GetComponent<SeZiCtr>();
        //最中间
        int deskViewID = (_sezictr.pmax + _sezictr.pmin) % 4;

        // Example: pmax 5 and pmin 2 give 7 % 4 = 3, which steps back to 2; with bossViewID 1 the
        // start seat is (2 + 1) % 4 = 3.
        int s = 0;
        int n = 0;

        if (deskViewID == 0)
        {
            deskViewID = 3;
        }
        else
        {
            deskViewID = deskViewID - 1;
        }
        //第一次摸牌
        n = deskViewID = (deskViewID + GameLogic.instance.bossViewID) % 4;
        for (int i = 0; i < 4; i++)
        {
            HandController hct = GameLogic.mapHandCTR[n];

            foreach(int k in hct.selfMJKV.Keys)
            {
                s = gameLogicOBJ.fourWallMJKV.Count;
                if (s >= 108) break;

                // On the start seat the first pmin×2 cards (two per column) are skipped here and
                // appended at the very end by the loop below; the check compares the hand's
                // roomPos value, not the loop index n.
                if ((int)hct.roomPos == deskViewID && k < GetComponent<SeZiCtr>().pmin * 2)
                {
                    continue;
                }

                gameLogicOBJ.fourWallMJKV.Add(s, hct.selfMJKV[k]);
            
            }
            n += 1;
            if (n == 4)
            {
                n = 0;
            }
        }
         
        HandController splitWallHct = GameLogic.mapHandCTR[deskViewID];
        // Appends the skipped cards, keys 0 to pmin×2−1 of the start seat, so that the draw order
        // wraps round the break point.
        for (int i = 0, j = GetComponent<SeZiCtr>().pmin * 2; i < j; i++)
        {
            s = gameLogicOBJ.fourWallMJKV.Count;
            if (s == 108) break;
            gameLogicOBJ.fourWallMJKV.Add(s, splitWallHct.selfMJKV[i]);
        }
        //重置三个ID为最大最小的
        ResidualCards = gameLogicOBJ.fourWallMJKV.Count;
        NextDestoryCardID = 0;
        NextDestoryEndCardID = 107;
        //重置总牌数
        deskAllCards = 108;

    }

    //四轮转
    public void OpenFourOpen()
    {

        // Tilts each pot by 70 degrees about its own axis over 0.5 s and tilts them back after 4.5
        // s.
        LeanTween.rotate(southRotatePot, new Vector3(70, 0, 0), 0.5f);
        LeanTween.rotate(eastRotatePot, new Vector3(0, 0, 70), 0.5f);
        LeanTween.rotate(westRotatePot, new Vector3(0, 0, -70), 0.5f);
        LeanTween.rotate(northRotatePot, new Vector3(-70, 0, 0), 0.5f);
        Invoke("CloseFourOpen", 4.5f);
    }
    //四轮转关
    void CloseFourOpen()
    {
        LeanTween.rotate(southRotatePot, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInOutQuart);
        LeanTween.rotate(eastRotatePot, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInOutQuart);
        LeanTween.rotate(westRotatePot, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInOutQuart);
        LeanTween.rotate(northRotatePot, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInOutQuart);
        //清理墙上麻将
        GameObject[] allwall = GameObject.FindGameObjectsWithTag("CardWall");
        //克隆出来的需要销毁；
        foreach (GameObject g in allwall)
        {
            if (g.name == "CloneCard")
            {
                GameObject.Destroy(g);
            }

        }
    }

    /// <summary>
    /// 玩家发牌 点击牌墙发牌后的动画，
    /// </summary>
    /// <param name="cardWallID"></param>
    /// <param name="cdinfo"></param>
    public IEnumerator PlayerGetNewCard(int cardWallID,CardInfo cdinfo)
    {
        // cardWallID must be an existing key in fourWallMJKV, or the indexer below throws.
        deskAllCards--;
        //找到点击的麻将墙的麻将
        GameObject nowCard = gameLogicOBJ.fourWallMJKV[cardWallID];

        float time = 0.4f;
        //点击的牌上升一段距离
        if (!GameLogic.instance.isFlyCard)
        {
            LeanTween.move(nowCard, nowCard.transform.position + new Vector3(0, 0.25f, 0), time);
            time = 0.8f;
        }
        yield return new WaitForSeconds(time);
        HandController hct = GameLogic.mapHandCTR[cdinfo.ViewID];

        nowCard.name = "CloneCard";
        nowCard.tag = hct.selfWallInitGO.tag;

        cdinfo.CardState = GameLogic.EU_CARD_STATE.CS_13_CARD;
        cdinfo.GroupID = hct.lastCardGroupID;
        cdinfo.Card = nowCard;
        cdinfo.CardPos = hct.GetLastAddPos();
        // PostionID is the hand size before adding, e.g. a 13-card hand gives 13.
        cdinfo.PostionID = hct.self13CardsKV.Count;


        nowCard.GetComponent<MouseListener>().eulerAng = hct.self13Rotation;
        nowCard.GetComponent<MouseListener>().SetCardInfo(cdinfo, cdinfo.CardPos, false);

        //看见自己，自己存牌的UI初始化
        bool isMe = hct.playerInfo.ViewID == GameLogic.selfViewID && hct.playerInfo.OutChairID == GameLogic.selfChairID;
        if (isMe)
        {
            nowCard.layer = hct.self13CardsStart.layer;
            //把孙物体的层级设置为和父节点一样的层级
            nowCard.transform.FindChild("xia").gameObject.layer = hct.self13CardsStart.layer;

            
            // cdinfo.CardID comes from the caller; it is used here and when the card is recorded
            // below.
            nowCard.GetComponent<MouseListener>().SetCardInfo(cdinfo, cdinfo.CardPos, true);

            nowCard.renderer.material.color = gameLogicOBJ.my13CardMat.color;
            //判断出牌区蓝色
            GameLogic.instance.CheckCardToAlpha(cdinfo.CardID, nowCard);
            GameObject flash = Instantiate(flashMyCard) as GameObject;
            flash.transform.parent = nowCard.transform;
            nowCard.GetComponent<MouseListener>().SetCardFlash(flash, GetReConnGo(1), tingUIRef);
     
        }

        if (GameLogic.instance.isFlyCard)
        {
            LeanTween.move(nowCard, cdinfo.CardPos, 0.3f);
            LeanTween.rotate(nowCard, hct.self13Rotation, 0.3f);
            if (isMe) {
                nowCard.GetComponent<MouseListener>().isTween = true;
            }
            
        }
        else
        {
            nowCard.transform.position = cdinfo.CardPos;
            nowCard.transform.eulerAngles = hct.self13Rotation;
            if (isMe) {
                nowCard.GetComponent<MouseListener>().isTween = true;
            }
        }


        // Same guard as in the opening deal: if the slot is already taken, the card is neither
        // parented, recorded nor counted by UpdateCardIDKV, and the slot does not advance.
        if (!hct.self13CardInfoKV.ContainsKey(hct.lastCardGroupID) && !hct.self13CardsKV.ContainsKey(hct.lastCardGroupID))
        {
            hct.self13CardInfoKV.Add(hct.lastCardGroupID, cdinfo);
            hct.self13CardsKV.Add(hct.lastCardGroupID, nowCard);
            nowCard.transform.parent = hct.self13TransParent.transform;

            GameLogic.UpdateCardIDKV(cdinfo.CardID, cdinfo.ViewID, true);
            hct.lastCardGroupID++;
        }
       
        nowCard.GetComponent<MouseListener>().OffBoxCollider();
        //如果是自己摸的牌，不移动牌墙
        if (!isMe)
        {
            gameObject.GetComponent<CardsCounter>().ChangeEndTime();
        }
        else {
            //重新分析胡牌提示 
            gameLogicOBJ.AnalyseHuCardWithDispatchCard();
        }
        //给手牌添加闪烁光
        hct.TweenBlueLight(true);
    }
    public void ResetDesk()
    {
        // Clears the draw counters; deskAllCards is left alone and is only reset by
        // SortAllDeskCard.
        NextDestoryCardID = 0;
        ResidualCards = 0;
        NextDestoryEndCardID = 0;
    }
}
