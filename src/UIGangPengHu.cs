/*
 * Offers claim buttons after a server mask and runs their countdown. ShowSelect turns the mask
 * bits into a button list. SortButtonListPos lays the list out right to left from exitBtn's place
 * and sets isMask, and the next Update starts a timer of defaultTime seconds, or tuoGuanTime when
 * GameLogic.isTuoGuan. A click or the timer reaching zero sends the choice through
 * GameLogic.SendPlayerMaskDo, and HideAllBtn moves the buttons to outpos. When more than one card
 * qualifies, the gang button first opens a row of per-card GangMenu copies.
 */
using UnityEngine;
using System;
using LC;
using System.Collections.Generic;
public class UIGangPengHu : MonoBehaviour
{
    public GameObject ziMoBtn;
    public GameObject huBtn;
    public GameObject pengBtn;
    public GameObject gangBtn;
    public GameObject exitBtn;
    public GameObject GangMenu;
    public GameObject tempBtnPos;
    #region//显示倒计时
    public GameObject TimeF;
    public GameObject TimeBG;
    public GameObject TimeF2;
    public GameObject TimeBG2;
    #endregion

    private bool isBegin = false;
    private bool isMask = false;
    /// <summary>
    /// Start copies this inspector length into defaultTime; after that startTime holds the absolute
    /// deadline.
    /// </summary>
    public float startTime = 9.0f;
    public float currentTime = 0.0f;
    private Vector3 exitPos;
    private Vector3 exitTempPos;
    private Vector3 timePos;
    private Vector3 timeTempPos;
    private Vector3 timePos2;
    private Vector3 timeTempPos2;
    /// <summary>
    /// HideAllBtn moves every claim button to this local position, and SortButtonListPos moves the
    /// shown ones back.
    /// </summary>
    private Vector3 outpos = new Vector3(450f, 3f, -2f);
    /// <summary>
    /// Set while a hu option is offered. HideAllBtn returns early while it is true, so a click,
    /// GiveUpButton, the single-gang path or the timeout must clear it first.
    /// </summary>
    private bool isWaitHuOther = false;
    private float defaultTime;
    public float tuoGuanTime = 3.0f;
    public static byte state = 0;
    public List<GameObject> selects;
    private List<GameObject> btnList = null;
    private UISprite UIfront = null;
    private UISprite UIbg = null;
    private UISprite UIfront2 = null;
    private UISprite UIbg2 = null;
    private GameObject countGo;
    void Awake()
    {
        UIbg = TimeBG.GetComponent<UISprite>();
        UIfront = TimeF.GetComponent<UISprite>();
        UIbg2 = TimeBG2.GetComponent<UISprite>();
        UIfront2 = TimeF2.GetComponent<UISprite>();
    }

    void Start()
    {
        btnList = new List<GameObject>();
        UIbg = TimeBG.GetComponent<UISprite>();
        UIfront = TimeF.GetComponent<UISprite>();

        selects = new List<GameObject>();
        GangMenu.SetActive(false);
        ziMoBtn.SetActive(false);
        huBtn.SetActive(false);
        pengBtn.SetActive(false);
        gangBtn.SetActive(false);
        exitBtn.SetActive(false);
        TimeF.SetActive(false);
        TimeBG.SetActive(false);
        TimeF2.SetActive(false);
        TimeBG2.SetActive(false);
        // Records the home positions of exitBtn and both timer digits before any layout shifts
        // them; SortButtonListPos and HideAllBtn restore from these.
        exitTempPos = exitPos = exitBtn.transform.localPosition;
        timeTempPos = timePos = TimeF.transform.localPosition;
        timeTempPos2 = timePos2 = TimeF2.transform.localPosition;
        defaultTime = startTime;
        UIEventListener.Get(huBtn).onClick += ButtonClickToDo;
        UIEventListener.Get(pengBtn).onClick += ButtonClickToDo;
        UIEventListener.Get(gangBtn).onClick += ShowGangMenu;
        UIEventListener.Get(exitBtn).onClick += ButtonClickToDo;
        UIEventListener.Get(ziMoBtn).onClick += ButtonClickToDo;


        // This object needs a CardsCounter, because Update calls ChangeEndTime on it each time a
        // countdown starts.
        countGo = GameObject.Find("InitGameInfo");

    }

