// 玩法 (GameSDK.GetGamePlay, FriendRoomItem.PlayType).
public enum PlayType
{
    YiJiaoLaiYou = 4,
    Bandlai = 5,
    WuLai = 6,
}
