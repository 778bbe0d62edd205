/*
 * Inspector-editable asset that maps each connection status to a display text and colour, using
 * Odin's serialized base so the dictionary can be stored in the asset.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConnectionStatusTypes : SerializedScriptableObject
{
    [System.Serializable]
    public class ConnectionStatusDetail
    {
        public string textDescriptor;
        public Color statusColor;
    }

    public enum ConnectionStatus
    {
        disconnected, failed, attemptingConnection, connected
    }

    [SerializeField]
    private Dictionary<ConnectionStatus, ConnectionStatusDetail> connectionDetailByStatus;

    public ConnectionStatusDetail GetStatusDetail(ConnectionStatus status)
    {
        // Indexer lookup throws KeyNotFoundException when a status has no entry in the asset.
        return connectionDetailByStatus[status];
    }
}
