// 2 = 二人麻将, the two-player layout.
public enum GameMJPlayType
{
    playMj_2 = 2,
}
