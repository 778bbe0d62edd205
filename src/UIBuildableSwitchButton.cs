using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Pass / Fail / N/A choice of a check sheet row, read and written as that text. At most one
/// is on; none gives an empty text.
/// </summary>
public class UIBuildableSwitchButton : MonoBehaviour
{
    public const string Pass = "Pass", Fail = "Fail", NotApplicable = "N/A";

    [SerializeField] private Toggle pass;
    [SerializeField] private Toggle fail;
    [SerializeField] private Toggle notApplicable;
    [SerializeField] private ToggleGroup group;

    void Awake()
    {
        group.allowSwitchOff = true;
        pass.group = fail.group = notApplicable.group = group;
    }

    public void SetValue(string value)
    {
        pass.isOn = value == Pass;
        fail.isOn = value == Fail;
        notApplicable.isOn = value == NotApplicable;
    }

    public string GetValue()
    {
        return pass.isOn ? Pass : fail.isOn ? Fail : notApplicable.isOn ? NotApplicable : "";
    }
}
