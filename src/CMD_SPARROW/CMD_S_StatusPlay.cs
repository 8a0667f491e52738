/*
 * Protocol of the table server (CMD_SPARROW): the scene of a hand in play (GS_PLAYING), for a reconnect.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    /// <summary>
    /// Pack = 1 leaves no padding, so the size is the plain sum of the fields: 16 bytes of scalars,
    /// then the arrays, 402 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_S_StatusPlay
    {
        public UInt16 wBankerUser;
        public UInt16 wCurrentUser;
        public UInt16 wOutCardUser;
        public byte cbOutCardData;
        public byte cbLeftCardCount;
        public Int32 lSiceCount;
        public Int32 lGameTaxBase;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt16[] wWinOrder;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cbChooseMask;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
        public byte[] cbCardData;
        /// <summary>
        /// 4 × 60 = 240 bytes, 60 slots for each chair.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 * 60)]
        public byte[] cbDiscardCard;    //每个椅子60张
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cbWeaveCount;
        /// <summary>
        /// 16 items, four per chair; each CMD_WeaveItem packs to 5 bytes (three bytes and a
        /// UInt16), so 80 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 * 4)]
        public CMD_WeaveItem[] WeaveItemArray;  //每个椅子4组
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cbChiHuCard;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cbChiHuProvider;  //4 以上: 没有
        /// <summary>
        /// Four tagSpecialUser of 7 packed bytes each, the last 28 bytes of the layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public tagSpecialUser[] SpecialUserArray;
    }
}
