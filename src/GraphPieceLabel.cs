using System;
using TMPro;
using UnityEngine;

/// <summary>
/// A computed cell of a graph row (error, pass or fail, simulated state).
/// </summary>
public class GraphPieceLabel : MonoBehaviour
{
    public TMP_Text value;

    public float parsed => throw new NotImplementedException();

    public void Set(float v)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Shows a stored pass result as "Pass" or "Fail".
    /// </summary>
    public void Set(bool pass)
    {
        throw new NotImplementedException();
    }

    public void Set(string text)
    {
        throw new NotImplementedException();
    }
}
