using System;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// The control valve calibration form.
/// </summary>
public class ControlValveView : EquipmentView
{
    public Toggle zeroAdjusted;
    public Toggle spanAdjusted;
    public Toggle onUpDownToggle;
    public Toggle reverseActing;
    public Toggle valveStokedFromControl;
    public Toggle valveTravelNonLinear;
    public Toggle scada;
    public Toggle loop;
    public Toggle timing;

    public TMP_InputField valveStrokeOpen;
    public TMP_InputField valveStrokeClose;
    public TMP_InputField offsetAtFound;
    public TMP_InputField offsetAtLeft;
    public TMP_InputField closeAtFound;
    public TMP_InputField closeAtLeft;
    public TMP_InputField supplyAirPressureFound;
    public TMP_InputField supplyAirPressureLeft;

    /// <summary>
    /// Its option index is stored, so the options must keep their order.
    /// </summary>
    public TMP_Dropdown airPresureUnit;

    public UIUnitPicker inputUnitValue;
    public UIUnitPicker outputUnitValue;

    /// <summary>
    /// Fills the form from a stored control valve calibration.
    /// </summary>
    public void Set(ControlValveCalibrationDataObject calibration)
    {
        throw new NotImplementedException();
    }
}
