/*
 * Fills and wires the transmitter calibration form on top of EquipmentView. SetFresh starts a form
 * from the instrument's range with a 4-20 mA output and cleared options, and the public Set fills
 * it from a stored calibration. Both paths end in the private Set, which writes the chosen units
 * into Constants.inputValue and outputValue. The unit listeners in Awake keep those values in step
 * with later choices.
 */
using TMPro;
using UnityEngine.UI;
using UIUpdateOptions = Constants.UIUpdateOptions;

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

    protected override CalibrationModesTypes Mode => CalibrationModesTypes.transmitter;

    /// <summary>
    /// The loop check and sight gauge options show their columns; the units chosen are the ones
    /// the rows are stored with.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        loopCheck.onValueChanged.AddListener(on => SetUIState(UIUpdateOptions.LoopCheck, on));
        sightGauge.onValueChanged.AddListener(on => SetUIState(UIUpdateOptions.SightGauge, on));
        // The listeners ignore the index and store the unit's text, which is the form the rows
        // keep.
        inputValue.unit.onValueChanged.AddListener(i => Constants.inputValue = inputValue.UnitValue);
        outputValue.unit.onValueChanged.AddListener(i => Constants.outputValue = outputValue.UnitValue);
    }

    /// <summary>
    /// The instrument's range as the input and 4-20 mA as the output.
    /// </summary>
    public override void SetFresh(InstrumentObject instrument)
    {
        base.SetFresh(instrument);
        inputRangeMin.text = instrument.rangeX.ToString();
        inputRangeMax.text = instrument.rangeY.ToString();
        outputRangeMin.text = "4";
        outputRangeMax.text = "20";
        // The instrument's rangeValue becomes the input unit, the output unit is mA, and the fail
        // output comes from the instrument.
        Set(instrument.rangeValue, "mA", instrument.failOutputState);
        Clear(new[] { zeroAdjusted, spanAdjusted, loopCheck, sightGauge, useTemperatureReading }, temperatureCalibrationFound, temperatureCalibrationLeft);
        temperatureCalibrationUnit.SetValueWithoutNotify(0);
    }

    /// <summary>
    /// Fills the form from a stored transmitter calibration.
    /// </summary>
    public void Set(TransmitterCalibrationDataObject calibration)
    {
        Set(calibration.baseObject);
        Set(calibration.baseObject.inputUnit, calibration.baseObject.outputUnit, calibration.failState);
        zeroAdjusted.SetIsOnWithoutNotify(calibration.zeroAdjusted);
        spanAdjusted.SetIsOnWithoutNotify(calibration.spanAdjusted);
        loopCheck.SetIsOnWithoutNotify(calibration.loopCheck);
        sightGauge.SetIsOnWithoutNotify(calibration.sightGauge);
        useTemperatureReading.SetIsOnWithoutNotify(calibration.useTemperatureReading);
        temperatureCalibrationFound.text = calibration.temperatureCalibrationFound.ToString();
        temperatureCalibrationLeft.text = calibration.temperatureCalibrationLeft.ToString();
        Choose(temperatureCalibrationUnit, calibration.temperatureCalibrationUnit);
        // The toggles above were set without notify, which skips the Awake listeners, so the loop
        // check and sight gauge UI state is written here directly.
        Constants.uiStateByKey[UIUpdateOptions.LoopCheck] = calibration.loopCheck;
        Constants.uiStateByKey[UIUpdateOptions.SightGauge] = calibration.sightGauge;
    }

    private void Set(string inputUnit, string outputUnit, string failOutput)
    {
        inputValue.Set(inputUnit);
        outputValue.Set(outputUnit);
        // These values are written here as well as by the listeners, since giving a dropdown the
        // index it already has raises no change event.
        Constants.inputValue = inputValue.UnitValue;
        Constants.outputValue = outputValue.UnitValue;
        Choose(failoutputValue, failOutput);
    }
}
