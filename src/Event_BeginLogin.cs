// MessageLogic.event_BeginLogin: a login has started.
public delegate void Event_BeginLogin();
