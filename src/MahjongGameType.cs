// 2 = the two-player layout (MJPlayType == 2, as in DeskPai).
public enum MahjongGameType
{
    EM_LIAN_LIAN_KAN = 2,
}
