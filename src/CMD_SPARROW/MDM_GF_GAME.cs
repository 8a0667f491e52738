/*
 * Protocol of the table server (CMD_SPARROW): sub-commands the client sends in play.
 */
namespace CMD_SPARROW
{
    public enum MDM_GF_GAME : ushort
    {
        SUB_C_OUT_CARD = 1,
        SUB_C_OPERATE_CARD = 2,
        SUB_C_TRUSTEE = 3
    }
}
