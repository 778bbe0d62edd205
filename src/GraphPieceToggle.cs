using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A switch state cell of a digital switch row.
/// </summary>
public class GraphPieceToggle : MonoBehaviour
{
    public Toggle toggle;

    public void Set(bool on)
    {
        toggle.isOn = on;
    }
}
