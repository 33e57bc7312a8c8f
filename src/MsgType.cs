// 3_10 type1 of a tool throw; UIChat accepts only (3,4) (UIChat.SendTool).
public enum MsgType
{
    Send_Buy_Tool_Message__None = 3,
}
