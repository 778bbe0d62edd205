using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The calibration form shared by the three instrument types: conductor, date, test gear, ranges,
/// points, notes and the graph of test rows.
/// </summary>
public class EquipmentView : MonoBehaviour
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
    /// Clears the form and fills it with the instrument's defaults for a new calibration.
    /// </summary>
    public virtual void SetFresh(InstrumentObject instrument)
    {
        throw new NotImplementedException();
    }
}
