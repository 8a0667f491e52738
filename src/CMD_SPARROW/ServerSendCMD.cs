/*
 * A game message held back while a reconnect scene is rebuilt (OpenInterface.cmds). Entries are
 * numbered as they arrive, so the sort after each replay keeps them in arrival order.
 */
using System;

namespace CMD_SPARROW
{
    public class ServerSendCMD : IComparable<ServerSendCMD>
    {
        private static int arrivals;
        public readonly int index = arrivals++;

        public CMD_Command cm;
        public IntPtr point;
        public UInt16 wDataSize;

        public int CompareTo(ServerSendCMD other)
        {
            return index.CompareTo(other.index);
        }
    }
}
