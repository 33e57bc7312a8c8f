// 3_10 type: 3 = quick chat (UIChat.cs:184-196).
public enum ChatType
{
    equickchat = 3,
}
