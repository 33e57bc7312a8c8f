// Desk.event_Desk (2 full, 3 not full) and MessageLogic.event_Desk (Desk_Event).
public delegate void Event_Desk(int type, string desc);
