/*
 * Protocol of the table server (TCProtocol): the table status the kernel reports with a scene.
 */
namespace TCProtocol
{
    public enum EU_GAME_STATUS : byte
    {
        GS_FREE = 0,
        GS_PLAYING = 100
    }
}
