/*
 * Protocol of the table server (CMD_SPARROW): the action mask bits (cbActionMask, cbOperateCode).
 */
namespace CMD_SPARROW
{
    public enum EU_WIK_TYPE : byte
    {
        wIK_NULL = 0,
        wIK_PENG = 8,
        wIK_GANG = 16,
        wIK_CHI_HU = 64,
        wIK_ZI_MO = 128
    }
}
