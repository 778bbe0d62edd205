using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// The connection panel's local server: listens on the port for one TCP client and keeps the
/// connection's status. Port 0: it does not listen.
/// </summary>
public class UnityTCPServer : MonoBehaviour
{
    public int port;
    public ConnectionStatusTypes.ConnectionStatus status;

    private TcpListener listener;
    private TcpClient client;
    private readonly byte[] received = new byte[1024];

    void Start()
    {
        if (port == 0)
        {
            return;
        }
        try
        {
            listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            status = ConnectionStatusTypes.ConnectionStatus.attemptingConnection;
        }
        catch (Exception e)
        {
            Debug.LogWarning("TCP port " + port + " cannot be opened: " + e.Message);
            listener = null;
            status = ConnectionStatusTypes.ConnectionStatus.failed;
        }
    }

    /// <summary>
    /// Takes a waiting client while none is connected; a client that has gone frees the place.
    /// </summary>
    void Update()
    {
        if (listener == null)
        {
            return;
        }
        if (client == null && listener.Pending())
        {
            client = listener.AcceptTcpClient();
            status = ConnectionStatusTypes.ConnectionStatus.connected;
        }
        else if (client != null && Closed())
        {
            client.Close();
            client = null;
            status = ConnectionStatusTypes.ConnectionStatus.attemptingConnection;
        }
    }

    /// <summary>
    /// A client that has closed leaves its socket readable with nothing to read; what it sends is
    /// read and not used.
    /// </summary>
    private bool Closed()
    {
        try
        {
            return client.Client.Poll(0, SelectMode.SelectRead) && client.Client.Receive(received) == 0;
        }
        catch (SocketException)
        {
            return true;
        }
    }

    void OnDestroy()
    {
        client?.Close();
        listener?.Stop();
    }
}
