/*
 * Mutable record for one card: owning view, area codes, slot index and world position, card ID,
 * scene object and maskID, with no checks in any setter.
 */
using UnityEngine;
using static GameLogic;

public class CardInfo
{
    int viewID;
    int groupID;      //0  手牌， 1 明牌组，2 暗牌组，3出牌面， 4 桌面
    int outGroupID;   //桌面牌的组位置
    /// <summary>
    /// Numbered from 1, unlike groupID: a hand card has groupID 0 but cardState 1, while a desk
    /// card has groupID 4 and cardState 4.
    /// </summary>
    byte cardState;      //1 手牌区 2 明牌区 3 暗牌区 4桌面
    byte cardID;
    GameObject card;  /// 卡牌
    int postionID;  //牌的位置

    /// <summary>
    /// World position is stored independently of postionID, and no code here keeps the two in step.
    /// </summary>
    Vector3 cardPos;

    byte maskID;   //标示下这张牌是谁拿掉的

    public int ViewID
    {
        get 
        {
            return viewID;
        }
        set 
        {
            viewID = value;
        }
    }

    public int GroupID
    {
        get
        {
            return groupID;
        }
        set
        {
            groupID = value;
        }
    }

    public int OutGroupID
    {
        get
        {
            return outGroupID;
        }
        set
        {
            outGroupID = value;
        }
    }

    public byte CardState
    {
        get
        {
            return cardState;
        }
        set
        {
            cardState = value;
        }
    }

    public byte CardID
    {
        get
        {
            return cardID;
        }
        set
        {
            cardID = value;
        }
    }

    /// <summary>
    /// Replacing or clearing this reference does not destroy the previous GameObject.
    /// </summary>
    public GameObject Card
    {
        get
        {
            return card;
        }
        set 
        {
            card = value;
        }
    }

    public int PostionID
    {
        get { return postionID; }
        set { postionID = value; }
    }

    public Vector3 CardPos
    {
        get { return cardPos; }
        set { cardPos = value; }
    }

    public byte MaskID
    {
        get { return maskID; }
        set { maskID = value; }        
    }
}
