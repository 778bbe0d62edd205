using UnityEngine;

/// <summary>
/// The help popup that the toolbar holds; nothing calls it.
/// </summary>
public class PopupPanel : MonoBehaviour
{
}
