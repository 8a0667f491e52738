/*
 * Protocol of the table server (CMD_SPARROW): SUB_C_TRUSTEE, turning one's trustee on or off.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_C_Trustee
    {
        [MarshalAs(UnmanagedType.U1)]
        public bool bTrustee;
        public UInt16 wChairID;
    }
}
