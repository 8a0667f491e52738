/*
 * Component that stores one card's ID, world and hand positions, owning view and effect state;
 * InitValue fills all five fields in one call.
 */
using UnityEngine;
using static GameLogic;

public class PenGangInfo : MonoBehaviour 
{
    public byte CardId;
    public Vector3 pos;
    public Vector3 handPos; // 手牌位置
    public int playerViewID;
    public EU_EFFECT_ID stateKey;

    public void InitValue(byte cardID, Vector3 cardPostion, int viewID, EU_EFFECT_ID state, Vector3 handPostion )
    {
        CardId = cardID;
        pos = cardPostion;
        handPos = handPostion;
        playerViewID = viewID;
        stateKey = state;
    }


}
