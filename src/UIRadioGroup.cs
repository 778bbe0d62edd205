using System;
using UnityEngine;

/// <summary>
/// A set of buttons of which one is chosen; the choice is read as text.
/// </summary>
public class UIRadioGroup : MonoBehaviour
{
    public string currentValue => throw new NotImplementedException();
}
