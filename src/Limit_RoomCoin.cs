/// <summary>
/// A room's balance bound for one coin type; Room treats 0 as no bound on that side and skips
/// entries where both are 0.
/// </summary>
public class Limit_RoomCoin
{
    public byte type;
    public int limitMin;
    public int limitMax;
}
