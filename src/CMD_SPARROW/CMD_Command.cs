/*
 * Protocol of the table server (CMD_SPARROW): the header of a game message, handed by value to the
 * kernel's message callback. Layout shared with stubs/native/ClientKernel3D.c.
 */
using System;
using System.Runtime.InteropServices;

namespace CMD_SPARROW
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_Command
    {
        public UInt16 wMainCmdID;
        public UInt16 wSubCmdID;
    }
}
