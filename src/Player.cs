/*
 * Value type holding one player's ID, name, region, room, gold, level, duan, room seat and
 * isZhuang flag.
 */
using UnityEngine;

/// <summary>
/// Because it is a struct, assigning a Player copies every field, so setting a property on the copy
/// leaves the original unchanged.
/// </summary>
public struct Player
{
    uint playerID;
    bool isMan;
    string regZone;
    string playerName;
    ushort roomID;
    /// <summary>
    /// Unsigned 32-bit, so gold cannot go below 0, and unchecked subtraction past 0 wraps around to
    /// a very large value.
    /// </summary>
    uint gold;
    ushort level;
    ushort duan; // 段位
    ushort roomPos; // 房间中的初始位置
    bool isZhuang;

    public uint PlayerID
    {
        get { return playerID; }
        set { playerID = value; }
    }

    public bool IsMan
    {
        get { return isMan; }

        set { isMan = value; }
    }

    public string RegZone
    {
        get { return regZone; }
        set { regZone = value; }
    }

    public string PlayerName
    {
        get { return playerName; }
        set { playerName = value; }
    }

    public ushort RoomID
    {
        get { return roomID; }
        set { roomID = value; }
    }

    public uint Gold
    {
        get { return gold; }
        set { gold = value; }
    }

    public ushort Level
    {
        get { return level; }
        set { level = value; }
    }

    public ushort Duan
    {
        get { return duan; }
        set { duan = value; }
    }

    public ushort RoomPos
    {
        get { return roomPos; }
        set { roomPos = value; }
    }

    public bool IsZhuang
    {
        get { return isZhuang; }
        set { isZhuang = value; }
    }

}
