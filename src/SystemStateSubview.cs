using UnityEngine;

/// <summary>
/// The part of the frame beside the header.
/// </summary>
public class SystemStateSubview : MonoBehaviour
{
}
