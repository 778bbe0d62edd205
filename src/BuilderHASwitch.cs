using System;
using UnityEngine;

/// <summary>
/// The protection type switch of a hazardous-area sheet; pressing a button rebuilds the checklist
/// for that type.
/// </summary>
public class BuilderHASwitch : MonoBehaviour
{
    public Action<CheckSheetScriptable.SwitchValue> onButtonPress = (value) => { };

    /// <summary>
    /// The chosen type's enum name, e.g. "ex_I".
    /// </summary>
    public string currentValue = CheckSheetScriptable.SwitchValue.ex_I.ToString();

    /// <summary>
    /// Selects the type with that enum name, as a press of its button would.
    /// </summary>
    public void ButtonClick(string value)
    {
        throw new NotImplementedException();
    }
}
