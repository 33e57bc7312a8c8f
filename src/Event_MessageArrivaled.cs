/// <summary>
/// Handler signature that receives one MessageDate value.
/// </summary>
public delegate void Event_MessageArrivaled(MessageDate msg);
