// Stand-in for the Bugly crash reporter (BuglyAgent): a report becomes one log line.
using UnityEngine;

public static class BuglyAgent
{
    public static void ReportException(string name, string message, string stackTrace)
    {
        Debug.Log("BuglyAgent.ReportException " + name + ": " + message + " | " + stackTrace);
    }
}
