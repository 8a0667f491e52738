/*
 * Protocol of the table server (CMD_SPARROW): SUB_C_DINGQUE, one's own missing suit.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_C_ChooseMask
    {
        public UInt16 wChooseUser;
        public byte cbChooseMask;
    }
}
