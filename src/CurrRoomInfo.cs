/// <summary>
/// Record of the player's current room; Room.GetCurrRoomType looks its roomIndex up, and roomIndex
/// starts at -1.
/// </summary>
public class CurrRoomInfo
{
    public int roomIndex = -1;
    public string roomName;
    
    public byte matchType;
    public int bsIndex;
    public int matchId;
    public byte coinType;
    public byte MJPlayType;
    public int diJin;
    public byte IsInMatch;
    public byte gameType;
}
