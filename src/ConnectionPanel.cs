using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// The panel exposes the TCP server to the inspector and other scripts.
/// </summary>
public class ConnectionPanel : UIPanel
{
    public UnityTCPServer TCPServer;

}
