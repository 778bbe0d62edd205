using System;
using UnityEngine;

/// <summary>
/// Tabs that show one named sub-view at a time.
/// </summary>
public class SubViewInsetTarget : MonoBehaviour
{
    public void OnTargetSelected(string target)
    {
        throw new NotImplementedException();
    }
}
