// MessageLogic.event_ValueChange: game setting id (1 effects, 2 music, 3 click discard, 4 shot) and its value.
public delegate void Event_ValueChange(int id, bool val);
