/*
 * Shows the ready button with a countdown drawn as digit sprites. WaitStart sets isCount, and the
 * next Update turns defaultTime seconds into a deadline. Each later frame shows the remaining
 * seconds and plays a tick when the ones digit changes; between changes it grows and fades the
 * background copies of the digits. A click on the button whose UIButtonSoundMJ.Key is 0 hides
 * everything and calls OpenInterface.SendReady, and reaching zero calls GameLogic.ExitGame. Awake
 * must run first because it caches the sprites that Update reads.
 */
using UnityEngine;
using System;

public class UIGameReady : MonoBehaviour
{
    #region//显示倒计时
    public GameObject TimeF;
    public GameObject TimeBG;
    public GameObject TimeF2;
    public GameObject TimeBG2;
    #endregion

    public bool isCount = false;
    private bool isBegin = false;
    private float currentTime = 0.0f;
    public float endTime = 15.0f;
    private float defaultTime;
    private UISprite UIfront = null;
    private UISprite UIbg = null;
    private UISprite UIfront2 = null;
    private UISprite UIbg2 = null;
    public GameObject readyBtn;
    void Awake()
    {
        UIbg = TimeBG.GetComponent<UISprite>();
        UIfront = TimeF.GetComponent<UISprite>();
        UIbg2 = TimeBG2.GetComponent<UISprite>();
        UIfront2 = TimeF2.GetComponent<UISprite>();
        HideBtn();
    }

    void Start()
    {
        // Each countdown overwrites endTime with an absolute deadline, so its inspector value is
        // kept here as the length.
        defaultTime = endTime;
        UIEventListener.Get(readyBtn).onClick += ButtonClickToDo;
    }

    public void WaitStart()
    {
        isCount = true;
        ShowBtn();
    }

    void Update()
    {
        if (isCount)
        {
            isCount = !isCount;
            // The first frame after WaitStart turns the default seconds into an absolute
            // deadline, so every prompt counts from its own start.
            endTime = defaultTime + Mathf.CeilToInt(Time.fixedTime);
            isBegin = true;
        }
        if (isBegin)
        {
            currentTime = endTime - Mathf.CeilToInt(Time.fixedTime);
            if (currentTime > defaultTime)
            {
                return;
            }
            if (currentTime <= 0)
            {
                // Running out of time leaves the game instead of readying, once.
                isBegin = false;
                GameLogic.ExitGame();
                return;
            }
            if (currentTime < 10)
            {
                TimeF.SetActive(false);
                TimeBG.SetActive(false);
            }
            // This is the ones digit of the remaining seconds: 14 gives 4 and 7 gives 7, and the
            // sprite name becomes time/ plus that digit.
            float newID = currentTime > 9 ? currentTime % 10 : currentTime;
            string newName = ("time/" + (newID).ToString());
            // A change of sprite name marks a new second, so the tick plays once per second and
            // the fade restarts from full scale and colour.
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


    void ChangeName(GameObject uifront, GameObject uibg, string newName)
    {
        uifront.GetComponent<UISprite>().spriteName = newName;
        uibg.GetComponent<UISprite>().spriteName = newName;

        // Both background sprites snap back to the scale and position of their front sprites
        // before the next second's growth.
        TimeBG2.transform.localScale = TimeF2.transform.localScale;
        TimeBG2.transform.position = TimeF2.transform.position;
        TimeBG.transform.localScale = TimeF.transform.localScale;
        TimeBG.transform.position = TimeF.transform.position;
        // Copying the front colour to both backgrounds restores the alpha that ChangeAlpha
        // lowered.
        UIbg2.color = UIbg.color = UIfront.color;
    }

    void ChangeAlpha(GameObject front, GameObject bg)
    {
        UISprite UIfront = front.GetComponent<UISprite>();
        UISprite UIbg = bg.GetComponent<UISprite>();
        // Each frame while the background is visible it grows by 1 in x and 1.2 in y, shifts
        // slightly and loses 0.06 alpha, so from full alpha it is gone after about 17 frames.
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

    private void ButtonClickToDo(GameObject button)
    {
        int key = (int)(button.GetComponent<UIButtonSoundMJ>().Key);
        // Only Key 0 counts as ready; other keys do nothing.
        if (key == 0)
        {
            HideBtn();
            OpenInterface.SendReady();
        }
    }

    public void HideBtn()
    {
        isBegin = false;
        isCount = false;
        TimeBG.SetActive(false);
        TimeBG2.SetActive(false);
        TimeF.SetActive(false);
        TimeF2.SetActive(false);
        readyBtn.SetActive(false);
    }
    public void ShowBtn()
    {
        readyBtn.SetActive(true);
        TimeBG.SetActive(true);
        TimeBG2.SetActive(true);
        TimeF.SetActive(true);
        TimeF2.SetActive(true);
    }
}
