/*
 * Holds the subview and system state for the context framing window. ContextOptions uses
 * systemState to set the modal title.
 */
using UnityEngine;

public class ContextFramingWindow : MonoBehaviour
{
    [SerializeField] public SystemStateSubview subview;
    [SerializeField] public SystemState systemState;
}
