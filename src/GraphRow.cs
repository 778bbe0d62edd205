using UnityEngine;

/// <summary>
/// Base of the test point rows of the calibration graph.
/// </summary>
public abstract class GraphRow : MonoBehaviour
{
    /// <summary>
    /// Rescores the row's readings against the maximum permissible error.
    /// </summary>
    public virtual void QueryMaxError() { }
}
