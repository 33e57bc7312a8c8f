// 2 = 二人麻将, as the literal at DachuPai.cs:60.
public enum GameMJPlayType
{
    playMj_2 = 2,
}
