// Stand-in for the YunVa IM voice SDK (YunvaIM): the protocol's response and notify records.
namespace Com.Yunva.Im.Sdk.Protocol
{
    public enum ProtocolEnum
    {
        IM_NET_STATE_NOTIFY,
        IM_RECONNECTION_NOTIFY,
        IM_CHANNEL_MESSAGE_NOTIFY
    }

    public enum ImNetState
    {
        NETOFF,
        NETON
    }

    public static class MessageType
    {
        public const int NORMAL_TYPE = 0;
    }

    public class ImThirdLoginResp
    {
        public int result;
        public string msg;
        public string thirdUserId;
    }

    public class ImChannelLoginResp
    {
    }

    public class ImChannelMotifyResp
    {
        public int result;
    }

    public class ImChannelSendMsgResp
    {
        public int result;
        public string url;
        public int voiceDurationTime;
    }

    public class ImDownLoadFileResp
    {
        public int result;
    }

    public class ImRecordStopResp
    {
        public string strfilepath;
        public uint time;
    }

    public class ImRecordFinishPlayResp
    {
        public int result;
        public string ext;
        public string describe;
    }

    public class ImNetStateNotify
    {
        public ImNetState netState;
    }

    public class ImReconnectionNotify
    {
    }

    public class ImChannelMessageNotify
    {
        public int userId;
        public string nickname;
        public int messageType;
        public string messageBody;
        public int voiceDuration;
        public string attach;
        public string wildcard;
        public string channel;
        public string ext1;
        public string ext2;
        public int shield;
    }
}
