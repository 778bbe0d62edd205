using System;
using TMPro;
using UnityEngine;

/// <summary>
/// An editable number cell of a graph row.
/// </summary>
public class GraphPiece : MonoBehaviour
{
    public TMP_InputField value;

    /// <summary>
    /// The cell's text as a number.
    /// </summary>
    public float parsed => throw new NotImplementedException();

    public void Set(float v)
    {
        throw new NotImplementedException();
    }
}
