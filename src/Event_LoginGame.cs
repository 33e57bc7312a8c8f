// MessageLogic.event_LoginGame: ret 1 = logged in (p = Desk.Me); otherwise the failure code and null.
public delegate void Event_LoginGame(int ret, Player p);
