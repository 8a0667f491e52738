/*
 * Protocol of the table server (CMD_SPARROW): sub-commands the client sends about itself.
 */
namespace CMD_SPARROW
{
    public enum EU_USER_SUB : ushort
    {
        SUB_C_START = 4,    //客户端启动完成
        SUB_C_DINGQUE = 5
    }
}
