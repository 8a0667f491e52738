/*
 * Protocol of the table server (CMD_SPARROW): SUB_S_OPERATE_RESULT, a peng or kong made.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_OperateResult
    {
        public UInt16 wOperateUser;
        public UInt16 wProvideUser;
        public byte cbOperateCode;  //8 碰 16 杠
        public byte cbOperateCard;
    }
}
