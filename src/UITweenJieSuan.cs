using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 结算面板: one row per player of the hand and the own remaining tiles. jieSuanPanel holds the
/// rows "Player0".."Player3", each with the labels "Name" and "Score", and cardItem, the template
/// of one tile (a UISprite), whose copies are laid out cardSpace apart from it.
/// </summary>
public class UITweenJieSuan : MonoBehaviour
{
    public GameObject jieSuanPanel;
    public GameObject cardItem;
    public float cardSpace = 30f;
    public Vector3 tweenOffset = new Vector3(0f, 600f, 0f);
    public float tweenTime = 0.5f;
    public float showTime = 15f;

    private Vector3 panelPos;
    private List<GameObject> cardItems = new List<GameObject>();

    void Start()
    {
        panelPos = jieSuanPanel.transform.localPosition;
        cardItem.SetActive(false);
    }

    /// <summary>
    /// Fills the rows from GameLogic.endGamePlayer in chair order, then empties it for the next
    /// hand; rows without a player are hidden.
    /// </summary>
    public void CreateScoreUINew(CMD_SPARROW.CMD_S_GameEnd msg, List<byte> mycards)
    {
        int row = 0;
        for (int chair = 0; chair < 4; chair++)
        {
            if (!GameLogic.endGamePlayer.ContainsKey(chair))
            {
                continue;
            }
            DeskPlayer pl = GameLogic.endGamePlayer[chair];
            Transform rowTrans = jieSuanPanel.transform.FindChild("Player" + row);
            rowTrans.FindChild("Name").GetComponent<UILabel>().text = pl.UserName;
            rowTrans.FindChild("Score").GetComponent<UILabel>().text = msg.lGameScore[chair].ToString();
            rowTrans.gameObject.SetActive(true);
            row++;
        }
        for (; row < 4; row++)
        {
            jieSuanPanel.transform.FindChild("Player" + row).gameObject.SetActive(false);
        }
        GameLogic.endGamePlayer.Clear();

        foreach (GameObject tempItem in cardItems)
        {
            Destroy(tempItem);
        }
        cardItems.Clear();
        // The hand comes as 14 slots; empty ones are 0.
        List<byte> cards = new List<byte>(mycards);
        cards.RemoveAll(card => card == 0);
        cards.Sort();
        Vector3 tmpositon = cardItem.transform.localPosition;
        foreach (byte card in cards)
        {
            GameObject tempItem = Instantiate(cardItem) as GameObject;
            tempItem.name = "tempJieSuanCard";
            tempItem.transform.parent = cardItem.transform.parent;
            tempItem.transform.localScale = cardItem.transform.localScale;
            tempItem.transform.localPosition = tmpositon;
            tempItem.GetComponent<UISprite>().spriteName = "colar" + card;
            tempItem.SetActive(true);
            cardItems.Add(tempItem);
            tmpositon.x += cardSpace;
        }
    }

    /// <summary>
    /// The panel slides in from tweenOffset and goes away after showTime.
    /// </summary>
    public void BeingShowUI()
    {
        jieSuanPanel.SetActive(true);
        jieSuanPanel.transform.localPosition = panelPos + tweenOffset;
        LeanTween.moveLocal(jieSuanPanel, panelPos, tweenTime);
        CancelInvoke("HideUI");
        Invoke("HideUI", showTime);
    }

    void HideUI()
    {
        jieSuanPanel.SetActive(false);
    }
}
