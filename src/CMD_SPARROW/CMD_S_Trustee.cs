/*
 * Protocol of the table server (CMD_SPARROW): SUB_S_TRUSTEE, a seat's trustee (auto-play) state.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_Trustee
    {
        [MarshalAs(UnmanagedType.U1)]
        public bool bTrustee;
        public UInt16 wChairID;
    }
}
