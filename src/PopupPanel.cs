using UnityEngine;

/// <summary>
/// The help popup that the toolbar holds; nothing calls it yet.
/// </summary>
public class PopupPanel : MonoBehaviour
{
}
