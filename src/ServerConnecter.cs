/*
 * Tries a list of login server addresses on a background thread and lets a Unity coroutine wait
 * for the result with a timeout. Connect starts the thread once per instance, and Start walks the
 * ip and port lists in step until one address connects. WaitConnect aborts the thread if
 * MessageLogic.ConnOutTime seconds pass first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class ServerConnecter
{
    private List<string> loginIps;
    private List<int> loginPorts;

    private const int SOCKETSERVER_KEY_LOGIN = 1;

    public bool isConnectFinish { get; private set; }
    public string connectedIP { get; private set; }
    public int connectedPort { get; private set; }

    private Thread thread;

    public ServerConnecter(List<string> ipList, List<int> portList)
    {
        loginIps = ipList;
        loginPorts = portList;
    }

    private void SetConnect(string IP, int port, int Index)
    {
        try
        {
            // Records the address before trying it, so connectedIP holds the last address
            // attempted even when that attempt failed; exceptions from the attempt are swallowed.
            connectedIP = IP;
            connectedPort = port;
            MessageManage.ConnectServer(IP, port, Index);
        }
        catch (System.Exception)
        {
        }
    }

    public void Connect()
    {
        if (thread == null)
        {
            thread = new Thread(Start);
            thread.Start();
        }
    }

    public void Stop()
    {
        if (thread != null)
        {
            try
            {
                thread.Abort();
            }
            catch(System.Exception)
            {
            }
        }
    }

    private void Start()
    {
        isConnectFinish = false;

        int i = 0;
        // loginPorts must be at least as long as loginIps. If a connection already exists, no
        // address is tried.
        while (!MessageManage.IsConnected && i < loginIps.Count)
        {
            SetConnect(loginIps[i], loginPorts[i], SOCKETSERVER_KEY_LOGIN);
            i++;
            if (MessageManage.IsConnected)
                break;
        }

        isConnectFinish = true;        
    }

    public IEnumerator WaitConnect()
    {
        float time = 0.0f;
        while (!isConnectFinish)
        {
            time += Time.deltaTime;
            if (time > MessageLogic.ConnOutTime)
            {
                Stop();
                break;
            }
            yield return null;
        }
        // Set to true even after a timeout, so callers have to check MessageManage.IsConnected to
        // know whether the connection succeeded.
        isConnectFinish = true;
    }
}