    void Update()
    {
        if (isMask)
        {
            isMask = false;
            // Auto mode shortens the timer: with tuoGuanTime 3 the buttons wait three seconds
            // instead of defaultTime.
            startTime = GameLogic.isTuoGuan ? tuoGuanTime : defaultTime;
            TimeF.SetActive(true);
            TimeBG.SetActive(true);
            TimeF2.SetActive(true);
            TimeBG2.SetActive(true);
            countGo.GetComponent<CardsCounter>().ChangeEndTime();
            startTime += Mathf.CeilToInt(Time.fixedTime);
            isBegin = true;
        }
        if (isBegin)
        {
            // Remaining whole seconds: a deadline of 20 at fixed time 12.3 leaves 20 - 13 = 7.
            currentTime = startTime - Mathf.CeilToInt(Time.fixedTime);
            if (currentTime > defaultTime)
            {
                return;
            }
            // On timeout GiveUpButton sends the exitBtn choice, and unless auto mode is already
            // on, SendPlayerUserAI(true) switches the player to it.
            if (currentTime <= 0)
            {
                isBegin = false;
                isWaitHuOther = false;
                GiveUpButton();
                HideAllBtn();
                if (!GameLogic.isTuoGuan)
                {
                    GameLogic.SendPlayerUserAI(true);
                }


                return;
            }
            if (currentTime < 10)
            {
                TimeF.SetActive(false);
                TimeBG.SetActive(false);
            }
            // TimeF2 shows only the ones digit: at 12 seconds the name is time/2, and below 10 the
            // tens pair is hidden.
            float newID = currentTime > 9 ? currentTime % 10 : currentTime;
            string newName = ("time/" + (newID).ToString());
            if (UIfront2.spriteName.Trim() != newName)
            {
                ChangeName(TimeF2, TimeBG2, newName);
                AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Sys_Timer, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
            }
            else
            {
                if (currentTime >= 10)
                {
                    ChangeAlpha(TimeF, TimeBG);
                }
                ChangeAlpha(TimeF2, TimeBG2);
            }
        }
    }

    public void HideAllBtn()
    {
        if (isWaitHuOther == true)
        {
            return;
        }

        isBegin = false;
        isMask = false;
        ziMoBtn.SetActive(false);
        ziMoBtn.transform.localPosition = outpos;
        huBtn.SetActive(false);
        huBtn.transform.localPosition = outpos;
        pengBtn.SetActive(false);
        pengBtn.transform.localPosition = outpos;
        gangBtn.SetActive(false);
        gangBtn.transform.localPosition = outpos;
        exitBtn.SetActive(false);
        exitBtn.transform.localPosition = outpos;
        TimeF.SetActive(false);
        TimeF.transform.localPosition = timePos;
        TimeBG.SetActive(false);
        TimeBG.transform.localPosition = timePos;
        TimeF2.SetActive(false);
        TimeF2.transform.localPosition = timePos2;
        TimeBG2.SetActive(false);
        TimeBG2.transform.localPosition = timePos2;
        btnList.Clear();
        startTime = defaultTime;
        UIfront.spriteName = UIbg.spriteName = "time/1";
        UIfront2.spriteName = UIbg2.spriteName = "time/5";
    }

    void ChangeName(GameObject uifront, GameObject uibg, string newName)
    {
        uifront.GetComponent<UISprite>().spriteName = newName;
        uibg.GetComponent<UISprite>().spriteName = newName;

        TimeBG2.transform.localScale = TimeF2.transform.localScale;
        TimeBG2.transform.position = TimeF2.transform.position;
        TimeBG.transform.localScale = TimeF.transform.localScale;
        TimeBG.transform.position = TimeF.transform.position;
        UIbg2.color = UIbg.color = UIfront.color;
    }

