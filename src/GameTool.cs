// 道具 id: the N of the card's ItemN (UIPlayerInfoCard.Init, OnClickTools).
public enum GameTool
{
    CHICKEN = 1,
    BOMB,
    WATER,
    FLOWER,
    TOMATO,
    HAND,
    CHEER,
}
