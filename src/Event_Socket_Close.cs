/// <summary>
/// Handler signature that receives a single int close code.
/// </summary>
public delegate void Event_Socket_Close(int code);
