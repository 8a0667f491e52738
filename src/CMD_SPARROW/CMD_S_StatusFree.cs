/*
 * Protocol of the table server (CMD_SPARROW): the scene of an idle table (GS_FREE).
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_StatusFree
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Int32[] nSecond;     //准备倒计时
    }
}
