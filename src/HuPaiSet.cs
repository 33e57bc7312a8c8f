// 胡牌表现 setting, cast from PlayerPrefs (GameRun.ApplyGameSetting); no member is named in the code.
public enum HuPaiSet
{
}
