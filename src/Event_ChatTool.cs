// MessageLogic.event_chat_tool: a tool thrown from sendSiteId at toSiteId (type1 3, type2 4).
public delegate void Event_ChatTool(int type1, int type2, int toolId, int sendSiteId, int toSiteId);
