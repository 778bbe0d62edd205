using System;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// The transmitter calibration form.
/// </summary>
public class TransmitterView : EquipmentView
{
    public Toggle zeroAdjusted;
    public Toggle spanAdjusted;
    public Toggle loopCheck;
    public Toggle sightGauge;
    public Toggle useTemperatureReading;

    public TMP_Dropdown failoutputValue;
    public TMP_InputField temperatureCalibrationFound;
    public TMP_InputField temperatureCalibrationLeft;
    public TMP_Dropdown temperatureCalibrationUnit;

    public UIUnitPicker inputValue;
    public UIUnitPicker outputValue;

    /// <summary>
    /// Fills the form from a stored transmitter calibration.
    /// </summary>
    public void Set(TransmitterCalibrationDataObject calibration)
    {
        throw new NotImplementedException();
    }
}
