using System;
using UnityEngine;

/// <summary>
/// The Pass / Fail / N/A choice of a check sheet row, read and written as that text.
/// </summary>
public class UIBuildableSwitchButton : MonoBehaviour
{
    public void SetValue(string value)
    {
        throw new NotImplementedException();
    }

    public string GetValue()
    {
        throw new NotImplementedException();
    }
}
