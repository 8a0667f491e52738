/*
 * Protocol of the table server (CMD_SPARROW): SUB_S_SEND_CARD, a tile drawn from the wall.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_SendCard
    {
        public UInt16 wCurrentUser;
        public byte cbCardData;
        public byte cbActionMask;
        [MarshalAs(UnmanagedType.U1)]
        public bool bTail;          //杠后从牌墙尾部摸牌
    }
}
