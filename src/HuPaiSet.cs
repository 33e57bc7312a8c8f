// 胡牌表现 setting, cast from PlayerPrefs (GameRun.cs:1905); no member is named in the code.
public enum HuPaiSet
{
}
