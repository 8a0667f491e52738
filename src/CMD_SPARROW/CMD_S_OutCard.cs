/*
 * Protocol of the table server (CMD_SPARROW): SUB_S_OUT_CARD, a confirmed discard.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_OutCard
    {
        public UInt16 wOutCardUser;
        public byte cbOutCardData;
    }
}
