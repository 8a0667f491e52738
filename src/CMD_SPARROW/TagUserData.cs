/*
 * Protocol of the table server (CMD_SPARROW): one seated user as the kernel keeps it (93 bytes).
 * Layout shared with stubs/native/ClientKernel3D.c, whose GetNickName points at szNickName.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct TagUserData
    {
        public UInt32 dwUserID;
        public UInt16 wFaceID;
        public byte cbGender;       //1 男 2 女
        public byte cbMemberOrder;
        public byte cbUserStatus;   //3 准备
        public UInt32 dwLevelScore;
        public Int64 lScore;
        public Int64 lGameGold;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szNickName;
    }
}
