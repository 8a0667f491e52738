using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 听牌提示: while a tile of the hand is hovered, the draws that would win after discarding it.
/// tingItem, a child of tingPanel, is the template of one tip: a child "CardSpr" (UISprite) and a
/// child "Label" (UILabel, the fan count). Its copies are laid out itemSpace apart from it.
/// </summary>
public class UITing : MonoBehaviour
{
    public GameObject tingPanel;
    public GameObject tingItem;
    public float itemSpace = 60f;

    private List<GameObject> tingItems = new List<GameObject>();

    void Start()
    {
        tingItem.SetActive(false);
        tingPanel.SetActive(false);
    }

    public void CreateTingTips(HuCardTipsItem tipItem)
    {
        // A new hover replaces the tips of the last one.
        DestoryUI();
        tingPanel.SetActive(true);
        Vector3 tmpositon = tingItem.transform.localPosition;
        for (int i = 0; i < tipItem.bHuCards.Count; i++)
        {
            GameObject tempItem = Instantiate(tingItem) as GameObject;
            tempItem.name = "tempTingItem";
            tempItem.transform.parent = tingPanel.transform;
            tempItem.transform.localScale = tingItem.transform.localScale;
            tempItem.transform.localPosition = tmpositon;
            tempItem.transform.FindChild("CardSpr").GetComponent<UISprite>().spriteName = "colar" + tipItem.bHuCards[i];
            tempItem.transform.FindChild("Label").GetComponent<UILabel>().text = tipItem.bFanShu[i].ToString();
            tempItem.SetActive(true);
            tingItems.Add(tempItem);
            tmpositon.x += itemSpace;
        }
    }

    public void DestoryUI()
    {
        foreach (GameObject tempItem in tingItems)
        {
            Destroy(tempItem);
        }
        tingItems.Clear();
        tingPanel.SetActive(false);
    }
}
