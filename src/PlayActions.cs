namespace AssemblyCSharp
{
    // SendMsg_3_1 desk actions of CameraAni; 2 is the leave-desk action (ClientMsg.MSG_RETURN_ROOM).
    public enum PlayActions
    {
        ENTER = 1,
        ENTERTABLE = 3,
        ENTERTABLE_FLAG = 4,
        INTABLE_COMLIST = 5,
    }
}
