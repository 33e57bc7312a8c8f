// MessageLogic.event_ClickChuPai / event_ChangeHuPaiShot: a setting switched on or off.
public delegate void Event_CheckChange(bool isCheck);
