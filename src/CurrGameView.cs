/// <summary>
/// Enumerates three views with fixed values: Login 0, Hall 1, Game 2.
/// </summary>
public enum CurrGameView
{
    Login = 0,
    Hall,
    Game,
}
