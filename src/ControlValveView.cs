/*
 * A form view for control valve calibrations. SetFresh resets the form for a new calibration of an
 * instrument, and Set fills it from a stored record. The scada and loop toggles drive the shared
 * column state in Constants.uiStateByKey. When the user ticks them, the listeners added in Awake
 * update that state. When a record is loaded, Set writes the state directly.
 */
using TMPro;
using UnityEngine.UI;
using UIUpdateOptions = Constants.UIUpdateOptions;

/// <summary>
/// The control valve calibration form.
/// </summary>
public class ControlValveView : EquipmentView
{
    /// <summary>
    /// These nine toggles mirror the record's booleans one to one; the loop toggle maps to cvLoop.
    /// </summary>
    public Toggle zeroAdjusted;
    public Toggle spanAdjusted;
    public Toggle onUpDownToggle;
    public Toggle reverseActing;
    public Toggle valveStokedFromControl;
    public Toggle valveTravelNonLinear;
    public Toggle scada;
    public Toggle loop;
    public Toggle timing;

    /// <summary>
    /// Most of these fields come in as-found and as-left pairs, matching the record's paired
    /// values.
    /// </summary>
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

    /// <summary>
    /// The units come from the base record's inputUnit and outputUnit, not from the control valve
    /// record.
    /// </summary>
    public UIUnitPicker inputUnitValue;
    public UIUnitPicker outputUnitValue;

    protected override CalibrationModesTypes Mode => CalibrationModesTypes.controlValve;

    /// <summary>
    /// The SCADA and loop options show their columns.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Each listener passes the toggle's new state as the on or off value of its column. Set
        // loads toggles without notification, so these listeners fire only on user changes.
        scada.onValueChanged.AddListener(on => SetUIState(UIUpdateOptions.SCADA, on));
        loop.onValueChanged.AddListener(on => SetUIState(UIUpdateOptions.ControlValveLoop, on));
    }

    /// <summary>
    /// A 4-20 mA control signal as the input and the instrument's range (the valve's travel) as
    /// the output.
    /// </summary>
    public override void SetFresh(InstrumentObject instrument)
    {
        // The base method runs first, so the range and unit assignments below come after anything
        // it writes.
        base.SetFresh(instrument);
        inputRangeMin.text = "4";
        inputRangeMax.text = "20";
        inputUnitValue.Set("mA");
        // For example, rangeX 0 and rangeY 100 give an output range of 0 to 100 in the
        // instrument's rangeValue unit.
        outputRangeMin.text = instrument.rangeX.ToString();
        outputRangeMax.text = instrument.rangeY.ToString();
        outputUnitValue.Set(instrument.rangeValue);
        // The nine toggles are passed as an array and the eight text fields after it, so every
        // field this view owns starts empty.
        Clear(new[] { zeroAdjusted, spanAdjusted, onUpDownToggle, reverseActing, valveStokedFromControl, valveTravelNonLinear, scada, loop, timing },
            valveStrokeOpen, valveStrokeClose, offsetAtFound, offsetAtLeft, closeAtFound, closeAtLeft, supplyAirPressureFound, supplyAirPressureLeft);
        // Index 0 selects the first pressure unit, and the dropdown does not fire its change
        // event.
        airPresureUnit.SetValueWithoutNotify(0);
    }

    /// <summary>
    /// Fills the form from a stored control valve calibration.
    /// </summary>
    public void Set(ControlValveCalibrationDataObject calibration)
    {
        // The shared base record fills the common fields first, and the same record supplies the
        // two units.
        Set(calibration.baseObject);
        inputUnitValue.Set(calibration.baseObject.inputUnit);
        outputUnitValue.Set(calibration.baseObject.outputUnit);
        zeroAdjusted.SetIsOnWithoutNotify(calibration.zeroAdjusted);
        spanAdjusted.SetIsOnWithoutNotify(calibration.spanAdjusted);
        onUpDownToggle.SetIsOnWithoutNotify(calibration.upAndDown);
        reverseActing.SetIsOnWithoutNotify(calibration.reverseActing);
        valveStokedFromControl.SetIsOnWithoutNotify(calibration.valveStokedFromControl);
        valveTravelNonLinear.SetIsOnWithoutNotify(calibration.valveTravelNonLinear);
        scada.SetIsOnWithoutNotify(calibration.scada);
        loop.SetIsOnWithoutNotify(calibration.cvLoop);
        timing.SetIsOnWithoutNotify(calibration.timing);
        valveStrokeOpen.text = calibration.valveStrokeTimingOpen.ToString();
        valveStrokeClose.text = calibration.valveStrokeTimingClose.ToString();
        offsetAtFound.text = calibration.offsetAtFound.ToString();
        offsetAtLeft.text = calibration.offsetAtLeft.ToString();
        closeAtFound.text = calibration.closeAtFound.ToString();
        closeAtLeft.text = calibration.closeAtLeft.ToString();
        supplyAirPressureFound.text = calibration.supplyAirPressureFound.ToString();
        supplyAirPressureLeft.text = calibration.supplyAirPressureLeft.ToString();
        airPresureUnit.SetValueWithoutNotify(calibration.airPresureUnitIndex);
        // Because the toggles were set without notification, the column state is written here so
        // the SCADA and loop columns match the loaded record.
        Constants.uiStateByKey[UIUpdateOptions.SCADA] = calibration.scada;
        Constants.uiStateByKey[UIUpdateOptions.ControlValveLoop] = calibration.cvLoop;
    }
}
