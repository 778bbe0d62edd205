using UnityEngine;

/// <summary>
/// The part of the frame beside the header; nothing reads it beyond its place in the frame.
/// </summary>
public class SystemStateSubview : MonoBehaviour
{
}
