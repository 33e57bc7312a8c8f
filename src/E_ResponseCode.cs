// 4_1 ret byte.
public enum E_ResponseCode
{
    /// <summary>
    /// Explicit numbers fix each member's value regardless of declaration order.
    /// </summary>
    ResponseCode_Succeed = 0,
    ResponseCode_ServerInHourClose = 1,
}
