// 道具 id: the N of the card's ItemN (UIPlayerInfoCard.cs:100-106,182).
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
