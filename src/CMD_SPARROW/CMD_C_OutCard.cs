/*
 * Protocol of the table server (CMD_SPARROW): SUB_C_OUT_CARD, the tile one wants to discard.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_C_OutCard
    {
        public byte cbCardData;
    }
}
