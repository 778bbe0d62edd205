using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Picks the engineering unit of a range (mA, bar, %...).
/// </summary>
public class UIUnitPicker : MonoBehaviour
{
    public TMP_Dropdown unit;
    [SerializeField] private List<string> units = new List<string> { "mA", "V", "%", "bar", "mbar", "kPa", "psi", "degC", "m", "m3/h" };

    void Awake()
    {
        unit.AddOptions(units);
    }

    /// <summary>
    /// The unit chosen, as text.
    /// </summary>
    public string UnitValue => unit.GetStringValue();

    /// <summary>
    /// Chooses the unit, adding it to the list when the list lacks it.
    /// </summary>
    public void Set(string value)
    {
        int index = unit.options.FindIndex(o => o.text == value);
        if (index < 0 && !string.IsNullOrEmpty(value))
        {
            unit.AddOptions(new List<string> { value });
            index = unit.options.Count - 1;
        }
        unit.value = System.Math.Max(0, index);
    }
}
