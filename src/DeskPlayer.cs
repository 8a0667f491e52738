/*
 * Mutable record for one seated player: ID and name, chair and view IDs, the isBoss flag, face,
 * levels, sex, score, gold and selectHuaSe. Every property reads and writes its field directly,
 * without checks.
 */
using UnityEngine;

public class DeskPlayer
{
    int userID;
    string userName;
    bool isMan;
    /// <summary>
    /// outChairID and viewID are stored separately, and nothing here derives one from the other, so
    /// callers must set both.
    /// </summary>
    int outChairID;
    int viewID;
    bool isBoss;
    ushort faceID;
    uint userLevel;
    byte vipLevel;
    /// <summary>
    /// These explicit zeros match the defaults the other fields get anyway, so a fresh instance has
    /// every number 0, bools false and userName null.
    /// </summary>
    byte userSex=0;
    /// <summary>
    /// Signed 64-bit, so negative scores or gold can be held, unlike Player.Gold, which is unsigned
    /// 32-bit.
    /// </summary>
    long lScore=0;
    long lGameGold = 0;
    byte selectHuaSe;

    public byte SelectHuaSe
    {
        get { return selectHuaSe; }
        set { selectHuaSe = value; }
    }

    public long LGameGold
    {
        get { return lGameGold; }
        set { lGameGold = value; }
    }

    public long LScore
    {
        get { return lScore; }
        set { lScore = value; }
    }

    public byte UserSex
    {
        get { return userSex; }
        set { userSex = value; }
    }

    public byte VipLevel
    {
        get { return vipLevel; }
        set { vipLevel = value; }
    }

    public uint UserLevel
    {
        get { return userLevel; }
        set { userLevel = value; }
    }

    public ushort FaceID
    {
        get { return faceID;}
        set { faceID = value; }
    }

    public int UserID
    {
        get
        {
            return userID;
        }
        set
        {
            userID = value;
        }
    }

    public string UserName
    {
        get
        {
            return userName;
        }
        set
        {
            userName = value;
        }
    }

    public bool IsMan
    {
        get
        {
            return isMan;
        }
        set
        {
            isMan = value;
        }
    }

    public int OutChairID
    {
        get
        {
            return outChairID;
        }
        set
        {
            outChairID = value;
        }
    }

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

    public bool IsBoss
    {
        get
        {
            return isBoss;
        }
        set
        {
            isBoss = value;
        }
    }
}
