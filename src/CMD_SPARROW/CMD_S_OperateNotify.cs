/*
 * Protocol of the table server (CMD_SPARROW): SUB_S_OPERATE_NOTIFY, the claims offered to oneself.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_OperateNotify
    {
        public UInt16 wResumeUser;
        public byte cbActionMask;
        public byte cbActionCard;
    }
}
