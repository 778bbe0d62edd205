using TMPro;
using UnityEngine;

/// <summary>
/// An editable number cell of a graph row.
/// </summary>
public class GraphPiece : MonoBehaviour
{
    public TMP_InputField value;

    /// <summary>
    /// The cell's text as a number; blank or non-numeric text gives 0.
    /// </summary>
    public float parsed => float.TryParse(value.text, out float v) ? v : 0;

    public void Set(float v)
    {
        value.text = v.ToString("N2");
    }
}
