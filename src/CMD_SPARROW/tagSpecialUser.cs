/*
 * Protocol of the table server (CMD_SPARROW): the hand props of one seat (ring, tattoo, nail).
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tagSpecialUser
    {
        public UInt32 dwGameID;     //0 无道具
        public byte cbRingStyle;
        public byte cbWenShenStyle;
        public byte cbZhiJiaStyle;
    }
}
