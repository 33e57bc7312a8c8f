// SendMsg_3_1 desk actions, passed uncast to its byte slot.
public static class ClientMsg
{
    public const byte MSG_SIT_ANY = 1;
    public const byte MSG_RETURN_ROOM = 2;
    public const byte MSG_SIT_OTHERANY_BUT_NOTOBONLY = 6;
}
