// 2 = the two-player layout (MJPlayType == 2, GameRun.cs:631).
public enum MahjongGameType
{
    EM_LIAN_LIAN_KAN = 2,
}
