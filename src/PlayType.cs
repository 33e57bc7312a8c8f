// 玩法 (GameSDK.cs:515-517, FriendRoomItem.cs:62-75).
public enum PlayType
{
    YiJiaoLaiYou = 4,
    Bandlai = 5,
    WuLai = 6,
}
