/*
 * Protocol of the table server (CMD_SPARROW): one peng or kong laid out (in the playing scene).
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_WeaveItem
    {
        public byte cbWeaveKind;    //GameLogic.MaJhongWik
        public byte cbCenterCard;
        public byte cbPublicCard;   //0 暗杠
        public UInt16 wProvideUser;
    }
}
