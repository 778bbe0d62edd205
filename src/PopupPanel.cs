using UnityEngine;

/// <summary>
/// The help popup that the toolbar holds.
/// </summary>
public class PopupPanel : MonoBehaviour
{
}
