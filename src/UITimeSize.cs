using UnityEngine;

/// <summary>
/// The local player's discard countdown: tens on TimeF, ones on TimeF2 ("time/N" sprites), each
/// with a background copy that grows and fades through the second, as in UIGameReady.
/// </summary>
public class UITimeSize : MonoBehaviour
{
    #region//显示倒计时
    public GameObject TimeF;
    public GameObject TimeBG;
    public GameObject TimeF2;
    public GameObject TimeBG2;
    #endregion

    public float outCardTime = 15.0f;
    private float currentTime = 0.0f;
    private float endTime = 0.0f;
    private bool isBegin = false;

    void Start()
    {
        HideAllUI();
    }

    void Update()
    {
        if (isBegin)
        {
            currentTime = endTime - Mathf.CeilToInt(Time.fixedTime);
            // Time is up: the countdown goes away, the turn is left to the server.
            if (currentTime <= 0)
            {
                HideAllUI();
                return;
            }
            // The tens digit is hidden under 10.
            bool isTens = currentTime >= 10;
            TimeF.SetActive(isTens);
            TimeBG.SetActive(isTens);
            string newName = "time/" + ((int)currentTime % 10);
            // A new sprite name marks a new second: reset the fading copies and tick once.
            if (TimeF2.GetComponent<UISprite>().spriteName != newName)
            {
                ChangeName(TimeF, TimeBG, "time/" + ((int)currentTime / 10));
                ChangeName(TimeF2, TimeBG2, newName);
                AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Sys_Timer, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
            }
            else
            {
                if (isTens)
                {
                    ChangeAlpha(TimeBG);
                }
                ChangeAlpha(TimeBG2);
            }
        }
    }

    /// <summary>
    /// true starts the countdown of outCardTime seconds, false stops and hides it.
    /// </summary>
    public void SetOutCardBegin(bool isBegin)
    {
        if (!isBegin)
        {
            HideAllUI();
            return;
        }
        TimeF2.SetActive(true);
        TimeBG2.SetActive(true);
        // Like the other timers, the end is a whole second on the fixed-time clock.
        endTime = outCardTime + Mathf.CeilToInt(Time.fixedTime);
        this.isBegin = true;
    }

    public void HideAllUI()
    {
        isBegin = false;
        TimeF.SetActive(false);
        TimeBG.SetActive(false);
        TimeF2.SetActive(false);
        TimeBG2.SetActive(false);
        // Clears the digits so the next countdown's first second counts as a change.
        TimeF2.GetComponent<UISprite>().spriteName = string.Empty;
    }

    void ChangeName(GameObject front, GameObject bg, string newName)
    {
        UISprite UIfront = front.GetComponent<UISprite>();
        UISprite UIbg = bg.GetComponent<UISprite>();
        UIfront.spriteName = UIbg.spriteName = newName;
        bg.transform.localScale = front.transform.localScale;
        bg.transform.position = front.transform.position;
        UIbg.color = UIfront.color;
    }

    void ChangeAlpha(GameObject bg)
    {
        UISprite UIbg = bg.GetComponent<UISprite>();
        // Each frame the copy grows, drifts and loses 0.06 alpha until it is gone.
        if (UIbg.alpha > 0)
        {
            Vector3 tempSacle = bg.transform.localScale;
            Vector3 tempPosition = bg.transform.position;
            tempSacle.x++;
            tempSacle.y += 1.2f;
            tempPosition.x -= 0.001f;
            tempPosition.y -= 0.001f;
            bg.transform.localScale = tempSacle;
            bg.transform.position = tempPosition;
            Color temp = UIbg.color;
            temp.a -= 0.06f;
            UIbg.color = temp;
        }
    }
}
