/*
 * Protocol of the table server (CMD_SPARROW): SUB_S_CHI_HU, a win (self-drawn when winner = provider).
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_ChiHu
    {
        public UInt16 wChiHuUser;
        public UInt16 wProviderUser;
        public byte cbChiHuCard;
        public Int32 lGameScore;
    }
}
