using System;
using UnityEngine.UI;

/// <summary>
/// The digital switch calibration form.
/// </summary>
public class DigitalSwitchView : EquipmentView
{
    public Toggle hmi;
    public UIRadioGroup normalRadio;
    public UIRadioGroup failRadio;

    /// <summary>
    /// Fills the form from a stored digital switch calibration.
    /// </summary>
    public void Set(DigitalSwitchCalibrationDataObject calibration)
    {
        throw new NotImplementedException();
    }
}
