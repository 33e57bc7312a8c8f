// MessageLogic.event_RollChat: a chat broadcast for the scrolling text (type1 or type2 1).
public delegate void Event_RollChat(int type1, int type2, byte range, string msg);
