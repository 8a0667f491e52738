/*
 * Holds cbCardEye, four zeroed cbWeaveKind and cbCenterCard slots, and an empty, growable
 * cbCardData list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TagAnalyseItem
{
    public byte cbCardEye;
    public byte[] cbWeaveKind = new byte[4];
    public byte[] cbCenterCard = new byte[4];
    public List<byte> cbCardData = new List<byte>();
}
