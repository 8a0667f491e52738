using UnityEngine;

/// <summary>
/// The seated players' info panels. Each seat has a bar (shown in play) and a view (shown while
/// waiting): HandController.userBar and userView, each with the labels "Name" and "GoldScore".
/// </summary>
public class UIShowCalculate : MonoBehaviour
{
    public static UIShowCalculate _instance;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// 显示四个玩家信息: true when a hand starts, every seated player's bar replaces the view.
    /// </summary>
    public void Show4PInfo(bool isShow)
    {
        foreach (HandController hct in GameLogic.mapHandCTR.Values)
        {
            hct.userBar.SetActive(isShow);
            hct.userView.SetActive(!isShow);
        }
    }

    /// <summary>
    /// Fills a seat's bar or view with the player; the view shows at once, the bar waits for
    /// Show4PInfo (HandController.InitMyUI hides the other seats' bars).
    /// </summary>
    public void SetPlayerInfo(DeskPlayer pl, GameObject panel, bool isView)
    {
        panel.transform.FindChild("Name").GetComponent<UILabel>().text = pl.UserName;
        panel.transform.FindChild("GoldScore").GetComponent<UILabel>().text = pl.LGameGold.ToString();
        if (isView)
        {
            panel.SetActive(true);
        }
    }

    /// <summary>
    /// Empties a seat's bar or view and hides it: the seat is free.
    /// </summary>
    public void CleanPlayerInfo(GameObject panel, bool isView)
    {
        panel.transform.FindChild("Name").GetComponent<UILabel>().text = string.Empty;
        panel.transform.FindChild("GoldScore").GetComponent<UILabel>().text = string.Empty;
        panel.SetActive(false);
    }

    /// <summary>
    /// true when a hand is over: every seated player's view lights up again for the ready phase.
    /// </summary>
    public void SetLight(bool isLight)
    {
        foreach (HandController hct in GameLogic.mapHandCTR.Values)
        {
            hct.userView.SetActive(isLight);
        }
    }
}
