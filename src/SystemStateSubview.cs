using UnityEngine;

/// <summary>
/// The part of the frame that shows the current position.
/// </summary>
public class SystemStateSubview : MonoBehaviour
{
}
