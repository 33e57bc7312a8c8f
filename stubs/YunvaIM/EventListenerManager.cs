// Stand-in for the YunVa IM voice SDK (YunvaIM): the notify dispatcher.
using System.Collections.Generic;
using Com.Yunva.Im.Sdk.Protocol;

namespace YunvaIM
{
    public delegate void EventCallBack(object data);

    public static class EventListenerManager
    {
        private static readonly Dictionary<ProtocolEnum, List<EventCallBack>> listeners = new Dictionary<ProtocolEnum, List<EventCallBack>>();

        public static void AddListener(ProtocolEnum protocol, EventCallBack callback)
        {
            List<EventCallBack> list;
            if (!listeners.TryGetValue(protocol, out list))
            {
                list = new List<EventCallBack>();
                listeners[protocol] = list;
            }
            list.Add(callback);
        }

        public static void RemoveListener(ProtocolEnum protocol, EventCallBack callback)
        {
            List<EventCallBack> list;
            if (listeners.TryGetValue(protocol, out list))
            {
                list.Remove(callback);
            }
        }

        // A notify from the voice service (the host pushes one, e.g. another player's clip).
        public static void Invoke(ProtocolEnum protocol, object data)
        {
            List<EventCallBack> list;
            if (listeners.TryGetValue(protocol, out list))
            {
                foreach (EventCallBack callback in list.ToArray())
                {
                    callback(data);
                }
            }
        }
    }
}
