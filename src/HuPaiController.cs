/*
 * Plays a hand-reveal sequence on this object's legacy Animation component, showing the two hand
 * objects while a clip runs and tidying them up afterward. Start records HandBase's position and
 * gives three clips their layers and play-once wrap modes. Two public entry points wait a
 * seat-based delay, then show the hands, cross-fade a clip and schedule Reset2HandData one second
 * later; the third plays at once and schedules nothing. The Evt methods forward card-rotation
 * steps to the HandController in hct or switch the hands on and off.
 */
using UnityEngine;

/// <summary>
/// 玩家点炮
/// 手牌动画控制器
/// </summary>
public class HuPaiController : MonoBehaviour
{
    public GameObject HandBase;
    //玩家的信息
    public DeskPlayer playerInfo;
    //玩家位置 1下 2右 3上 4左
    public HandController.EU_RoomPos roomPos;
    //左手
    public GameObject leftHand;
    //右手
    public GameObject rightHand;
    //动画时是否左右手跟随
    public  bool isFllow = false;
    //手牌基类
    public HandController hct;
    /// <summary>
    /// Set in Start and written back by Reset2HandData, so a reset returns HandBase to wherever it
    /// stood when Start ran.
    /// </summary>
    private Vector3 oldPos;
    // Use this for initialization
    void Awake()
    {
        // The hands begin hidden; only EvtShowTwoHands, which each Play method calls, makes them
        // visible.
        leftHand.SetActive(false);
        rightHand.SetActive(false);
	}
    void Start()
    {
        oldPos = HandBase.transform.position;
        // The inner clip sits on layer 1 and the other two on layer 2, so a layer-2 clip outranks
        // it when both play; Once makes each clip stop at its end instead of looping.
        animation["@huNei"].layer = 1;
        animation["@huNei"].wrapMode = WrapMode.Once;

        animation["@HuLi2Wai"].layer = 2;
        animation["@HuLi2Wai"].wrapMode = WrapMode.Once;

        animation["@huWai"].layer = 2;
        animation["@huWai"].wrapMode = WrapMode.Once;
    }
    void Update()
    {
    }

    #region  -------------------不显示阶段的动画

    /// <summary>
    /// 不显示阶段的动画-隐藏前
    /// </summary>
    public void PlayHideShowCardsAnimation()
    {
        // The seat's enum value times 0.3 s staggers the players, e.g. a value of 2 waits 0.6 s; a
        // value of 0 would give no delay and is replaced by 0.5 s.
        float time = (float)roomPos * 0.3f;
        if (time == 0) time = 0.5f;

        // Invoke finds the method by its name string, so renaming PlayhuLi2Wai silently stops this
        // call.
        Invoke("PlayhuLi2Wai", time);
    }
    private void PlayhuLi2Wai()
    {
        EvtShowTwoHands();
        animation.CrossFade("@HuLi2Wai");
        // The reset comes after a fixed second, not after the clip's own length.
        Invoke("Reset2HandData", 1f);
    }

    /// <summary>
    /// 不显示阶段的动画-已隐藏
    /// </summary>
    public void PlayStandCardsShowAnimation()
    {
        float time = (float)roomPos * 0.3f;
        if (time == 0) time = 0.5f;

        Invoke("PlayhuWai", time);
    }
    private void PlayhuWai()
    {
        EvtShowTwoHands();
        animation.CrossFade("@huWai");
        Invoke("Reset2HandData", 1f);
    }

    /// <summary>
    /// 不显示阶段的动画-隐藏中
    /// </summary>
    public void PlayHideCardsAnimation()
    {
        // No reset is scheduled here, so the hands stay visible until EvtHideTwoHands or
        // Reset2HandData runs.
        EvtShowTwoHands();//他左右手不同步
        animation.CrossFade("@huNei");
    }
    #endregion

    #region   ---------------------动画内方法管理

    #region --------------公用方法
    /// <summary>
    /// 手牌旋转（到底部后隐藏）
    /// </summary>
    public void EvtHuRotateDownHide()
    {
        // Once the game state is GAME_7OVER, the cards turn to the standing, shown pose instead of
        // turning down and hiding.
        if (GameLogic._gameState == GameLogic.EU_GAME_STATE.GAME_7OVER)
        {
            hct.HuRotateStandShow();
        }
        else
            hct.HuRotateDownHide();
    }

    /// <summary>
    /// 手牌旋转（隐藏到显示）
    /// </summary>
    public void EvtHuRotateHideShow()
    {
        hct.HuRotateHideShow();
    }

    /// <summary>
    /// 手牌旋转（已显示）
    /// </summary>
    public void EvtHuRotateStandShow()
    {
        hct.HuRotateStandShow();
    }
    /// <summary>
    /// 隐藏左右手
    /// </summary>
    public void EvtHideTwoHands()
    {
        leftHand.SetActive(false);
        rightHand.SetActive(false);
    }
    /// <summary>
    /// 显示左右手
    /// </summary>
    public void EvtShowTwoHands()
    {
        leftHand.SetActive(true);
        rightHand.SetActive(true);
    }
    /// <summary>
    /// 播放声效-2
    /// </summary>
    private void EvtAudioCardsDown()
    {
        // Private and not called in this file; Unity can still reach it by name, for example from
        // an animation event.
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Handopenhigh02, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
    }
    /// <summary>
    /// 播放声效-3
    /// </summary>
    private void EvtAudioCardsMove()
    {
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Eff_Zoomin, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
    }
    #endregion
    
    #region --------------重置左右手位置
    /// <summary>
    /// Hides both hands and puts HandBase back at the position recorded in Start.
    /// </summary>
    public void Reset2HandData()
    {
        leftHand.SetActive(false);
        rightHand.SetActive(false);

        HandBase.transform.position = oldPos;
    }
    #endregion
    #endregion
}
