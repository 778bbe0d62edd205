using TMPro;
using UnityEngine;

/// <summary>
/// A computed cell of a graph row (error, pass or fail, simulated state).
/// </summary>
public class GraphPieceLabel : MonoBehaviour
{
    public TMP_Text value;

    public float parsed => float.TryParse(value.text, out float v) ? v : 0;

    public void Set(float v)
    {
        value.text = v.ToString("N2");
    }

    /// <summary>
    /// Shows a stored pass result as "Pass" or "Fail".
    /// </summary>
    public void Set(bool pass)
    {
        value.text = pass ? "Pass" : "Fail";
    }

    public void Set(string text)
    {
        value.text = text;
    }
}
