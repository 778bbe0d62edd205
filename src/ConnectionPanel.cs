using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// The panel exposes the TCP server to the inspector and other scripts.
/// </summary>
public class ConnectionPanel : UIPanel
{
    public UnityTCPServer TCPServer;
    [SerializeField] private ConnectionStatusTypes statusTypes;
    [SerializeField] private TMP_Text status;

    /// <summary>
    /// Shows the server's status in its text and colour.
    /// </summary>
    void Update()
    {
        ConnectionStatusTypes.ConnectionStatusDetail detail = statusTypes.GetStatusDetail(TCPServer.status);
        status.text = detail.textDescriptor;
        status.color = detail.statusColor;
    }
}
