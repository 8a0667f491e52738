/*
 * A join or leave that waits in GameLogic.updatePlayerKV until its seat can change.
 */
using System;

namespace CMD_SPARROW
{
    public class UpdateUserState
    {
        public int index;
        public bool isEnter;
        public int viewID;
        public UInt16 wChairID;
        public string name;
        public UInt16 level;
        public TagUserData userEnter;
    }
}
