using System;
using UnityEngine;

/// <summary>
/// Base of a set of UI references kept once for the desktop and once for the mobile layout.
/// </summary>
public class PlatformFunctionShare
{
    public GameObject root;
    public bool mobile;

    /// <summary>
    /// Pairs the same-named references of the two sets.
    /// </summary>
    public void Match(PlatformFunctionShare a, PlatformFunctionShare b)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Shows this set only on its own platform.
    /// </summary>
    public void SetActive()
    {
        throw new NotImplementedException();
    }
}
