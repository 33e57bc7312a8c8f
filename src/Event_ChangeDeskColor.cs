// MessageLogic.event_ChangeDeskColor: type 1 = table cloth, other = tile back; index 0..3.
public delegate void Event_ChangeDeskColor(byte type, int index);
