// MessageLogic.event_SetSound: type is a GameMusicType.
public delegate void Event_SetSound(int type, bool onOff, float value);
