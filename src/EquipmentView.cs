using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The calibration form shared by the three instrument types: conductor, date, test gear, ranges,
/// points, notes and the graph of test rows.
/// </summary>
public abstract class EquipmentView : MonoBehaviour
{
    public TMP_Dropdown calibrationConductor;
    public TMP_InputField date;
    public UITestGearSelector testGear;
    public TMP_InputField nextCalibration;
    public TMP_InputField maxPermissableError;
    public TMP_InputField calibrationPoints;
    public TMP_InputField notes;

    public TMP_InputField inputRangeMin;
    public TMP_InputField inputRangeMax;
    public TMP_InputField outputRangeMin;
    public TMP_InputField outputRangeMax;

    public Toggle instrumentAdjusted;

    public GraphCreation graphCreation;

    /// <summary>
    /// The calibration type that this form records.
    /// </summary>
    protected abstract CalibrationModesTypes Mode { get; }

    /// <summary>
    /// A new maximum error rescores the rows already filled.
    /// </summary>
    protected virtual void Awake()
    {
        maxPermissableError.onValueChanged.AddListener(e => graphCreation.QueryMaxError());
    }

    /// <summary>
    /// Clears the form and fills it with the instrument's defaults for a new calibration: the
    /// signed-in user's last conductor, date and test gear, the instrument's points and interval.
    /// </summary>
    public virtual void SetFresh(InstrumentObject instrument)
    {
        Constants.currentCalibrationMode = Mode;
        UserObject user = InspecRealm.instance.GetUser();
        SetConductor((user?.lastSelectedUser ?? user)?.fullName);
        date.text = (DateTimeOffset.TryParse(user?.lastSelectedDateField, out DateTimeOffset last) ? last : DateTimeOffset.Now).ToLocalDate();
        testGear.Set(instrument.clientIdentifier, user?.LastUsedTestGears.Select(g => g.value), null);
        nextCalibration.text = instrument.calibrationDueEveryXMonthes.ToString();
        maxPermissableError.SetTextWithoutNotify("1");
        calibrationPoints.text = instrument.calibrationPoints.ToString();
        Clear(new[] { instrumentAdjusted }, notes);
    }

    /// <summary>
    /// Fills the shared part of the form from a stored calibration.
    /// </summary>
    protected void Set(BaseCalibrationDataObject stored)
    {
        Constants.currentCalibrationMode = Mode;
        SetConductor(stored.calibrationConductedBy?.fullName);
        date.text = stored.date.ToLocalDate();
        testGear.Set(InspecRealm.instance.GetSelectedInstrument()?.clientIdentifier,
            stored.testGearData?.usedTestGear.Select(g => g.value), stored.inspectionData);
        nextCalibration.text = stored.nextCalibrationDue.ToString();
        maxPermissableError.SetTextWithoutNotify(stored.maxError.ToString());
        calibrationPoints.text = stored.calibratoinPoints.ToString();
        notes.text = stored.notes;
        inputRangeMin.text = stored.inputMin;
        inputRangeMax.text = stored.inputMax;
        outputRangeMin.text = stored.outputMin;
        outputRangeMax.text = stored.outputMax;
        instrumentAdjusted.SetIsOnWithoutNotify(stored.instrumentAdjusted);
    }

    /// <summary>
    /// The workgroup's users, with the named one chosen (the first when it is not among them).
    /// </summary>
    private void SetConductor(string fullName)
    {
        Util.Set(calibrationConductor, Util.SetToStringList(InspecRealm.instance.GetUsersBelongingToUserGroup()), fullName);
    }

    /// <summary>
    /// Chooses the option with that text without notifying, or the first one.
    /// </summary>
    protected static void Choose(TMP_Dropdown dropdown, string text)
    {
        dropdown.SetValueWithoutNotify(Math.Max(0, dropdown.options.FindIndex(o => o.text == text)));
    }

    /// <summary>
    /// Turns the options off and empties the fields, for a new calibration.
    /// </summary>
    protected static void Clear(Toggle[] options, params TMP_InputField[] fields)
    {
        foreach (Toggle option in options)
        {
            option.SetIsOnWithoutNotify(false);
        }
        foreach (TMP_InputField field in fields)
        {
            field.text = "";
        }
    }

    /// <summary>
    /// Shows or hides an optional column of the rows.
    /// </summary>
    protected static void SetUIState(Constants.UIUpdateOptions option, bool on)
    {
        Constants.uiStateByKey[option] = on;
        Constants.controlUIUpdate.Invoke();
    }
}