    void ChangeAlpha(GameObject front, GameObject bg)
    {
        UISprite UIfront = front.GetComponent<UISprite>();
        UISprite UIbg = bg.GetComponent<UISprite>();

        // Same fade as the ready timer: each frame adds 1 to x and 1.2 to y scale, shifts slightly
        // and takes 0.06 alpha until the background is transparent.
        if (UIbg.alpha < 256 && UIbg.alpha > 0)
        {
            Vector3 tempSacle = bg.transform.localScale;
            Vector3 tempPosition = bg.transform.position;

            tempSacle.x++;
            tempPosition.x -= 0.001f;
            tempSacle.y += 1.2f;
            tempPosition.y -= 0.001f;
            bg.transform.localScale = tempSacle;
            bg.transform.position = tempPosition;
            Color temp = UIbg.color;
            temp.a -= 0.06f;
            UIbg.color = temp;
        }
    }

    public void ShowSelect(byte maskKey)
    {
        // A zero mask shows nothing. Otherwise exitBtn is always first in the list and takes the
        // rightmost slot, and each set bit adds its button; the wIK_CHI_HU bit also sets
        // isWaitHuOther.
        if (maskKey > 0)
        {
            btnList.Add(exitBtn);

            if ((maskKey & (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_PENG) != 0)
            {
                btnList.Add(pengBtn);
            }
            if ((maskKey & (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_GANG) != 0)
            {
                btnList.Add(gangBtn);
            }
            if ((maskKey & (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_CHI_HU) != 0)
            {
                btnList.Add(huBtn);
                isWaitHuOther = true;
            }
            if ((maskKey & (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_ZI_MO) != 0)
            {
                btnList.Add(ziMoBtn);
            }
            // In auto mode startTime is left alone; Update replaces it with tuoGuanTime when the
            // countdown starts.
            if (!GameLogic.isTuoGuan) startTime = defaultTime;
            SortButtonListPos();
        }
    }
    public void GiveUpButton()
    {
        isBegin = false;
        isWaitHuOther = false;
        currentTime = -1f;
        // Sends the exitBtn choice as if it were clicked; ButtonClickToDo already calls
        // HideAllBtn, so the second call finds the buttons hidden.
        ButtonClickToDo(exitBtn);
        HideAllBtn();
    }

    private void ShowGangMenu(GameObject btn)
    {
        List<byte> gangList = new List<byte>();
        HandController tempHC = GameLogic.mapHandCTR[GameLogic.selfViewID];
        // When GameLogic.isAllowMe, four held copies of a card also qualify. In both branches,
        // three copies qualify only if the card matches OpenInterface.lastOutCard and is not in
        // penGangCardList.
        if (GameLogic.isAllowMe)
        {
            foreach (KeyValuePair<byte, int> tempKey in tempHC.selfCardsIdKV)
            {
                // Ids whose upper four bits equal selectMode - 1 are never offered: with
                // selectMode 2, id 0x15 is skipped.
                if (((tempKey.Key & 0xF0) >> 4) == (GameLogic.instance.selectMode - 1)) continue;
                if (tempKey.Value > 3)
                {
                    gangList.Add(tempKey.Key);
                }
                if (tempKey.Value == 3 && OpenInterface.lastOutCard.CardID == tempKey.Key && !tempHC.penGangCardList.ContainsKey(tempKey.Key))
                {
                    gangList.Add(tempKey.Key);
                }
            }
        }
        else
        {
            foreach (KeyValuePair<byte, int> tempKey in tempHC.selfCardsIdKV)
            {
                if (((tempKey.Key & 0xF0) >> 4) == (GameLogic.instance.selectMode - 1)) continue;
                if (tempKey.Value == 3 && OpenInterface.lastOutCard.CardID == tempKey.Key && !tempHC.penGangCardList.ContainsKey(tempKey.Key))
                {
                    gangList.Add(tempKey.Key);
                    continue;
                }
            }
        }

        gangList.Sort();

        // Each candidate gets one clone of GangMenu, parented to gangBtn. The row starts 75 left
        // of and 65 above gangBtn's local position and steps 75 right, and each clone carries its
        // card in UIButtonHuPeng.tempKey.
        if (gangList.Count > 1)
        {
            Vector3 tmpositon = Vector3.zero;
            Transform parent = GangMenu.transform;
            tmpositon = gangBtn.transform.localPosition;
            tmpositon.x -= 75f;
            tmpositon.y += 65f;
            foreach (byte gangCard in gangList)
            {
                GameObject tempCardObj = (GameObject.Instantiate(GangMenu, tmpositon, Quaternion.identity)) as GameObject;
                if (tempCardObj.GetComponent<UIButtonHuPeng>() == null)
                {
                    tempCardObj.AddComponent<UIButtonHuPeng>();
                }
                tempCardObj.transform.parent = gangBtn.transform;
                tempCardObj.transform.localScale = parent.localScale;
                tempCardObj.name = "tempGangBtn";
                tempCardObj.transform.FindChild("CardSpr").GetComponent<UISprite>().spriteName = "colar" + gangCard;
                tempCardObj.GetComponent<UIButtonHuPeng>().tempKey = gangCard;
                tempCardObj.GetComponent<UIButtonHuPeng>().triggerKey = (CMD_SPARROW.EU_WIK_TYPE.wIK_GANG);
                tempCardObj.transform.localPosition = tmpositon;
                tempCardObj.SetActive(true);
                selects.Add(tempCardObj);
                UIEventListener.Get(tempCardObj).onClick += ButtonClickToDo;
                tmpositon.x += 75f;
            }
        }
        else if (gangList.Count == 1)
        {
            gangList.Sort();
            OpenInterface.currentMaskCard.CardID = gangList[0];
            GameLogic.SendPlayerMaskDo((byte)CMD_SPARROW.EU_WIK_TYPE.wIK_GANG, gangList[0]);
            isWaitHuOther = false;
            HideAllBtn();
        }
        gangList.Clear();
    }

    private void ButtonClickToDo(GameObject button)
    {
        try
        {
            // Clearing isWaitHuOther first lets the HideAllBtn in finally hide the buttons, even
            // when sending throws.
            isBegin = isWaitHuOther = false;
            // Menu clones are recognized by the name ShowGangMenu gives them and supply the card
            // id; other buttons send OpenInterface.currentMaskCard unchanged.
            if (button.name.Equals("tempGangBtn"))
            {
                OpenInterface.currentMaskCard.CardID = (byte)button.GetComponent<UIButtonHuPeng>().tempKey;
            }
            byte key = (byte)button.GetComponent<UIButtonHuPeng>().triggerKey;
            GameLogic.SendPlayerMaskDo(key, OpenInterface.currentMaskCard.CardID);
            // Every gang menu clone is destroyed after any choice, so a later mask starts without
            // them.
            if (selects.Count > 0)
            {
                foreach (GameObject tempBtn in selects)
                {
                    Destroy(tempBtn);
                }
                selects.Clear();
            }
            OpenInterface.lastOutCard.CardID = 0;
        }
        catch (Exception e)
        {
            Debug.LogError("PengGangHuError>>>" + e);
        }
        finally
        {
            HideAllBtn();
        }
    }

    private void SortButtonListPos()
    {
        exitTempPos = exitPos;
        timeTempPos = timePos;
        timeTempPos2 = timePos2;
        // On screens taller than 728 pixels, the exit and timer spots move up by 30 scaled with
        // height using integer division: 1080 gives 30 * 1080 / 728 = 44.
        if (Screen.height > 728)
        {
            exitTempPos.y += 30 * Screen.height / 728;
            timeTempPos.y += 30 * Screen.height / 728;
            timeTempPos2.y += 30 * Screen.height / 728;
            TimeF.transform.localPosition = timeTempPos;
            TimeBG.transform.localPosition = timeTempPos + new Vector3(0, 0, -2);
            TimeF2.transform.localPosition = timeTempPos2;
            TimeBG2.transform.localPosition = timeTempPos2 + new Vector3(0, 0, -2);
        }
        if (btnList.Count > 0)
        {
            for (int i = 0; i < btnList.Count; i++)
            {
                GameObject tempBtn = btnList[i];
                tempBtn.transform.localPosition = exitTempPos;
                tempBtn.SetActive(true);
                // Each following button sits 110 left of the previous one.
                exitTempPos -= new Vector3(110, 0, 0);
            }
            // Clearing the list and setting isMask leaves the start of the countdown to the next
            // Update.
            btnList.Clear();
            isMask = true;
        }
    }
}
