// MessageLogic.event_Desk codes, apart from the 2/3 that Desk.event_Desk raises (Desk.Update_deskPlayer).
public enum Desk_Event
{
    Event_Init = 10,
    Event_Destroy,
    Event_Replay_Destroy,
    Event_GetDeskDataOK,
    Event_ReturnRoom,
    Event_Time,
}
