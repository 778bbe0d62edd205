using System;
using UnityEngine;

/// <summary>
/// The calibration form's test gear and visual inspection section.
/// </summary>
public class UITestGearSelector : MonoBehaviour
{
    /// <summary>
    /// What is chosen on the section now.
    /// </summary>
    public TestGearSelection DataObject => throw new NotImplementedException();
}
