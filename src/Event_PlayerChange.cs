// Player.event_PlayerChange: a field of the player changed (type = change code, old and new value).
public delegate void Event_PlayerChange(Player p, int type, long ovalue, long nvalue, string nick);
