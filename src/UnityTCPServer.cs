using UnityEngine;

/// <summary>
/// The connection panel's local server.
/// </summary>
public class UnityTCPServer : MonoBehaviour
{
}
