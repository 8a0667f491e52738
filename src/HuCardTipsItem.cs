/*
 * Pairs bTargetCardID with the bFanShu and bHuCards lists, both created empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class HuCardTipsItem
{
    public byte bTargetCardID;
    public List<byte> bFanShu= new List<byte>();
    public List<byte> bHuCards = new List<byte>();
}
