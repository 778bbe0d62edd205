using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One choice of a family of radio buttons or check boxes, shown and clicked as a toggle. A
/// click on a radio picks it over the others of its family; a click on a check box turns it on
/// or off.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class PrintStickerRadio : MonoBehaviour
{
    /// <summary>
    /// Raised on a click of any radio.
    /// </summary>
    public static event Action<PrintStickerRadio> RadioClickEvent;

    public string familyID;
    public string Value;
    public bool checkBox;

    Toggle toggle => GetComponent<Toggle>();

    public bool Selected => toggle.isOn;

    protected virtual bool IsCheckBox => checkBox;

    void Awake()
    {
        toggle.onValueChanged.AddListener(OnToggle);
    }

    void OnToggle(bool on)
    {
        if (!IsCheckBox)
        {
            GetComponentInParent<PrintStickerRadioFamily>().SetSelectedValue(Value);
        }
        OnClicked();
        RadioClickEvent?.Invoke(this);
    }

    protected virtual void OnClicked()
    {
    }

    public void Select(bool select)
    {
        toggle.SetIsOnWithoutNotify(select);
    }
}
