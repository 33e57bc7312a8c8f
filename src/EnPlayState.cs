// MessageLogic.m_LoginState; 0 until a game starts.
public enum EnPlayState
{
    EM_GAMING = 1,
}
