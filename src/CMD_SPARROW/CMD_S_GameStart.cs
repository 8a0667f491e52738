/*
 * Protocol of the table server (CMD_SPARROW): SUB_S_GAME_START, the deal of a new hand.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_GameStart
    {
        public UInt16 wBankerUser;
        public Int32 lSiceCount;    //低16位: 两个骰子
        public Int32 lGameTaxBase;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
        public byte[] cbCardData;   //自己的牌, 0 为空
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public tagSpecialUser[] SpecialUserArray;
    }
}
