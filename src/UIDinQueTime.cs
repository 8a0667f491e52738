/*
 * Runs a timed three-way choice panel. StartDinQue shows the tiao, wan and tong buttons and sets a
 * deadline waitTime whole seconds ahead, and Update draws the remaining seconds as digit sprites.
 * The choice comes from a click or, when time runs out, from GameLogic.instance.GetLessCardType.
 * TweenDinQue then reports it once through OpenInterface, hides the other two buttons, moves wan
 * or tong to tiao's spot and schedules HideThisAll half a second later to reset buttons and flags.
 * Start must run before StartDinQue, since it records the buttons' home positions.
 */
using UnityEngine;
using System;
using LC;
public class UIDinQueTime : MonoBehaviour
{
    #region
    //定缺操作界面
    public UISprite time1;
    public UISprite time2;
    public GameObject tiao;
    public GameObject wan;
    public GameObject tong;
    public GameObject DingQuePanel;
    public float tweenTime = 0.2f;
    /// <summary>
    /// TweenDinQue compares these byte values with GameLogic.instance.selectMode; they are not in
    /// declaration order, so the numbers matter, not the order.
    /// </summary>
    public enum EU_DinQue : byte
    {
        Tong = 3,
        Wan = 1,
        Tiao = 2
    }
    #endregion

    private float lastTime;
    private float startTime;
    private bool isSelect = false;
    private bool isCountTime = false;
    private Vector3 wanPos;
    private Vector3 tongPos;
    private Vector3 tiaoPos;
    public int waitTime = 15;

    void Start()
    {
        wanPos = wan.transform.localPosition;
        tongPos = tong.transform.localPosition;
        tiaoPos = tiao.transform.localPosition;

        DingQuePanel.SetActive(false);
        UIEventListener.Get(tiao).onClick += ButtonClickToDo;
        UIEventListener.Get(wan).onClick += ButtonClickToDo;
        UIEventListener.Get(tong).onClick += ButtonClickToDo;

        // Values below 5 become 10, so a countdown always lasts at least five seconds.
        if (waitTime < 5)
        {
            waitTime = 10;
        }
    }

    //显示倒计时
    public void StartDinQue()
    {
        if (isCountTime) return;
        ActivePanelUI();
        // The deadline is in whole seconds of fixed time: with waitTime 15 and Time.fixedTime 3.2
        // it is 15 + 4 = 19.
        startTime = waitTime + Mathf.CeilToInt(Time.fixedTime);
        isCountTime = true;
    }

    void Update()
    {
        if (isCountTime)
        {
            lastTime = startTime - Mathf.CeilToInt(Time.fixedTime);
            if (lastTime <= 0)
            {
                isCountTime = false;
                byte wantMode = GameLogic.instance.GetLessCardType();
                // A zero from GetLessCardType leaves the choice to the player; the countdown has
                // already stopped, so no second automatic pick follows.
                if (wantMode > 0)
                {
                    TweenDinQue(wantMode);
                }
            }
            // Digits come from the number's text: 12 gives sprites p1 and p2; below 10 the tens
            // sprite is hidden and only p plus the single digit shows.
            char[] secs = lastTime.ToString().ToCharArray();
            if (lastTime >= 10)
            {
                time1.spriteName = "p" + secs[0];
                time2.spriteName = "p" + secs[1];
            }
            else if (lastTime > 0 && lastTime < 10)
            {
                time1.gameObject.transform.gameObject.SetActive(false);
                time2.spriteName = "p" + secs[0];
            }
        }
    }
    void ButtonClickToDo(GameObject btn)
    {
        byte key = (byte)btn.GetComponent<SelectModechild>().key;
        GameLogic.instance.selectMode = key;
        // After the first pick a click only changes selectMode; TweenDinQue does not run again.
        if (isSelect == false)
        {
            TweenDinQue(key);
        }
    }

    void ActivePanelUI()
    {
        wan.transform.localPosition = wanPos;
        tiao.transform.localPosition = tiaoPos;
        tong.transform.localPosition = tongPos;

        wan.SetActive(true);
        tiao.SetActive(true);
        tong.SetActive(true);

        DingQuePanel.SetActive(true);
        time1.transform.gameObject.SetActive(true);
        time2.transform.gameObject.SetActive(true);
    }
    public void HideThisAll()
    {
        DingQuePanel.SetActive(false);

        wan.transform.localPosition = wanPos;
        tiao.transform.localPosition = tiaoPos;
        tong.transform.localPosition = tongPos;

        wan.SetActive(true);
        tiao.SetActive(true);
        tong.SetActive(true);

        wan.transform.localPosition = wanPos;
        tiao.transform.localPosition = tiaoPos;
        tong.transform.localPosition = tongPos;

        isSelect = false;
        isCountTime = false;

        lastTime = 0;
        startTime = 0;
    }

    void TweenDinQue(byte key)
    {
        // Refuses a second report, and any report while the own hand has fewer than 13 entries in
        // self13CardsKV.
        if (isSelect == true || GameLogic.mapHandCTR[GameLogic.selfViewID].self13CardsKV.Count < 13)
        {
            Debug.LogError("CardDQError!");
            return;
        }
        isSelect = true;
        GameLogic._gameState = GameLogic.EU_GAME_STATE.GAME_5DINQUE_OK;
        OpenInterface.ClientReportMySelect(key);


        GameLogic.instance.selectMode = key;
        GameObject tempObj = tiao;
        if (GameLogic.instance.selectMode == (int)EU_DinQue.Tiao)
        {
            tempObj = tiao;
            wan.SetActive(false);
            tong.SetActive(false);
        }
        else if (GameLogic.instance.selectMode == (int)EU_DinQue.Tong)
        {
            tempObj = tong;
            wan.SetActive(false);
            tiao.SetActive(false);
            LeanTween.moveLocal(tong, tiaoPos, tweenTime);
        }
        else if (GameLogic.instance.selectMode == (int)EU_DinQue.Wan)
        {
            tempObj = wan;
            tiao.SetActive(false);
            tong.SetActive(false);
            LeanTween.moveLocal(wan, tiaoPos, tweenTime);
        }
        AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Eff_Booster, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
        Invoke("HideThisAll", 0.5f);
    }
}
