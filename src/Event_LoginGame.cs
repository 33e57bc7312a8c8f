// MessageLogic.event_LoginGame: ret 1 = logged in (p = Desk.Me); 0 and null = failed.
public delegate void Event_LoginGame(int ret, Player p);
