// Stand-in for NGUI: EventDelegate, a callback kept in a widget's handler list and executed on change.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        if (callback != null)
        {
            callback();
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate del in list)
        {
            if (del.callback == callback)
            {
                return del;
            }
        }
        EventDelegate ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        // NGUI skips null entries and logs a callback's exception; here either one throws out of
        // the loop and the remaining callbacks do not run.
        for (int i = 0; i < list.Count; i++)
        {
            list[i].Execute();
        }
    }
}
