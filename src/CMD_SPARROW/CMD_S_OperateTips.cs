/*
 * Protocol of the table server (CMD_SPARROW): SUB_S_OPERATE_TIPS, show or clear the claimable card.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_OperateTips
    {
        [MarshalAs(UnmanagedType.U1)]
        public bool bShow;
        public byte cbActionCard;
    }
}
