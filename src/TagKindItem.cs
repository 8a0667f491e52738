/*
 * One cbWeaveKind and cbCenterCard, plus a four-slot cbCardIndex array that starts zeroed.
 */
using UnityEngine;

public class TagKindItem
{
    public byte cbWeaveKind;
    public byte cbCenterCard;
    public byte[] cbCardIndex = new byte[4];    
}
