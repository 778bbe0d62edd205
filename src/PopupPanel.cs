using UnityEngine;

/// <summary>
/// Shows a panel's help popup.
/// </summary>
public class PopupPanel : MonoBehaviour
{
}
