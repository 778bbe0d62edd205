using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A set of buttons of which one is chosen; the choice is read as text, the name of the toggle
/// that is on.
/// </summary>
public class UIRadioGroup : MonoBehaviour
{
    public string currentValue => GetComponentsInChildren<Toggle>(true).FirstOrDefault(t => t.isOn)?.name;

    /// <summary>
    /// Turns on the option of that name, or the first one for an unknown name.
    /// </summary>
    public void Set(string value)
    {
        Toggle[] options = GetComponentsInChildren<Toggle>(true);
        Toggle chosen = options.FirstOrDefault(t => t.name == value) ?? options.FirstOrDefault();
        foreach (Toggle option in options)
        {
            option.SetIsOnWithoutNotify(option == chosen);
        }
    }
}
