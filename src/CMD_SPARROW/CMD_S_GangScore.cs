/*
 * Protocol of the table server (CMD_SPARROW): SUB_S_GANG_SCORE, the kong scores per chair.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_GangScore
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Int32[] lGangScore;
        public byte cbXiaYu;        //1 下雨
    }
}
