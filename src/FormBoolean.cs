/*
 * Form item whose value lives in a Unity Toggle: the bool accessors read and write isOn, while the
 * other getters return fixed defaults.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FormBoolean : FormItem
{
    public Toggle toggle;
    public override bool GetBoolValue() => toggle.isOn;

    public override int GetIntValue()
    {
        return 0;
    }

    public override Tuple<Vector2, string> GetRangeValue()
    {
        return null;
    }

    public override string GetStringValue()
    {
        return null;
    }

    public override void Set(FormMakeupItem item)
    {
        base.Set(item);
    }

    public override void SetValue(string value)
    {
        Debug.Log(value);
        // Only the exact, case-sensitive text "True" turns the toggle on; null or any other
        // string, including "true", turns it off.
        SetValue(value != null && value.Equals("True"));
    }

    public override void SetValue(Vector2 range, string rangeValue)
    {
    }

    public override void SetValue(bool value)
    {
        toggle.isOn = value;
    }
}
