// 3_10 type: 3 = quick chat (see UIChat.ChatMsg).
public enum ChatType
{
    equickchat = 3,
}
