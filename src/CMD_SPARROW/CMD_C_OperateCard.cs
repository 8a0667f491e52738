/*
 * Protocol of the table server (CMD_SPARROW): SUB_C_OPERATE_CARD, a pass (0), peng, kong or hu.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_C_OperateCard
    {
        public byte cbOperateCode;
        public byte cbOperateCard;
    }
}
