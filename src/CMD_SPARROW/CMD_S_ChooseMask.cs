/*
 * Protocol of the table server (CMD_SPARROW): SUB_S_CHOOSEMASK, every chair's missing suit (ding que).
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_ChooseMask
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cbChooseMask;
        public byte cbUserAction;   //庄家的动作
    }
}
