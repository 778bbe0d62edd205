using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The protection type switch of a hazardous-area sheet; pressing a button rebuilds the checklist
/// for that type. The chosen type's button is not interactable.
/// </summary>
public class BuilderHASwitch : MonoBehaviour
{
    public Action<CheckSheetScriptable.SwitchValue> onButtonPress = (value) => { };

    /// <summary>
    /// The chosen type's enum name, e.g. "ex_I".
    /// </summary>
    public string currentValue = CheckSheetScriptable.SwitchValue.ex_I.ToString();

    [SerializeField] private Button ex_I;
    [SerializeField] private Button ex_ID;
    [SerializeField] private Button ex_NL;

    void Awake()
    {
        ex_I.onClick.AddListener(() => ButtonClick(nameof(ex_I)));
        ex_ID.onClick.AddListener(() => ButtonClick(nameof(ex_ID)));
        ex_NL.onClick.AddListener(() => ButtonClick(nameof(ex_NL)));
        ShowCurrent();
    }

    /// <summary>
    /// Selects the type with that enum name, as a press of its button would.
    /// </summary>
    public void ButtonClick(string value)
    {
        var switchValue = (CheckSheetScriptable.SwitchValue)Enum.Parse(typeof(CheckSheetScriptable.SwitchValue), value);
        currentValue = switchValue.ToString();
        ShowCurrent();
        onButtonPress(switchValue);
    }

    private void ShowCurrent()
    {
        ex_I.interactable = currentValue != nameof(ex_I);
        ex_ID.interactable = currentValue != nameof(ex_ID);
        ex_NL.interactable = currentValue != nameof(ex_NL);
    }
}
