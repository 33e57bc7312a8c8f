// Desk.event_DeskPlayerChangeInfo (Player change codes) and MessageLogic's (MJ_PlayerState).
public delegate void Event_Player_Change(Player p, int type);
