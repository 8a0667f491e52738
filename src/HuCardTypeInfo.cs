/*
 * Like HuCardTipsItem, except that fanShu and huCardID start null, not as empty lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class HuCardTypeInfo
{
    public byte wantOutCardID;
    public List<byte> fanShu;
    public List<byte> huCardID;

}
