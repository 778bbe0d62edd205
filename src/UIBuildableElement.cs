using TMPro;
using UnityEngine;

/// <summary>
/// One descriptor field of a check sheet: its label and the input that holds its value as text.
/// </summary>
public class UIBuildableElement : MonoBehaviour
{
    public PropertyDescriptor property;
    public TMP_Text label;
    public TMP_InputField inputField;

    /// <summary>
    /// Shows the descriptor's label and the value; a null value leaves the input empty. A date
    /// shows as the short date that the field is read back from.
    /// </summary>
    public void Set(PropertyDescriptor descriptor, string value)
    {
        property = descriptor;
        label.text = descriptor.HumanReadableName;
        if (descriptor.InputType == CheckSheetScriptable.InputType.Date && !string.IsNullOrEmpty(value))
        {
            value = Util.ParseOffsetDate(value).DateTime.ToShortDateString();
        }
        inputField.text = value ?? "";
    }
}
