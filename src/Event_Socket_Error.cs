/// <summary>
/// Handler signature that receives the clientSocket involved and an error text.
/// </summary>
public delegate void Event_Socket_Error(clientSocket socket, string error);
