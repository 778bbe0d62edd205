using System;
using UnityEngine;

/// <summary>
/// Picks the engineering unit of a range (mA, bar, %...).
/// </summary>
public class UIUnitPicker : MonoBehaviour
{
    /// <summary>
    /// The unit chosen, as text.
    /// </summary>
    public string UnitValue => throw new NotImplementedException();
}
