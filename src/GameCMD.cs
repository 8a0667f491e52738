/*
 * Protocol of the table server: the sub-command ids of the game messages the server sends
 * (OpenInterface.CBGameMessageDo), and the seat names of the view positions.
 */
public static class GameCMD
{
    public const ushort SUB_S_GAME_START = 100;
    public const ushort SUB_S_OUT_CARD = 101;
    public const ushort SUB_S_SEND_CARD = 102;
    public const ushort SUB_S_OPERATE_NOTIFY = 103;
    public const ushort SUB_S_OPERATE_RESULT = 104;
    public const ushort SUB_S_GAME_END = 105;
    public const ushort SUB_S_TRUSTEE = 106;
    public const ushort SUB_S_CHI_HU = 107;
    public const ushort SUB_S_GANG_SCORE = 108;
    public const ushort SUB_S_OPERATE_TIPS = 109;
    public const ushort SUB_S_CHOOSEMASK = 110;
    public const ushort SUB_FORCE_USER_LEAVE = 111;   //强链用户离开
    public const ushort SUB_FORCE_BACK_GAME_ID = 112; //强连进入房间

    public enum ViewPostion
    {
        Post_0 = 0,
        Post_1 = 1,
        Post_2 = 2,
        Post_3 = 3
    }
}
