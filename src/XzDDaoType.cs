// 4_16 opt1: 1 somebody won, 3 荒庄 (GameMsg.DealMsg_4_16).
public enum XzDDaoType
{
    XZDD_LosePut = 1,
    XZDD_LoseShow = 2,
    XZDD_LoseExpose = 3,
}
