/*
 * Protocol of the table server (CMD_SPARROW): SUB_S_GAME_END, the hands and scores of the round.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_GameEnd
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Int32[] lGameScore;  //按椅子
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cbCardCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 * 14)]
        public byte[] cbCardData;   //每个椅子14张
    }
}
