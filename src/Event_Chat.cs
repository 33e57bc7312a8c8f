// MessageLogic.event_Chat: a chat broadcast (type1 3: type2 1 expression, 3 quick phrase; effID = index).
public delegate void Event_Chat(int type1, int type2, byte siteId, int effID, string msg);
