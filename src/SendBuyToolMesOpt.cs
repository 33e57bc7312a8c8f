// 3_10 type2 of a tool throw (see MsgType).
public enum SendBuyToolMesOpt
{
    SEND_BUY_TOOL_MES_OPT__ALL_SEND_BUY_TOOL_REQ = 4,
}
