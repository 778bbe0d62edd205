using System;
using UnityEngine.UI;
using NormalState = UIAddCalibrationReadWrite.DigitalSwitchNormalState;
using UIUpdateOptions = Constants.UIUpdateOptions;

/// <summary>
/// The digital switch calibration form.
/// </summary>
public class DigitalSwitchView : EquipmentView
{
    public Toggle hmi;
    public UIRadioGroup normalRadio;
    public UIRadioGroup failRadio;

    protected override CalibrationModesTypes Mode => CalibrationModesTypes.digitalSwitch;

    /// <summary>
    /// The HMI option shows its column; the normal state chosen is what the rows are scored
    /// against.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        hmi.onValueChanged.AddListener(on => SetUIState(UIUpdateOptions.LoopCheck, on));
        foreach (Toggle option in normalRadio.GetComponentsInChildren<Toggle>(true))
        {
            option.onValueChanged.AddListener(on => ApplyNormalState());
        }
    }

    /// <summary>
    /// The instrument's range as the switching range; normally open, failing open.
    /// </summary>
    public override void SetFresh(InstrumentObject instrument)
    {
        base.SetFresh(instrument);
        inputRangeMin.text = instrument.rangeX.ToString();
        inputRangeMax.text = instrument.rangeY.ToString();
        Clear(new[] { hmi }, outputRangeMin, outputRangeMax);
        normalRadio.Set(null);
        failRadio.Set(null);
        ApplyNormalState();
    }

    /// <summary>
    /// Fills the form from a stored digital switch calibration.
    /// </summary>
    public void Set(DigitalSwitchCalibrationDataObject calibration)
    {
        Set(calibration.baseObject);
        hmi.SetIsOnWithoutNotify(calibration.loopCheck);
        normalRadio.Set(calibration.normalState);
        failRadio.Set(calibration.failState);
        Constants.uiStateByKey[UIUpdateOptions.LoopCheck] = calibration.loopCheck;
        ApplyNormalState();
    }

    private void ApplyNormalState()
    {
        Constants.readWrite.digitalSwitchNormalState = Enum.TryParse(normalRadio.currentValue, out NormalState state) ? state : NormalState.NO;
        Constants.controlUIUpdate.Invoke();
    }
}
