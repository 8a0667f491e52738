/*
 * Holds one replay action: the view playing the effect, the view it hits, the card object and ID,
 * and the effect, wikType and action codes.
 */
using UnityEngine;
using static GameLogic;

public class ActionTask
{
    byte taskID;
    int winView;       //播放动画的view id
    int loseView;      //受害view id
    GameObject targetCard;
    byte cardID;
    EU_EFFECT_ID effid;
    byte wikType;
    byte actionType;

    /// <summary>
    /// All fields stay at their defaults: views 0 and targetCard null.
    /// </summary>
    public ActionTask() 
    {

    }

    /// <summary>
    /// Sets every field except taskID and actionType, which stay 0 until TaskID and ActionType are
    /// assigned.
    /// </summary>
    public ActionTask(int vwinView, int vloseView,GameObject vtarget,byte vcardID,EU_EFFECT_ID veffid,byte vwikType)
    {
        winView = vwinView;
        loseView = vloseView;
        targetCard = vtarget;
        cardID = vcardID;
        effid = veffid;
        wikType = vwikType;
    }

    /// <summary>
    /// Properties pass values straight through with no checks, so any value, including null for
    /// TargetCard, is stored as given.
    /// </summary>
    public byte TaskID
    {
        get{return taskID;}
        set{taskID = value; }
    }

    public int WinView
    {
        get { return winView; }
        set { winView = value; }
    }

    public int LoseView
    {
        get { return loseView; }
        set { loseView = value; }
    }

    public GameObject TargetCard
    {
        get { return targetCard; }
        set { targetCard = value; }
    }

    public byte CardID
    {
        get { return cardID; }
        set { cardID = value; }
    }

    public EU_EFFECT_ID Effid
    {
        get { return effid; }
        set { effid = value; }
    }

    public byte WikType
    {
        get { return wikType; }
        set { wikType = value; }
    }

    public byte ActionType
    {
        get { return actionType; }
        set { actionType = value; }
    }
}
